/*
 * Merges remote tours into local ITournee objects and rebuilds each tour's stage list from its
 * stored stages. Remote stages are matched to stored ones by planned time and site, then reused or
 * created, then filled by RemoteEtapeConverter. Each reused stage is removed from the caller's
 * etapesToDelete list. Afterwards that list holds only the stored stages that no remote stage
 * matched.
 */
using Demat.Business.BusinessObject.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.WebService.Object;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService;

namespace Demat.Business.WebService.Converter
{
    class RemoteTourneeConverter
    {
        public async Task UpdateLocalObjectsAsync(System.Collections.Generic.IList<Demat.Business.BusinessObject.Interface.ITournee> localObjects, System.Collections.Generic.IList<Demat.Business.WebService.Object.RemoteTournee> remoteObjects, IList<IEtape> etapesToDelete)
        {
            // Update localObject with remoteObject values.
            RemoteEtapeConverter remoteEtapeConverter = new RemoteEtapeConverter();

            for (int i = 0; i < remoteObjects.Count; i++)
            {
                ITournee localObject = localObjects[i];

                if(localObject != null)
                {
                    RemoteTournee remoteObject = remoteObjects[i];

                    localObject.CreeLe = remoteObject.CreeLe;
                    localObject.CreePar = remoteObject.CreePar;
                    // If the remote creation date is null, the current local time is used, so
                    // DateHeureCreation always gets a value.
                    localObject.DateHeureCreation = remoteObject.CreeLe ?? DateTime.Now;
                    localObject.IDChauffeur = BusinessServices.SettingsService.Identifiant;
                    localObject.Type = TypeTournee.Previsionnelle;
                    localObject.Etat = EtatTournee.EnCours;

                    IList<IEtape> etapesBd = await BusinessServices.EtapeService.FindByTourneeAsync(localObject.ID).ConfigureAwait(false);

                    IList<IEtape> updatedEtapes = new List<IEtape>();
                    foreach (RemoteEtape remoteEtape in remoteObject.Etapes)
                    {
                        // Two remote stages with the same time and site both get the first
                        // matching stored stage, so that stage is added twice.
                        IEtape etapeBd = etapesBd.Where(e => e.DateHeurePrevu == remoteEtape.DateHeure && e.IDBdPorcSite == remoteEtape.IDMSite).FirstOrDefault();
                        if (etapeBd == null)
                        {
                            etapeBd = BusinessServices.EtapeService.CreateObject();
                            etapeBd.IDTournee = localObject.ID;
                            etapeBd.DateHeurePrevu = remoteEtape.DateHeure;
                            etapeBd.DateHeureEtape = remoteEtape.DateHeure;
                            etapeBd.IDBdPorcSite = remoteEtape.IDMSite;
                        }
                        else
                        {
                            // A matched stage is kept, so it comes out of the list the caller will
                            // delete.
                            etapesToDelete.Remove(etapeBd);
                        }
                        updatedEtapes.Add(etapeBd);
                    }
                    // updatedEtapes was built in the same order as remoteObject.Etapes, so the
                    // converter's index pairing matches each stage with its own remote stage.
                    remoteEtapeConverter.UpdateLocalObjects(updatedEtapes, remoteObject.Etapes);
                    localObject.Etapes = updatedEtapes;
                    remoteObject = null;
                }
                localObject = null;
            }
         }
    }
}
