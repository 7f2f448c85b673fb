using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Properties;
using Demat.Business.WebService;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Implementation;
using GalaSoft.MvvmLight;
using Valderel.Core.Async;
using Valderel.Core.BusinessObject;
using Valderel.Core.Exceptions;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// Implémentation du service de synchronisation
    /// </summary>
    internal partial class SyncService : ObservableObject, ISyncService, IAsyncTask
    {
        #region ISyncService

        /// <summary>
        /// Replaces the driver's trucks with those from the back office, keeping hand-added ones.
        /// Returns false, changing nothing, when no list comes back. Throws before any truck is
        /// saved or deleted if a truck to delete still has an unfinished tour.
        /// </summary>
        public async Task<bool> UpdateCamionsAsync(string idChauffeur, string password)
        {
            Description = BusinessResources.MajCamions;

            // Récupération de la liste des camions.
            RemoteCamions remoteCamions = await ((CamionWebService)WebServices.CamionWebService).GetCamionsByChauffeurAsync(idChauffeur, password)
                                                                .ConfigureAwait(false);

            // A null result means nothing came back from the service. Local trucks and settings
            // are then left untouched.
            if (remoteCamions == null)
            {
                return false;
            }

            // Récupération du camion par défaut.
            var camionsDefault = await BusinessServices.CamionService.FindByChauffeurAsync(idChauffeur)
                                                       .ConfigureAwait(false);

            // This list is parallel to camionsDefault, with the same order and count. The IndexOf
            // lookup below relies on that to get back to the local truck.
            IList<string> immats = camionsDefault.Select(l => { return BusinessServices.CamionService.FormaterImmatriculation(l.Immatriculation); }).ToList();

            // Hand-added trucks are never candidates for deletion. Every other local truck is
            // deleted unless a remote truck matches it below.
            IList<ICamion> camionsDel = camionsDefault.Where(c => c.EstAjouteManuellement == false).ToList();

            IList<ICamion> camionsSaved = new List<ICamion>();

            // Supression des doublons éventuels du service (un camion peut être associé à un chauffeur et
            // à l'agrément correspondant de l'un de ses groupements).
            remoteCamions.Camions = remoteCamions.Camions.Distinct(new RemoteCamionEqualityComparer()).ToList();

            foreach (RemoteCamion remoteCamion in remoteCamions.Camions)
            {
                string remoteImmatriculationFormatee =
                    BusinessServices.CamionService.FormaterImmatriculation(remoteCamion.Immatriculation);

                // Plates are compared after formatting and ignoring case, so differences in
                // spacing or case still match. If two local trucks format to the same plate, only
                // the first is used.
                string value = immats.Where(immat => immat.Equals(remoteImmatriculationFormatee, StringComparison.CurrentCultureIgnoreCase))
                                     .FirstOrDefault();

                ICamion lobj = null;
                if (value != null)
                {
                    // IndexOf returns the first equal entry, the same one FirstOrDefault found, so
                    // the index points to that local truck.
                    int index = immats.IndexOf(value);
                    lobj = camionsDefault[index];
                }

                if (lobj == null)
                {
                    // Nouveau camion distant transformé en objet local.
                    lobj = BusinessServices.CamionService.CreateObject();
                    lobj.IDChauffeur = idChauffeur;
                }
                else
                {
                    // Si le camion local existe et n'a pas été ajouté manuellement, il est conservé
                    // et retiré de la liste des camions à supprimer.
                    if (!lobj.EstAjouteManuellement)
                    {
                        // A hand-added truck needs no removal here because it was never put in
                        // camionsDel.
                        camionsDel.Remove(lobj);
                    }
                }

                // camionsSaved gets exactly one entry per remote truck, in the order of
                // remoteCamions.Camions, and is passed with that list to the converter.
                camionsSaved.Add(lobj);
            }

            // Filling the local objects from the remote data updates existing and new trucks
            // alike.
            RemoteCamionConverter converter = new RemoteCamionConverter();
            converter.UpdateLocalObjects(camionsSaved, remoteCamions.Camions);

            // Enregistrement des informations communes à tous les camions.
            BusinessServices.SettingsService.NumeroAgrement = remoteCamions.NumeroAgrement;
            // These settings are written before the tour check below, so they stay updated even
            // when that check throws.
            BusinessServices.SettingsService.Transporteur = remoteCamions.Transporteur;

            // An empty list here means no truck has to be deleted.
            var lIDsCamions = camionsDel.Select(c => c.ID).ToList();

            // Recherche des tournées non terminées associées aux camions à supprimer.
            var tourneesAssociees = await BusinessServices.TourneeService.FindByCamionsTypeAndEtatsAsync(lIDsCamions,
                                    TypeTournee.Realisee, new List<EtatTournee>
                {
                    EtatTournee.EnCours,
                    EtatTournee.EnAttenteValidation,
                    EtatTournee.EnAttenteEnvoi
                });

            // The check runs before any save, so one blocking tour stops both the save and the
            // deletion. The message names the first truck to delete, which is not necessarily the
            // one that has the tour.
            if (tourneesAssociees.Count > 0)
            {
                throw new BusinessException(string.Format(
                    BusinessResources.CamionASupprimerAvecTournee, camionsDel[0].Immatriculation), null, true);
            }

            // On sauvegarde la liste des camions remontés.
            await BusinessServices.CamionService.SaveAsync(camionsSaved)
                                     .ConfigureAwait(false);

            // On supprime maintenant les camions qui n'ont plus lieu d'exister s'il n'appartienne plus
            // au chauffeur.
            await BusinessServices.CamionService.DeleteAsync(camionsDel)
                                     .ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Returns false before deleting or saving when GetChangeAsync reports no usable update.
        /// </summary>
        public async Task<bool> UpdateCentreRassemblementAsync(string utilisateur, string password)
        {
            Description = BusinessResources.MajCentreRassemblement;

            // Récupération de la liste des centres de rassemblement.
            IList<RemoteCentreRassemblement> remoteList = await ((CentreRassemblementWebService)WebServices.CentreRassemblementWebService)
                                                                .GetCentresRassemblementAsync(utilisateur, password)
                                                                .ConfigureAwait(false);

            // Vérification préalable que la liste des centres de rassemblement est cohérente
            // avant toute opération (mise à jour et création).
            List<ICentreRassemblement> added = new List<ICentreRassemblement>();
            List<ICentreRassemblement> deleted = new List<ICentreRassemblement>();

            // Transforme les données remote en entité, ajoute celles qui manquent côté client et supprime
            // les autres.
            bool areUpdated = await GetChangeAsync(remoteList,
                BusinessResources.ErreurSynchronisationCentreRassemblement,
                BusinessServices.CentreRassemblementService,
                new RemoteCentreRassemblementConverter(), added, deleted);

            // Nothing has been deleted or saved at this point, so returning false leaves the local
            // centres as they were.
            if (!areUpdated)
            {
                return false;
            }

            // Suppression des centres de rassemblement absents.
            await BusinessServices.CentreRassemblementService.DeleteAsync(deleted)
                                     .ConfigureAwait(false);

            // Sauvegarde dans la base de données des nouvelles valeurs récupérées.
            await BusinessServices.CentreRassemblementService.SaveAsync(added)
                .ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Trucks are updated first because planned tours are tied to trucks. An exception from the
        /// truck update stops the method before the tours are fetched.
        /// </summary>
        public async Task<bool> UpdateCamionsEtTourneesPrevisionnellesAsync(string idChauffeur, string password)
        {
            // Se rappeler que les camions sont supprimés vu que ces données contiennent la liste des tournées
            // prévisionnelles (donc associées aux camions).
            bool areCamionsUpdated = await UpdateCamionsAsync(idChauffeur, password)
                                            .ConfigureAwait(false);

            bool areTourneesUpdated = await UpdateTourneesPrevisionnellesAsync(idChauffeur, password)
                                            .ConfigureAwait(false);

            // Both updates have already run by this point. The non-short-circuit & only combines
            // their results, so the method is true only when both succeeded.
            return areCamionsUpdated & areTourneesUpdated;
        }

        public async Task<bool> UpdateGroupementAsync(string utilisateur, string password)
        {
            Description = BusinessResources.MajGroupement;

            // Récupération de la liste des groupements.
            IList<RemoteGroupement> remoteList = await GroupementWebService
                                                            .GetGroupementsAsync(utilisateur, password)
                                                            .ConfigureAwait(false);

            // Vérification préalable que la liste des groupements est cohérente
            // avant toute opération (mise à jour et création).
            List<IGroupement> added = new List<IGroupement>();
            List<IGroupement> deleted = new List<IGroupement>();

            // Transforme les données remote en entité, ajoute celles qui manquent côté client et supprime
            // les autres.
            bool areUpdated = await GetChangeAsync(remoteList,
                BusinessResources.ErreurSynchronisationGroupement,
                BusinessServices.GroupementService,
                new RemoteGroupementConverter(), deleted, added);

            // Nothing has been deleted or saved at this point, so returning false leaves the local
            // groups as they were.
            if (!areUpdated)
            {
                return false;
            }

            // Suppression des groupements absents.
            await BusinessServices.GroupementService.DeleteAsync(deleted)
                                    .ConfigureAwait(false);

            // Sauvegarde dans la base de données des nouvelles valeurs récupérées.
            await BusinessServices.GroupementService.SaveAsync(added)
                                    .ConfigureAwait(false);

            return true;
        }

        #endregion
    }
}
