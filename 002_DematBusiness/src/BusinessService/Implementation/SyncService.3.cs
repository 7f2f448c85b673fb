using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Demat.Business.BusinessObject;
using Valderel.Core.Async;
using Demat.Business.Helpers;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using System.Net.Http;
using Valderel.Core.Properties;

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService, IAsyncTask
    {
        /// <summary>
        /// Sends pending slips and rounds, then refreshes reference data, once per day or when
        /// forced. Returns the collected warning text, or null when another synchronisation is
        /// already running.
        /// </summary>
        public async Task<string> SynchronizeAsync(
            bool syncForcee,
            IAsyncTaskCaller asyncTaskCaller = null,
            bool alertEnvoi = false,
            bool changementChauffeur = false)
        {
            // Re-entrancy guard shared with SynchronizeSitesAsync; a second call returns null
            // rather than an empty message, so callers can tell "skipped" from "nothing to
            // report".
            if (_inSynchronize)
                return null;

            try
            {
                _inSynchronize = true;
                bool result = false;

                IsBusy = true;
                Description = Valderel.Core.Properties.Resources.ChargementEnCours;

                _messageAvertissement = new StringBuilder();

                IResultatEnvoi r1 = null;
                IResultatEnvoi r2 = null;

                // The database check comes first so the sends and updates below work against a
                // ready database.
                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                //
                // Récupération login/mot de passe
                // --------------------------------
                string login = BusinessServices.SettingsService.Identifiant;
                string passw = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

                //
                // Demande de rattrapage automatique du matin
                // ------------------------------------------
                DateTime synchroDate = BusinessServices.SettingsService.DateHeureDerniereSynchronisation.ToLocalTime();

                // Runs when forced or when the last successful synchronisation was on an earlier
                // local day; a failed run leaves the stored date unchanged, so the next call
                // retries.
                if (syncForcee || synchroDate.Date != DateTime.Today)
                {
                    // Registers only if not already the caller's current task, so a nested or
                    // repeated call does not register twice.
                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                        asyncTaskCaller.RegisterAsyncTask(this);

                    // Pending slips are sent before rounds, and both before reference data is
                    // refreshed.
                    r1 = await BusinessServices.BackgroundService.EnvoyerTousLesBonsAsync().ConfigureAwait(false);

                    r2 = await BusinessServices.BackgroundService.EnvoyerToutesLesTourneesAsync().ConfigureAwait(false);

                    // A null send result counts as zero sent, so with alerts on and nothing sent
                    // the message is "Aucun envoi n'a été effectué".
                    if (alertEnvoi)
                    {
                        int nbEnvoyeBE = 0;
                        int nbEnvoyeTournee = 0;
                        if (r1 != null)
                        {
                            nbEnvoyeBE = r1.NombreEnvoye;
                        }
                        if (r2 != null)
                        {
                            nbEnvoyeTournee = r2.NombreEnvoye;
                        }

                        if (nbEnvoyeBE > 0)
                        {
                            if (nbEnvoyeBE == 1)
                            {
                                AjouterMessageAvertissement(nbEnvoyeBE.ToString() + " bon d'enlèvement en attente a été envoyé");
                            }
                            else
                            {
                                AjouterMessageAvertissement(nbEnvoyeBE.ToString() + " bons d'enlèvement en attente ont été envoyés");
                            }
                        }

                        if (nbEnvoyeTournee > 0)
                        {
                            if (nbEnvoyeTournee == 1)
                            {
                                AjouterMessageAvertissement(nbEnvoyeTournee.ToString() + " tournée en attente a été envoyée");
                            }
                            else
                            {
                                AjouterMessageAvertissement(nbEnvoyeTournee.ToString() + " tournées en attente ont été envoyés");
                        }
                        }

                        if (nbEnvoyeTournee == 0 && nbEnvoyeBE == 0)
                        {
                            AjouterMessageAvertissement("Aucun envoi n'a été effectué");
                        }
                    }

                    // Started without awaiting so settings download alongside the sequential
                    // updates below; it is awaited last and its result joins the overall result.
                    Task<bool> taskGroupement = UpdateParametrageAsync(login, passw);

                    var r3 = await UpdateAbattoirsAsync(login, passw).ConfigureAwait(false);

                    var r4 = await UpdateGroupementsAsync(login, passw).ConfigureAwait(false);

                    var r5 = await UpdateCentresRassemblementAsync(login, passw).ConfigureAwait(false);

                    var r6 = await UpdateDonneesChauffeurAsync(login, passw).ConfigureAwait(false);

                    var r7 = await taskGroupement.ConfigureAwait(false);

                    // Every update must succeed for the date to be stored; one false keeps the
                    // daily catch-up pending.
                    result = r3 && r4 && r5 && r6 && r7;
                }
                else if (changementChauffeur)
                {
                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                        asyncTaskCaller.RegisterAsyncTask(this);

                    result = await UpdateDonneesChauffeurAsync(login, passw).ConfigureAwait(false);
                }

                if (result == true)
                    BusinessServices.SettingsService.DateHeureDerniereSynchronisation = DateTime.Now;

                return _messageAvertissement.ToString();
            }
            catch (HttpRequestException ex)
            {
                // A network failure returns whatever warnings were gathered so far and does not
                // store a synchronisation date.
                return _messageAvertissement.ToString();
            }
            finally
            {
                // Busy state and description are reset only when a caller was given, so without
                // one IsBusy stays true after the call.
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    Description = string.Empty;
                    IsBusy = false;
                }

                // Cleared in finally so an exception cannot leave the guard set and block every
                // later synchronisation.
                _inSynchronize = false;
            }
        }

        /// <summary>
        /// Site-level variant: on a new day or when forced, sends slips, refreshes settings,
        /// slaughterhouses, groups and each site; otherwise it may send slips and refresh each
        /// site's pickup slips.
        /// </summary>
        public async Task<string> SynchronizeSitesAsync(
            IList<ISiteChargement> sites, 
            bool syncForcee, 
            IAsyncTaskCaller asyncTaskCaller = null,
            bool alertEnvoi = false,
            bool syncBEForcee = false)
        {
            if (_inSynchronize)
                return null;

            try
            {
                // An empty list returns the previous run's message without touching the guard or
                // busy state.
                if (sites.Count <= 0)
                    return _messageAvertissement.ToString();

                _inSynchronize = true;
                bool result = false;
                IResultatEnvoi r1 = null;

                IsBusy = true;
                Description = Valderel.Core.Properties.Resources.ChargementEnCours;

                _messageAvertissement = new StringBuilder();

                //
                // Demande de rattrapage automatique du matin
                // ------------------------------------------
                DateTime synchroDate = BusinessServices.SettingsService.DateHeureDerniereSynchronisation.ToLocalTime();

                if (syncForcee || synchroDate.Date != DateTime.Today)
                {
                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                        asyncTaskCaller.RegisterAsyncTask(this);

                    r1 = await BusinessServices.BackgroundService.EnvoyerTousLesBonsAsync().ConfigureAwait(false);

                    //
                    // Récupération du mot de passe
                    // ----------------------------
                    string passw = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

                    Task<bool> taskGroupement = UpdateParametrageAsync(BusinessServices.SettingsService.Identifiant, passw);

                    var r3 = await UpdateAbattoirsAsync(BusinessServices.SettingsService.Identifiant, passw).ConfigureAwait(false);

                    var r4 = await UpdateGroupementsAsync(BusinessServices.SettingsService.Identifiant, passw).ConfigureAwait(false);

                    // Every site is attempted even after one fails; any failure keeps the date
                    // from being stored.
                    bool sitesOk = true;

                    foreach (ISiteChargement siteChargement in sites)
                    {
                        var ok = await SynchronizeSiteAsync(siteChargement, null, null, null).ConfigureAwait(false);

                        if (!ok)
                        {
                            sitesOk = false;
                        }
                    }

                    var r7 = await taskGroupement.ConfigureAwait(false);

                    // Driver data and collection centres are not refreshed on this path, yet
                    // success still stores the date.
                    result = r7 && r3 && r4 && sitesOk;

                    if (alertEnvoi)
                    {
                        int nbEnvoyeBE = 0;
                        if (r1 != null)
                        {
                            nbEnvoyeBE = r1.NombreEnvoye;
                        }

                        if (nbEnvoyeBE > 0)
                        {
                            if (nbEnvoyeBE == 1)
                            {
                                AjouterMessageAvertissement(nbEnvoyeBE.ToString() + " bon d'enlèvement en attente a été envoyé");
                            }
                            else
                            {
                                AjouterMessageAvertissement(nbEnvoyeBE.ToString() + " bons d'enlèvement en attente ont été envoyés");
                            }
                        }
                    }
                }
                else
                {
                    //Rattrapage automatique si pas eu de synchro depuis 60 minutes
                    bool rattrapage = syncBEForcee;
                    if (!rattrapage)
                    {
                        // Example: last sync at 08:00 and now 09:15 gives 75 minutes, so slips are
                        // sent; at 08:50 it is 50 minutes and nothing runs.
                        double diff = (DateTime.Now - synchroDate).TotalMinutes;
                        rattrapage = diff > 60;
                    }
                    //
                    // Demande de synchronisation automatique
                    // --------------------------------------
                    if (rattrapage)
                    {
                        if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                            asyncTaskCaller.RegisterAsyncTask(this);

                        await BusinessServices.BackgroundService.EnvoyerTousLesBonsAsync().ConfigureAwait(false);

                    // Only reached when a catch-up runs; without one, result stays false and the
                    // date is not stored.
                    result = true;

                    foreach (ISiteChargement siteChargement in sites)
                    {
                        var ok = await UpdateBonsEnlevement(siteChargement, null, null).ConfigureAwait(false);
                            if (!ok)
                                result = false;
                        }
                    }
                }

                if (result == true)
                    BusinessServices.SettingsService.DateHeureDerniereSynchronisation = DateTime.Now;

                return _messageAvertissement.ToString();
            }
            finally
            {
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    Description = string.Empty;
                    IsBusy = false;
                }

                _inSynchronize = false;
            }
        }

        /// <summary>
        /// Refreshes the sites for the given credentials and synchronises the given site only when
        /// exactly one site comes back; zero or several return false without registering the task.
        /// </summary>
        public async Task<bool> ForceSynchronizeAsync(
            string utilisateur, 
            ISiteChargement site, 
            string password,
            IAsyncTaskCaller asyncTaskCaller)
        {
            IList<ISite> sites = await UpdateSites(utilisateur, password).ConfigureAwait(false);

            if (sites.Count == 1)
            {
                // Registered unconditionally here, so asyncTaskCaller must not be null.
                asyncTaskCaller.RegisterAsyncTask(this);

                return await SynchronizeSiteAsync(site, sites.FirstOrDefault(), utilisateur, password).ConfigureAwait(false);
            }

            return false;
        }
    }
}
