using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Helpers;
using System.Linq;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.Exceptions;
using System.Collections.Generic;
using System;
using Demat.Business.WebService.Converter;
using System.Threading.Tasks;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Object.Audit;
using Demat.Business.WebService;
using GalaSoft.MvvmLight;

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService
    {
        #region Méthodes privées

        /// <summary>
        /// Synchronise les questionnaires depuis le serveur
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="password">Mot de passe</param>
        async Task<bool> SyncAuditAsync(string utilisateur, string password)
        {
            //appel WebService GET liste Questionnaire
            Description = Properties.BusinessResources.MajQuestionnaires;
            IList<RemoteQuestionnaire> remoteQuestionnaires = await WebServices.QuestionnaireWebService.GetQuestionnaireAsync(utilisateur, password);

            List<RemoteQuestionnaire> remoteObjects = new List<RemoteQuestionnaire>();
            List<IQuestionnaire> newObjects = new List<IQuestionnaire>();
            List<IQuestionnaire> objectsToDelete = new List<IQuestionnaire>();

            if (remoteQuestionnaires == null)
                throw new BusinessException(string.Format("GET questionnaires failed for {0} user.", utilisateur), null, true);

            // An empty server list is treated as an error. Continuing would mark every local
            // questionnaire as not on the server, leading to its deletion or unavailability.
            if (remoteQuestionnaires.Count == 0)
                throw new BusinessException(string.Format("GET questionnaires result contains 0 items for {0} user.",
                    utilisateur), null, true);

            IList<IQuestionnaire> localObjects = await BusinessServices.QuestionnaireService.GetAllWithChildren().ConfigureAwait(false);
            IList<IAudit> audits = await BusinessServices.AuditService.GetAll();

            //Liste des questionnaires à supprimer
            List<IQuestionnaire> forDelete = new List<IQuestionnaire>();
            foreach (IQuestionnaire localObject in localObjects)
            {
                bool exists = false;
                foreach (RemoteQuestionnaire remoteObject in remoteQuestionnaires)
                {
                    if (remoteObject.CodeQuestionnaire == localObject.CodeQuestionnaire)
                        exists = true;
                }

                if (!exists)
                {                  
                    // si le questionnaire est validé ne pas supprimer (risque de perdre le travail terrain)
                    if(audits.Count(i => i.Questionnaire.CodeQuestionnaire == localObject.CodeQuestionnaire && i.Questionnaire.Version == localObject.Version) > 0)
                        localObject.Disponible = false;                        
                    else
                        forDelete.Add(localObject);
                }
            }
            // Deletion happens before the add loop. localObjects still holds the deleted items,
            // but their codes are absent from the server list, so they never match in that loop.
            await BusinessServices.QuestionnaireService.DeleteWithChildrenAsync(forDelete).ConfigureAwait(false);

            //ajout ou mise à jour des questionnaires
            foreach (RemoteQuestionnaire remoteObject in remoteQuestionnaires)
            {
                IEnumerable<IQuestionnaire> maxKnownVersionObjects = (from l in localObjects
                                                                      where l.CodeQuestionnaire == remoteObject.CodeQuestionnaire
                                                                      select l);

                if (maxKnownVersionObjects == null || maxKnownVersionObjects.Count() == 0)
                {
                    //Questionnaire non existant en local donc création d'un nouveau questionnaire
                    IQuestionnaire IQuestionnaire = BusinessServices.QuestionnaireService.CreateObject();
                    IQuestionnaire.Disponible = true;
                    newObjects.Add(IQuestionnaire);
                    remoteObjects.Add(remoteObject);
                }
                else
                {
                    // Starts at 0, so any local version above 0 replaces it as the maximum.
                    int maxKnownVersion = 0;
                    foreach (IQuestionnaire localObject in maxKnownVersionObjects)
                    {
                        if (localObject.Version > maxKnownVersion)
                            maxKnownVersion = localObject.Version;

                        // Every local version below the server version is retired, not only the
                        // highest one. The same audit check applies: a version still used by an
                        // audit is kept and made unavailable.
                        if (remoteObject.VersionQuestionnaire > localObject.Version)
                            if(audits.Count(i => i.Questionnaire.CodeQuestionnaire == remoteObject.CodeQuestionnaire && i.Questionnaire.Version == localObject.Version) > 0)
                                localObject.Disponible = false;
                            else
                                objectsToDelete.Add(localObject);                        
                    }

                    // A new questionnaire is created only if the server version is above every
                    // local version. For example, with local versions 2 and 3, server version 4
                    // creates one, while server version 3 creates nothing.
                    if (maxKnownVersion < remoteObject.VersionQuestionnaire)
                    {
                        //Questionnaire nouvelle version en local donc création d'un nouveau questionnaire
                        IQuestionnaire nouveauQuestionnaire = BusinessServices.QuestionnaireService.CreateObject();
                        nouveauQuestionnaire.Disponible = true;
                        newObjects.Add(nouveauQuestionnaire);
                        remoteObjects.Add(remoteObject);
                    }
                }
            }

            RemoteQuestionnaireConverter convertor = new RemoteQuestionnaireConverter();

            //Mise à jour des questionnaires en base avec les données récupérées du WebService
            if (remoteObjects.Count == newObjects.Count && newObjects.Count > 0)
            {
                convertor.UpdateLocalObjects(newObjects, remoteObjects);

                await BusinessServices.QuestionnaireService.SaveWithChildDataAsync(newObjects).ConfigureAwait(false);
            }
            //Pour le nettoyage des questionnaires obsolètes
            if (objectsToDelete.Count > 0)
                await BusinessServices.QuestionnaireService.DeleteWithChildrenAsync(objectsToDelete).ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Synchronise les sites démarches de qualité depuis le serveur
        /// </summary>
        /// <param name="utilisateur"></param>
        /// <param name="password"></param>
        /// <param name="site"></param>
        private async Task<bool> SyncSiteDemarcheQualiteAsync(string utilisateur, ISiteChargement site, string password)
        {
            //Appel WebService GET liste Demarche qualité
            //si utilisateur ou password null alors récupération sur le site
            utilisateur = utilisateur ?? site.IDM.ToUpper();
            // The site password is stored encrypted and must be decrypted before the web service
            // call.
            password = password ?? CryptographyUtils.Decrypt(site.Password);
            
            IList<RemoteDemarcheQualite> remoteDemarchesQualite = await WebServices.SiteWebService.GetDemarcheQualiteBySiteAsync(utilisateur, password, site)
                .ConfigureAwait(false);
            
            // A failed call returns false and leaves local schemes untouched. An empty list, by
            // contrast, leads to every local scheme of the site being deleted.
            if (remoteDemarchesQualite == null) return false;
            
            IList<ISiteDemarcheQualite> sitesDemarcheQualite = await BusinessServices.SiteDemarcheQualiteService.FindBySiteAsync(site.ID).ConfigureAwait(false);
            // This is a copy. Matched rows are removed from the copy while lookups still use the
            // full list. Whatever remains in the copy is not on the server and gets deleted.
            IList<ISiteDemarcheQualite> localDemarchesQualite = sitesDemarcheQualite.ToList();
            List<ISiteDemarcheQualite> objectsToSave = new List<ISiteDemarcheQualite>();
            //Mise à jour des démarches qualité en base avec les données récupérées du WebService
            foreach (var remoteDemarcheQualite in remoteDemarchesQualite)
            {
                //Recopie des description et informations sur les démarches de qualité
                //Création en local des sites démarches qualites
                if (remoteDemarcheQualite.Descripteurs.Count > 0)
                {
                    foreach (RemoteDemarcheQualiteDescripteur remoteDescripteur in remoteDemarcheQualite.Descripteurs)
                    {
                        // A scheme with descriptors is stored as one local row per descriptor,
                        // keyed "scheme code/descriptor code". For example, "Q1" with descriptor
                        // "D2" gives "Q1/D2".
                        ISiteDemarcheQualite localDemarcheQualite = sitesDemarcheQualite.Where(
                            o => o.Code == remoteDemarcheQualite.Code + "/" + remoteDescripteur.Code).FirstOrDefault();
                        if (localDemarcheQualite == null)
                        {
                            localDemarcheQualite = BusinessServices.SiteDemarcheQualiteService.CreateObject();
                            localDemarcheQualite.IDSiteChargement = site.ID;
                        }
                        else
                            localDemarchesQualite.Remove(localDemarcheQualite);
                        objectsToSave.Add(localDemarcheQualite);
                    }
                }
                else
                {
                    // A scheme without descriptors is keyed by its own code alone.
                    ISiteDemarcheQualite localDemarcheQualite = sitesDemarcheQualite.Where(
                        o => o.Code == remoteDemarcheQualite.Code).FirstOrDefault();
                    if (localDemarcheQualite == null)
                    {
                        localDemarcheQualite = BusinessServices.SiteDemarcheQualiteService.CreateObject();
                        localDemarcheQualite.IDSiteChargement = site.ID;
                    }
                    else
                        localDemarchesQualite.Remove(localDemarcheQualite);
                    objectsToSave.Add(localDemarcheQualite);
                }                
            }

            RemoteSiteDemarcheQualiteConverter convertor = new RemoteSiteDemarcheQualiteConverter();
            convertor.UpdateLocalObjects(objectsToSave, remoteDemarchesQualite);

            // The save is started without awaiting, so it runs while the pickup slips are reset
            // and the stale rows are deleted. It is awaited at the end so that its errors still
            // surface.
            Task saveTask = BusinessServices.SiteDemarcheQualiteService.SaveAsync(objectsToSave);

            if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
            {
                // These are the ids of the schemes about to be deleted. Only farmer users have
                // their pickup slips checked against them.
                IList<int> listeIdsSiteDemarcheQualiteToDelete = localDemarchesQualite.Select(o => o.ID).ToList();
                IList<Demat.Business.BusinessObject.Interface.EtatBonEnlevement> listeEtatsAneteoyer = new List<Demat.Business.BusinessObject.Interface.EtatBonEnlevement>() 
                { 
                    BusinessObject.Interface.EtatBonEnlevement.EnCreation, 
                    BusinessObject.Interface.EtatBonEnlevement.EnAttenteEnvoi 
                };
                IList<IBonEnlevement> bonEnlevementsFound = await BusinessServices.BonEnlevementService.FindByListeIdSiteDemarcheQualiteAndEtatAsync(listeIdsSiteDemarcheQualiteToDelete, listeEtatsAneteoyer).ConfigureAwait(false);
                if (bonEnlevementsFound.Count > 0)
                {
                    foreach (IBonEnlevement bon in bonEnlevementsFound)
                    {
                        // Slips in creation or awaiting sending that point to a removed scheme are
                        // set back to creation, and the user is warned once.
                        bon.Etat = BusinessObject.Interface.EtatBonEnlevement.EnCreation;
                    }
                    await BusinessServices.BonEnlevementService.SaveAsync(bonEnlevementsFound).ConfigureAwait(false);
                    AjouterMessageAvertissement(Properties.BusinessResources.BonEnlevementDemarcheQualiteSupprime);
                }

            }
            // Removes the local schemes the server no longer lists, for every profile.
            await BusinessServices.SiteDemarcheQualiteService.DeleteAsync(localDemarchesQualite).ConfigureAwait(false);
            await saveTask.ConfigureAwait(false);

            return true;
        }

        #endregion
    }
}
