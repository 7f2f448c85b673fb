using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Properties;
using Demat.Business.WebService;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Interface;
using GalaSoft.MvvmLight;

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService
    {
        public async Task<bool> SynchronizeAllAsync(string idChauffeur, string password)
        {
            Description = BusinessResources.MajTourneePrevisionnelle;

            // get all issued tournées from web
            // -> params : chauffeur id, password
            var remoteTourneesTask = WebServices.TourneeWebService.GetTourneesAsync(idChauffeur, password);

            // get all existing local previsional tournées
            var existingTournees = await BusinessServices.TourneeService.FindByChauffeurAndTypeAsync(idChauffeur,TypeTournee.Previsionnelle).ConfigureAwait(false);

            var changedTournees = new List<ITournee>();
            // Starts as a copy of every local planned round; whatever is still in this list after
            // the comparison is deleted below.
            var removedTournees = existingTournees.ToList();

            // The remote fetch was started before the local lookup so both run concurrently; it is
            // only awaited here.
            var remoteTournees = await remoteTourneesTask.ConfigureAwait(false);

            // set dataSynchro flags
            if (remoteTournees != null)
            {
                GetChangeTournees(idChauffeur, password, remoteTournees, changedTournees, removedTournees);

                // update local objects from web data
                var converter = new RemoteTourneeConverter();
                // Filled through the converter with steps that no longer belong to any round, then
                // deleted.
                var removedEtapes = new List<IEtape>();
                await converter.UpdateLocalObjectsAsync(changedTournees, remoteTournees, removedEtapes);
                // The save is not awaited yet, so the deletions run while it is in flight;
                // awaiting it afterwards still surfaces its failure.
                var t1 = BusinessServices.TourneeService.SaveWithChildDataAsync(changedTournees);
                await BusinessServices.TourneeService.DeleteAsync(removedTournees).ConfigureAwait(false);
                await BusinessServices.EtapeService.DeleteAsync(removedEtapes).ConfigureAwait(false);
                await t1.ConfigureAwait(false);

                await Task.FromResult(true);

                var positions = new List<IBonEnlevement>();
                foreach (var tournee in changedTournees)
                {
                    // update remote tournées
                    foreach (var etape in tournee.Etapes)
                    {
                        // Steps are sent one at a time; a null result means no voucher was
                        // reported and the step is skipped.
                        var posEtape = await UpdateBonEnlevement(idChauffeur, password, etape).ConfigureAwait(false);
                        if (posEtape != null)
                        {
                            // il y a eu une position envoyée, il faut updater l'étape
                            posEtape.IDEtapeChargement = etape.ID;
                            positions.Add(posEtape);
                        }
                    }
                }

                await BusinessServices.BonEnlevementService.SaveWithChildDataAsync(positions);
            }
            // When the service returns no rounds, local data is left unchanged.
            return true;
        }
    }
}
