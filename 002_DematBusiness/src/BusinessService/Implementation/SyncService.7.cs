using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Properties;
using Demat.Business.WebService.Converter.Audit;
using Demat.Business.WebService.Object.Audit;
using Demat.Business.WebService.Service.Implementation;
using Demat.Business.WebService.Service.Interface.Audit;
using Valderel.Core.Extensions;
using Valderel.Core.WebService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Demat.Business.WebService;

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, Demat.Business.BusinessService.Interface.ISyncService
    {
        #region Public Methods

        /// <summary>
        /// Downloads the ICA settings for both pickup types and stores them locally. It returns
        /// false and changes nothing unless both downloads return a non-null result.
        /// </summary>
        public async Task<bool> SyncParametrageICAAsync(string utilisateur, string password)
        {
            var icaAbattoir = await ((ParametrageWebService)WebServices.ParametrageWebService).GetParametrageICAAsync(utilisateur, password, TypeBonEnlevement.Abattoir).ConfigureAwait(false);
            var icaTransfert = await ((ParametrageWebService)WebServices.ParametrageWebService).GetParametrageICAAsync(utilisateur, password, TypeBonEnlevement.Transfert).ConfigureAwait(false);

            if (icaAbattoir != null && icaTransfert != null)
            {
                // The local settings list is loaded once so both ICA entries are applied to the
                // same list and saved in a single call.
                var lstParametrage = (await BusinessServices.ParametrageService.GetAsync().ConfigureAwait(false)).ToList();

                UpdateParametrageICA(lstParametrage, "ICAAbattoir", icaAbattoir);
                UpdateParametrageICA(lstParametrage, "ICATransfert", icaTransfert);

                await BusinessServices.ParametrageService.SaveAsync(lstParametrage).ConfigureAwait(false);

                // Questionnaires are initialised only after the new settings are saved. This call
                // is awaited without ConfigureAwait(false), unlike the others.
                await BusinessServices.ParametrageService.InitialiserQuestionnairesICAAsync();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applies server changes to producer groups. Pending pickup orders in deleted groups are
        /// detached before those groups are removed locally.
        /// </summary>
        public async Task<bool> SyncGroupementsAsync(string utilisateur, string password)
        {
            Description = BusinessResources.MajGroupements;

            var groupements = await ((GroupementWebService)WebServices.GroupementWebService).GetGroupementsAsync(utilisateur, password).ConfigureAwait(false);

            var lstGroupementSuppr = new List<IGroupement>();
            var lstGroupement = new List<IGroupement>();

            // GetChangeAsync fills lstGroupement and lstGroupementSuppr. If it returns false, no
            // local data is touched.
            if (await GetChangeAsync<IGroupement, WebService.Object.RemoteGroupement>(groupements
                                                                                    , BusinessResources.ErreurSynchronisationGroupement
                                                                                    , BusinessServices.GroupementService
                                                                                    , new WebService.Converter.RemoteGroupementConverter()
                                                                                    , lstGroupement
                                                                                    , lstGroupementSuppr))
            {
                // This save is started without being awaited, so it runs alongside the order
                // handling. It is awaited last, so a failure in it only surfaces at the end.
                var taskSaveGroupement = ((ITableService<Demat.Business.BusinessObject.Interface.IGroupement>)BusinessServices.GroupementService).SaveAsync(lstGroupement);

                var idGroupements = lstGroupementSuppr.Select(a => a.ID).ToList();
                // Orders in these states are the ones treated as still pending.
                var etats = new List<EtatBonEnlevement>() { EtatBonEnlevement.EnCreation, EtatBonEnlevement.EnAttenteEnvoi, EtatBonEnlevement.EnAttenteSuppression };
                var bonEnlevements = await BusinessServices.BonEnlevementService.FindByListeIdGroupementAndEtatAsync(idGroupements, etats).ConfigureAwait(false);
                if (bonEnlevements.Count > 0)
                {
                    foreach (var b in bonEnlevements)
                    {
                        b.IDGroupement = null;
                        // Orders awaiting deletion keep their state. For breeders, every other
                        // affected order goes back to being created.
                        if (b.Etat != EtatBonEnlevement.EnAttenteSuppression && BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                            b.Etat = EtatBonEnlevement.EnCreation;
                    }

                    await ((ITableService<IBonEnlevement>)BusinessServices.BonEnlevementService).SaveAsync(bonEnlevements).ConfigureAwait(false);

                    if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                        AjouterMessageAvertissement(BusinessResources.GroupementSupprime);
                }

                // Groups are deleted only after the orders referring to them have been saved with
                // no group.
                await BusinessServices.GroupementService.DeleteAsync(lstGroupementSuppr).ConfigureAwait(false);

                await taskSaveGroupement.ConfigureAwait(false);

                return true;
            }

            return false;
        }        

        #endregion
    }
}
