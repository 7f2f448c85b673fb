using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using Demat.Business.Properties;
using Demat.Business.WebService;
using Demat.Business.WebService.Converter;
using Valderel.Core.Async;
using Valderel.Core.Exceptions;
using GalaSoft.MvvmLight;
using Demat.Business.BusinessService.Interface;

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService, IAsyncTask
    {
        /// <summary>
        /// Synchronise les données d'un centre de chargement avec le serveur
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="site">Site pour lequel il faut synchroniser les données</param>
        /// <param name="password">Mot de passe. Si null, le mot de passe réel est utilisé</param>
        /// <param name="asyncTaskCaller">Caller asynchrone</param>
        /// <returns>True si la synchronisation s'est déroulée entièrement sans erreur, False si des erreurs sont apparues</returns>
        public async Task<bool> SynchroniserCentreChargementAsync(string utilisateur, ISiteChargement site, string password, IAsyncTaskCaller asyncTaskCaller = null)
        {
            // Busy state and registration are tied to the caller, so a call without one runs
            // without any progress display.
            if (asyncTaskCaller != null)
            {
                IsBusy = true;
                asyncTaskCaller.RegisterAsyncTask(this);
            }
            try
            {
                // When no user or password is given, the site's IDM in upper case and its stored
                // decrypted password are used instead.
                utilisateur = utilisateur ?? site.IDM.ToUpper();
                password = password ?? CryptographyUtils.Decrypt(site.Password);

                Description = string.Format(BusinessResources.MajSite, site.IDM);
                var sites = await WebServices.SiteWebService.FindByIDM(utilisateur, password, site.IDM, site.CodePays).ConfigureAwait(false);

                // A null list means the web call failed, which counts as a failed sync, whereas an
                // empty list means the site is unknown and raises a business error.
                if (sites == null)
                    return false;

                if (sites.Count == 0)
                    throw new BusinessException(string.Format(BusinessResources.SiteNonTrouve, site.IDM));

                // Only the first match is used; these fields are overwritten from the server and
                // saved before the dependent data is refreshed.
                site.Civilite = sites[0].Civilite;
                site.Nom = sites[0].Nom;
                site.Adresse = sites[0].Adresse;
                site.CodePostal = sites[0].CodePostal;
                site.Commune = sites[0].Commune;
                site.EstIndemneTrichine = sites[0].EstIndemneTrichine;
                site.PleinAir = sites[0].PleinAir;
                site.IDMSitesEmetteursLies = sites[0].IDMSitesEmetteursLies;
                site.IDMSitesRecepteursLies = sites[0].IDMSitesRecepteursLies;

                await BusinessServices.SiteChargementService.SaveAsync(site).ConfigureAwait(false);

                // Each step stops the sync on its first failure, so orders are not refreshed when
                // quality schemes fail.
                if (!(await UpdateSiteDemarcheQualite(site, utilisateur, password).ConfigureAwait(false)))
                    return false;

                if (!(await UpdateBonsEnlevement(site, utilisateur, password).ConfigureAwait(false)))
                    return false;
            }
            catch (WebServiceException)
            {
                // Web service errors become a false result; any other exception propagates after
                // cleanup.
                return false;
            }
            finally
            {
                // Cleanup runs on every exit path, including early returns, so the caller never
                // stays registered.
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    Description = string.Empty;
                    IsBusy = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Synchronise les abattoirs et les destination que l'utilisateur peut consulter avec le serveur
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="password">Mot de passe de l'utilisateur à synchroniser</param>
        /// <returns>True si la synchronisation s'est déroulée entièrement sans erreur, False si des erreurs sont apparues</returns>
        public async Task<bool> SynchroniserAbattoirs(string utilisateur, string password)
        {
            Description = BusinessResources.MajAbattoirs;
            var abs = await WebServices.AbattoirWebService.GetAbattoirsAsync(utilisateur, password).ConfigureAwait(false);

            var abCreats = new List<IAbattoir>();
            var abModifs = new List<IAbattoir>();

            // A false result here means the remote list could not be reconciled, and nothing local
            // is changed.
            if (!(await GetChangeAsync(abs, BusinessResources.ErreurSynchronisationAbattoir, BusinessServices.AbattoirService, new RemoteAbattoirConverter(), abModifs, abCreats)))
                return false;

            // The save runs alongside the order cleanup and is awaited only at the end, so its
            // errors surface after the deletions.
            var creationTask = BusinessServices.AbattoirService.SaveAsync(abModifs);
            var abattoirsSync = abCreats.Select(a => a.ID).ToList();

            // Only orders still pointing at a synced slaughterhouse ID in one of these four states
            // are affected; other states keep their unloading site untouched.
            var abattoirs = await BusinessServices.BonEnlevementService.FindBySiteDechargementTypeBonAndEtatAsync(abattoirsSync, TypeBonEnlevement.Abattoir, new List<EtatBonEnlevement>
            {
                EtatBonEnlevement.Envoye,
                EtatBonEnlevement.EnCreation,
                EtatBonEnlevement.EnAttenteEnvoi,
                EtatBonEnlevement.EnAttenteSuppression
            }).ConfigureAwait(false);

            if (abattoirs.Count > 0)
            {
                bool abattoirEleveur = false;
                var listASupprimer = new List<IBonEnlevement>();

                foreach (var ba in abattoirs)
                {
                    // A sent order is dropped outright, while one that is still local or pending
                    // is kept and detached from its slaughterhouse.
                    if (ba.Etat == EtatBonEnlevement.Envoye)
                    {
                        listASupprimer.Add(ba);
                    }
                    else
                    {
                        abattoirEleveur = true;
                        ba.IDSiteDechargement = null;

                        // An order awaiting deletion keeps its state so that deletion still goes
                        // through; for a breeder, other detached orders go back to being drafted
                        // so a new slaughterhouse can be chosen.
                        if (ba.Etat != EtatBonEnlevement.EnAttenteSuppression && BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                            ba.Etat = EtatBonEnlevement.EnCreation;
                    }
                }

                // Detached orders are saved before the sent ones are deleted, and both happen
                // before the slaughterhouses are removed, so no saved order is left pointing at a
                // missing slaughterhouse.
                await BusinessServices.BonEnlevementService.SaveAsync(abattoirs).ConfigureAwait(false);
                await BusinessServices.BonEnlevementService.DeleteAsync(listASupprimer);

                // The warning is shown only to a breeder, and only when at least one of their
                // orders lost its slaughterhouse.
                if (abattoirEleveur && BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                    AjouterMessageAvertissement(BusinessResources.AbattoirSupprime);
            }

            // D'abord je supprime les abattoirs
            await BusinessServices.AbattoirService.DeleteAsync(abCreats).ConfigureAwait(false);

            await creationTask.ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Récupère et synchronise le bon d'enlèvement ayant l'id passé en paramètre
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="password">Mot de passe de l'utilisateur</param>
        /// <param name="etape">Etape</param>
        /// <param name="asyncTaskCaller">Asynctask caller</param>
        /// <returns>Le bon d'enlèvement ou null s'il n'a pas pu être récupéré</returns>
        public async Task<IBonEnlevement> RecupererBonEnlevementAsync(string utilisateur, string password, IEtape etape, IAsyncTaskCaller asyncTaskCaller = null)
        {
            var idSite = etape.IDBdPorcSite;
            var dateJour = etape.DateHeurePrevu;

            Description = string.Format(BusinessResources.MajBonsEnlevement, idSite);

            WebServices.BonEnlevementWebService.GetBySiteAndDateCreationAsync(utilisateur, password, idSite, dateJour);
            IBonEnlevement ret;

            var bonApresMaj = await BusinessServices.BonEnlevementService.FindBySiteAndDateCreationAsync(idSite, dateJour).ConfigureAwait(false);

            // The local order is replaced by the server copy when it is missing, not tied to a
            // loading step, or only announced; an order already linked to a step is kept as it is.
            if (bonApresMaj == null || !bonApresMaj.IDEtapeChargement.HasValue || bonApresMaj.Etat == EtatBonEnlevement.Annonce)
            {
                // On peut écraser le bon
                ret = await WebServices.BonEnlevementWebService.GetBySiteAndDateCreationAsync(utilisateur, password, idSite, dateJour);

                // The stale local copy is removed by ID only once the server copy has been
                // fetched.
                if (bonApresMaj != null)
                    await BusinessServices.BonEnlevementService.DeleteByIDAsync(bonApresMaj.ID);
            }
            else
                ret = bonApresMaj;

            return ret;
        }
    }
}
