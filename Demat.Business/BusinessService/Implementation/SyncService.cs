/*
 * Keeps the local database in step with the remote web services for several user profiles: a
 * startup run that authenticates and stores rights, a breeder run over loading sites, a driver run
 * and an auditor run. Each public Synchronize* method refuses to start while _inSynchronize is
 * set, then sets IsBusy and Description, registers itself with an optional IAsyncTaskCaller, and
 * runs a chain of Update* steps. Most steps fetch a remote list, pair it with local rows
 * (matching, creating missing ones, filling them through a converter) and delete the local
 * leftovers. Warnings gathered in _messageAvertissement are returned as text, and the finally
 * blocks unregister and reset the shared state. The stored last-sync time decides between a full
 * run and a lighter catch-up.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Valderel.Core;
using Valderel.Core.Async;
using Valderel.Core.BusinessObject;
using Valderel.Core.Exceptions;
using Valderel.Core.Utils;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Dao;
using Demat.Business.Helpers;
using Demat.Business.Properties;
using Demat.Business.WebService;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Object.Audit;
using Demat.Business.WebService.Service.Implementation;

#endregion

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService, IAsyncTask
    {
        #region Private

        /// <summary>
        /// Warning lines for the current run. Each Synchronize* method replaces it with a new
        /// builder, and AjouterMessageAvertissement silently drops messages while it is still null.
        /// </summary>
        private StringBuilder _messageAvertissement;

        /// <summary>
        /// Re-entrancy flag shared by all four Synchronize* methods: a call made while it is set
        /// returns at once (empty string or null) without touching anything. CheckDatabaseAsync
        /// also reads it so that, inside a run, it leaves the run's Description, busy state and
        /// registration alone.
        /// </summary>
        private bool _inSynchronize;

        #region CheckDatabase

        /// <summary>
        /// Becomes true only after DbStructureUpdater.CheckDatabaseAsync completes without
        /// throwing. After that every CheckDatabaseAsync call on this instance does nothing, and a
        /// failed check leaves it false so the next call retries.
        /// </summary>
        private bool _structureBaseAJour;

        #endregion

        private bool _isBusy;

        private string _description;

        #endregion

        #region IAsyncTask

        /// <summary>
        /// Set returns true only when the value actually changes, so IsForegroundAndBusy is
        /// re-raised only then. The private setter means only this class toggles the busy state.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                if (Set(ref _isBusy, value, nameof(IsBusy)))
                {
                    RaisePropertyChanged(nameof(IsForegroundAndBusy));
                }
            }
        }

        /// <summary>
        /// Constant true, so IsForegroundAndBusy always equals IsBusy.
        /// </summary>
        public bool IsForeground
        {
            get { return true; }
        }

        public bool IsForegroundAndBusy
        {
            get { return IsForeground && IsBusy; }
        }

        /// <summary>
        /// Together with the constant ProgressValue of -1, progress is never numeric; the
        /// Description text is the only progress shown to the caller.
        /// </summary>
        public bool IsIndeterminate
        {
            get { return true; }
        }

        /// <summary>
        /// Each Update* step overwrites this with the label of the work it is doing, and the
        /// finally blocks of the Synchronize* methods reset it to an empty string.
        /// </summary>
        public string Description
        {
            get { return _description; }
            private set { Set(ref _description, value, nameof(Description)); }
        }

        public double ProgressValue
        {
            get { return -1d; }
        }

        #endregion

        #region CheckDatabase

        /// <summary>
        /// Runs the structure check at most once successfully. Called alone with a caller, it
        /// registers itself, sets busy and undoes both at the end. Called inside a sync run, it
        /// still registers, which is why the runs check CurrentAsyncTask before registering again,
        /// but the unregister and busy reset are left to the run's own finally block.
        /// </summary>
        public async Task CheckDatabaseAsync(IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (!_structureBaseAJour)
            {
                // Inside a sync run the run has already set Description, so it is not overwritten
                // here.
                if (!_inSynchronize)
                {
                    Description = Valderel.Core.Properties.Resources.ChargementEnCours;
                }

                if (asyncTaskCaller != null)
                {
                    IsBusy = true;
                    asyncTaskCaller.RegisterAsyncTask(this);
                }

                try
                {
                    await new DbStructureUpdater().CheckDatabaseAsync().ConfigureAwait(false);
                    // Set only after a successful check; an exception skips this line and
                    // propagates after the finally block.
                    _structureBaseAJour = true;
                }
                finally
                {
                    // Outside a run the registration made above is undone here; inside a run it is
                    // kept so the caller keeps showing this task until the run ends.
                    if (asyncTaskCaller != null && !_inSynchronize)
                    {
                        asyncTaskCaller.UnregisterAsyncTask(this);
                        IsBusy = false;
                    }
                }
            }
        }

        #endregion

        #region ISyncService

        /// <summary>
        ///     Synchronize all on startup
        /// </summary>
        public async Task<string> SynchronizeAsync(bool syncForcee, string utilisateur = null, string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            // The returned text is the server's "message" field from the authentication reply when
            // there is one, and an empty string otherwise.
            string message = string.Empty;

            // Unlike the other Synchronize* methods, a concurrent call here returns an empty
            // string rather than null.
            if (_inSynchronize)
            {
                return string.Empty;
            }

            try
            {
                _inSynchronize = true;

                IsBusy = true;
                Description = Valderel.Core.Properties.Resources.ChargementEnCours;

                _messageAvertissement = new StringBuilder();

                JObject json = null;

                // Defaulting to today means that when no stored date exists or it does not parse,
                // the run counts as already done today and only a forced call proceeds.
                DateTime dateHeureDerniereSynchroLocale = DateTime.Today;

                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                DateTime dateHeureDerniereSynchro;
                // The stored parameter is read twice, once for the null check and once for parsing
                // with DateTime.TryParse under the current culture. The value written back later
                // is DateTime.Today.ToString(), so a row stored yesterday parses to yesterday's
                // midnight and differs from today.
                if (BusinessServices.ParametrageAppliService.GetDateHeureDerniereSynchroAsync().Result != null && DateTime.TryParse(BusinessServices.ParametrageAppliService.GetDateHeureDerniereSynchroAsync().Result.Valeur,out dateHeureDerniereSynchro))
                {
                    dateHeureDerniereSynchroLocale = dateHeureDerniereSynchro;
                }

                // Example: stored date yesterday, syncForcee false, so it differs from today and
                // the authentication runs; stored date today, syncForcee false, so nothing beyond
                // the structure check happens and the empty message is returned.
                if (syncForcee || dateHeureDerniereSynchroLocale != DateTime.Today)
                {
                    // CheckDatabaseAsync above may already have registered this task, so it is
                    // only registered when the caller is not already showing it.
                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                    {
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    // When offline nothing is fetched, the stored parameters and credentials are
                    // left as they are, and the message stays empty.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        bool annulerSynchro = false;

                        string resultAuthJson = WebServices.UtilisateurWebService.AuthentifierAsync(utilisateur, password, false, asyncTaskCaller).Result;
                        if (!string.IsNullOrEmpty(resultAuthJson))
                        {
                            // Every stored ParametrageAppli row is deleted as soon as any
                            // non-empty reply arrives, before the reply is checked, so a reply
                            // that is later refused leaves the table empty.
                            await BusinessServices.ParametrageAppliService.DeleteAll().ConfigureAwait(false);
                            // A reply that is not a JSON object makes JObject.Parse throw. That
                            // exception is not an AggregateException, so it leaves the method once
                            // the finally block has run.
                            json = JObject.Parse(resultAuthJson);
                            if (json != null)
                            {
                                if (json["message"] != null)
                                {
                                    message = (string)json["message"];
                                }

                                if (json["RIGHTS"] != null)
                                {
                                    // Only the first entry is checked for PERIMETRE_FONCTIONNEL;
                                    // an empty RIGHTS array is refused. Later entries missing the
                                    // field store a MODULE row with a null value.
                                    if (json["RIGHTS"].HasValues && json["RIGHTS"][0]["PERIMETRE_FONCTIONNEL"] != null)
                                    {
                                        List<ParametrageAppli> localData = new List<ParametrageAppli>();
                                        // One DATEHEURESYNCHRO row holding today's date is saved
                                        // with the rights. It is what the next call parses to
                                        // decide whether to authenticate again.
                                        localData.Add(new ParametrageAppli() { Cle = "DATEHEURESYNCHRO", Valeur =  DateTime.Today.ToString() });

                                        // Each RIGHTS entry is cast to JObject and becomes one
                                        // MODULE row, so three rights give four rows in all
                                        // together with the date row.
                                        foreach (JObject typeMission in json["RIGHTS"])
                                        {
                                            localData.Add(new ParametrageAppli() { Cle = "MODULE", Valeur = (string)typeMission["PERIMETRE_FONCTIONNEL"] });
                                        }

                                        await BusinessServices.ParametrageAppliService.SaveAsync(localData);
                                    }
                                    else
                                    {
                                        annulerSynchro = true;
                                    }
                                }
                                else
                                {
                                    annulerSynchro = true;
                                }
                            }
                            else
                            {
                                annulerSynchro = true;
                            }
                        }
                        else
                        {
                            annulerSynchro = true;
                        }

                        // Reached when the reply was empty, had no RIGHTS, had an empty RIGHTS
                        // array, or its first entry lacked PERIMETRE_FONCTIONNEL. The stored
                        // identifier, password, agreement number and carrier are all cleared.
                        if (annulerSynchro)
                        {
                            BusinessServices.SettingsService.Identifiant = null;
                            BusinessServices.SettingsService.Password = null;
                            BusinessServices.SettingsService.NumeroAgrement = null;
                            BusinessServices.SettingsService.Transporteur = null;
                        }

                        resultAuthJson = null;
                    }
                }

                return message;

            }
            catch (AggregateException)
            {
                return string.Empty;
            }
            finally
            {
                // Runs on every exit, including the concurrent-call return that happened before
                // the try, so the caller is unregistered even when this method never registered
                // it.
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                }

                Description = string.Empty;
                IsBusy = false;
                this._inSynchronize = false;
            }
        }

        /// <summary>
        /// Breeder sync over the given loading sites, with two modes. The full mode (forced, or
        /// first run of the day) sends pending bons, refreshes the ICA parameters, abattoirs,
        /// groupements and every site. The catch-up mode only sends pending bons and refreshes each
        /// site's bons. Returns the warning text, or null when another run is active.
        /// </summary>
        public async Task<string> SynchronizeEleveurAsync(
            IList<ISiteChargement> sites, 
            bool syncForcee, 
            bool syncBEForcee,
            IAsyncTaskCaller asyncTaskCaller = null,
            bool alertEnvoi = false)
        {
            if (_inSynchronize)
                return null;

            try
            {
                // An empty site list returns the previous run's warnings before the flag is set,
                // but the finally block still runs and clears busy state and registration.
                if (sites.Count <= 0)
                    return _messageAvertissement.ToString();

                _inSynchronize = true;
                // The last-sync time is written only when this ends up true, so any failed step
                // makes the next call take the same path again.
                bool result = false;
                IResultatEnvoi r1 = null;

                IsBusy = true;
                Description = Valderel.Core.Properties.Resources.ChargementEnCours;

                _messageAvertissement = new StringBuilder();

                //
                // Demande de rattrapage automatique du matin
                // ------------------------------------------
                DateTime synchroDate = BusinessServices.SettingsService.DateHeureDerniereSynchronisation.ToLocalTime();

                // DateTime.Now, written at the end of a successful run, has Kind Local, so
                // ToLocalTime leaves it unchanged. Example: last success yesterday at 17:00 gives
                // a date different from today, so the full mode runs.
                if (syncForcee || synchroDate.Date != DateTime.Today)
                {
                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                        asyncTaskCaller.RegisterAsyncTask(this);

                    // Pending bons are sent before anything is fetched. The result is kept only
                    // for the count shown when alertEnvoi is set.
                    r1 = await BusinessServices.BackgroundService.EnvoyerTousLesBonsAsync().ConfigureAwait(false);

                    //
                    // Récupération du mot de passe
                    // ----------------------------
                    string passw = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

                    // The ICA parameter refresh is started without being awaited. It runs
                    // alongside the abattoir, groupement and site updates and is awaited only
                    // after the site loop.
                    Task<bool> taskGroupement = UpdateParametrageAsync(BusinessServices.SettingsService.Identifiant, passw);

                    var r3 = await UpdateAbattoirsAsync(BusinessServices.SettingsService.Identifiant, passw).ConfigureAwait(false);

                    var r4 = await UpdateGroupementsAsync(BusinessServices.SettingsService.Identifiant, passw).ConfigureAwait(false);

                    bool sitesOk = true;

                    foreach (ISiteChargement siteChargement in sites)
                    {
                        // A null caller keeps SynchronizeSiteAsync from registering, unregistering
                        // or clearing IsBusy and Description, which stay owned by this run. A
                        // failing site does not stop the loop, but an exception other than
                        // WebServiceException from a site ends the whole run.
                        var ok = await SynchronizeSiteAsync(siteChargement, null, null, null).ConfigureAwait(false);

                        if (!ok)
                        {
                            sitesOk = false;
                        }
                    }

                    var r7 = await taskGroupement.ConfigureAwait(false);

                    // Example: parameters, abattoirs and all sites succeed but the groupement
                    // update returns false, so result is false, the timestamp stays on yesterday
                    // and the next call runs the full mode again.
                    result = r7 && r3 && r4 && sitesOk;

                    // Only a positive count produces a warning: one sent bon gives the singular
                    // sentence, two or more give the plural one.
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
                    // Without syncBEForcee, the catch-up runs only when more than 60 minutes have
                    // passed. Example: last success 08:00, now 09:30, diff 90, catch-up runs; now
                    // 08:45, diff 45, nothing runs and result stays false.
                    if (!rattrapage)
                    {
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

                        // The send result is not used here; only the per-site bon refresh decides
                        // success.
                        await BusinessServices.BackgroundService.EnvoyerTousLesBonsAsync().ConfigureAwait(false);

                    // Starts as true and is cleared by any site whose bon refresh fails; every
                    // site is still processed after a failure.
                    result = true;

                    foreach (ISiteChargement siteChargement in sites)
                    {
                        var ok = await UpdateBonsEnlevement(siteChargement, null, null).ConfigureAwait(false);
                            if (!ok)
                                result = false;
                        }
                    }
                }

                // This timestamp is what both the calendar-day check and the 60-minute check above
                // read on the next call.
                if (result == true)
                    BusinessServices.SettingsService.DateHeureDerniereSynchronisation = DateTime.Now;

                return _messageAvertissement.ToString();
            }
            finally
            {
                // Unregisters and clears the shared state on every exit, including exceptions that
                // propagate to the caller.
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                }
                Description = string.Empty;
                IsBusy = false;

                _inSynchronize = false;
            }
        }

        /// <summary>
        /// Synchronise les données d'un centre de chargement avec le serveur
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="site">Site pour lequel il faut synchroniser les données</param>
        /// <param name="password">Mot de passe. Si null, le mot de passe réel est utilisé</param>
        /// <param name="asyncTaskCaller">Caller asynchrone</param>
        /// <returns>True si la synchronisation s'est déroulée entièrement sans erreur, False si des erreurs sont apparues</returns>
        public async Task<bool> SynchronizeSiteAsync(ISiteChargement site, IAsyncTaskCaller asyncTaskCaller = null, string utilisateur = null, string password = null)
        {
            // Only a standalone call with a caller registers and marks busy; the breeder run
            // passes null and keeps ownership of that state.
            if (asyncTaskCaller != null)
            {
                IsBusy = true;
                asyncTaskCaller.RegisterAsyncTask(this);
            }
            try
            {
                // Without explicit credentials, the site's IDM upper-cased and the decrypted site
                // password are used, both here and in the two sub-steps.
                utilisateur = utilisateur ?? site.IDM.ToUpper();
                password = password ?? CryptographyUtils.Decrypt(site.Password);

                Description = string.Format(BusinessResources.MajSite, site.IDM);
                var sites = await WebServices.SiteWebService.FindByIDM(utilisateur, password, site.IDM, site.CodePays).ConfigureAwait(false);

                // A null search result means failure without an exception, whereas an empty list
                // throws a BusinessException that is not caught here and reaches the caller.
                if (sites == null)
                    return false;

                if (sites.Count == 0)
                    throw new BusinessException(string.Format(BusinessResources.SiteNonTrouve, site.IDM));

                // Only the first returned site is used; its identity and linked-site fields are
                // copied onto the local site.
                site.Civilite = sites[0].Civilite;
                site.Nom = sites[0].Nom;
                site.Adresse = sites[0].Adresse;
                site.CodePostal = sites[0].CodePostal;
                site.Commune = sites[0].Commune;
                site.EstIndemneTrichine = sites[0].EstIndemneTrichine;
                site.PleinAir = sites[0].PleinAir;
                site.IDMSitesEmetteursLies = sites[0].IDMSitesEmetteursLies;
                site.IDMSitesRecepteursLies = sites[0].IDMSitesRecepteursLies;

                // The site is saved before the sub-steps, so its refreshed fields are kept even
                // when a later step returns false.
                await BusinessServices.SiteChargementService.SaveAsync(site).ConfigureAwait(false);

                // Quality approaches are refreshed before bons; a false result returns at once, so
                // the bons of that site are not refreshed.
                if (!(await UpdateSiteDemarcheQualite(site, utilisateur, password).ConfigureAwait(false)))
                    return false;

                if (!(await UpdateBonsEnlevement(site, utilisateur, password).ConfigureAwait(false)))
                    return false;
            }
            catch (WebServiceException)
            {
                // Web service failures become false; every other exception type propagates after
                // the finally block.
                return false;
            }
            finally
            {
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    // Description and IsBusy are reset only for a standalone call, so the
                    // enclosing run's label and busy state survive the site loop.
                    Description = string.Empty;
                    IsBusy = false;
                }
            }

            // Reached only when the site lookup and both sub-steps succeeded.
            return true;
        }

        /// <summary>
        /// Driver sync. The full mode (forced, or first run of the day) sends pending bons and
        /// tournées, then refreshes ICA parameters, abattoirs, groupements, collection centres and
        /// driver data. When only changementChauffeur is set, just the driver data is refreshed.
        /// Returns the warning text, or null when another run is active.
        /// </summary>
        public async Task<string> SynchronizeChauffeurAsync(
            bool syncForcee,
            bool changementChauffeur,
            IAsyncTaskCaller asyncTaskCaller = null,
            bool alertEnvoi = false)
        {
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

                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                //
                // Récupération login/mot de passe
                // --------------------------------
                string login = BusinessServices.SettingsService.Identifiant;
                // Credentials are read and decrypted once and passed to every step of the run.
                string passw = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

                //
                // Demande de rattrapage automatique du matin
                // ------------------------------------------
                DateTime synchroDate = BusinessServices.SettingsService.DateHeureDerniereSynchronisation.ToLocalTime();

                if (syncForcee || synchroDate.Date != DateTime.Today)
                {
                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                        asyncTaskCaller.RegisterAsyncTask(this);

                    // Bons are sent before tournées; both results are kept only for the counts
                    // shown when alertEnvoi is set.
                    r1 = await BusinessServices.BackgroundService.EnvoyerTousLesBonsAsync().ConfigureAwait(false);

                    r2 = await BusinessServices.BackgroundService.EnvoyerToutesLesTourneesAsync().ConfigureAwait(false);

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

                        // This is the only run that reports explicitly that nothing was sent, and
                        // only when alertEnvoi is set.
                        if (nbEnvoyeTournee == 0 && nbEnvoyeBE == 0)
                        {
                            AjouterMessageAvertissement("Aucun envoi n'a été effectué");
                        }
                    }

                    // Started without awaiting so the ICA parameter refresh overlaps the
                    // sequential updates below; it is awaited last.
                    Task<bool> taskGroupement = UpdateParametrageAsync(login, passw);

                    var r3 = await UpdateAbattoirsAsync(login, passw).ConfigureAwait(false);

                    var r4 = await UpdateGroupementsAsync(login, passw).ConfigureAwait(false);

                    var r5 = await UpdateCentresRassemblementAsync(login, passw).ConfigureAwait(false);

                    var r6 = await UpdateDonneesChauffeurAsync(login, passw).ConfigureAwait(false);

                    var r7 = await taskGroupement.ConfigureAwait(false);

                    // All five steps must return true. Example: collection centres return false,
                    // so the timestamp stays unchanged and the next call repeats the full mode.
                    result = r3 && r4 && r5 && r6 && r7;
                }
                else if (changementChauffeur)
                {
                    // Neither forced nor a new day: a driver change refreshes only trucks and
                    // planned tournées. With no driver change result stays false and nothing is
                    // written.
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
                // An HTTP failure returns the warnings gathered so far; the BusinessException that
                // UpdateCamionsAsync can throw is not caught here and reaches the caller.
                return _messageAvertissement.ToString();
            }
            finally
            {
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                }
                Description = string.Empty;
                IsBusy = false;

                _inSynchronize = false;
            }
        }

        /// <summary>
        ///     Synchronize all on background
        /// </summary>
        public async Task<string> SynchronizeAuditeurAsync(bool syncForcee, IAsyncTaskCaller asyncTaskCaller = null, bool alertEnvoi = false)
        {
            if (_inSynchronize)
            {
                return null;
            }

            // Reset before the try so that, even when an exception is swallowed below, the
            // returned text belongs to this run.
            _messageAvertissement = new StringBuilder();

            try
            {
                _inSynchronize = true;

                IsBusy = true;
                Description = Valderel.Core.Properties.Resources.ChargementEnCours;

                bool synchronisationReussie = false;

                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                string identifiant = BusinessServices.SettingsService.Identifiant;
                string password = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

                DateTime derniereSynchro = BusinessServices.SettingsService.DateHeureDerniereSynchronisation;

                DateTime dateHeureDerniereSynchro = derniereSynchro.ToLocalTime();
                // Unlike the other runs this uses elapsed time, not the calendar day. Example:
                // last success 10:00, now 11:30, 1.5 hours, so the run proceeds; at 10:59 it does
                // not unless forced.
                TimeSpan? tempsDepuisDerniereSynchro = DateTime.Now - dateHeureDerniereSynchro;

                if (syncForcee || tempsDepuisDerniereSynchro.Value.TotalHours > 1)
                {
                    // Deletions are sent before pending audits, and both are sent before the
                    // connectivity check and before this task is registered with the caller.
                    await BusinessServices.BackgroundService.EnvoyerTousLesAuditsASupprimerAsync();

                    IResultatEnvoi resultatEnvoi = await BusinessServices.BackgroundService.EnvoyerTousLesAuditsAEnvoyerAsync();

                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                    {
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    bool questionnairesUpdated = false;

                    // Offline, questionnairesUpdated stays false, so the timestamp is not updated
                    // and the next call retries after the same one-hour test.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        questionnairesUpdated = await UpdateQuestionnaireAsync(identifiant, password).ConfigureAwait(false);
                    }

                    // Success depends only on the questionnaire refresh; the results of the audit
                    // sends are not taken into account.
                    synchronisationReussie = questionnairesUpdated;

                    if (alertEnvoi)
                    {
                        if (resultatEnvoi != null)
                        {                            
                            // Example: 3 audits sent gives the count sentence, exactly 1 gives the
                            // singular sentence, 0 or a null result adds nothing.
                            if (resultatEnvoi.NombreEnvoye > 1)
                            {
                                AjouterMessageAvertissement(resultatEnvoi.NombreEnvoye.ToString() + " saisies en attente a été envoyé");
                            }
                            else if (resultatEnvoi.NombreEnvoye > 0)
                            {
                                AjouterMessageAvertissement("Une saisie en attente a été envoyé");
                            }
                        }
                    }

                    resultatEnvoi = null;
                }

                if (synchronisationReussie)
                {
                    // The timestamp moves only after a successful questionnaire refresh, which is
                    // what the one-hour test above reads.
                    BusinessServices.SettingsService.DateHeureDerniereSynchronisation = DateTime.Now;
                }

                identifiant = null;
                password = null;

            }
            catch (WebServiceException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                }

                Description = string.Empty;
                IsBusy = false;
                _inSynchronize = false;
            }

            return _messageAvertissement.ToString();
        }

        #endregion

        #region Questionnaire

        /// <summary>
        /// Synchronise les questionnaires depuis le serveur
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="password">Mot de passe</param>
        async Task<bool> UpdateQuestionnaireAsync(string utilisateur, string password)
        {
            //appel WebService GET liste Questionnaire
            Description = Properties.BusinessResources.MajQuestionnaires;
            // The method returns true or throws; it never returns false.
            IList<RemoteQuestionnaire> remoteQuestionnaires = await WebServices.QuestionnaireWebService.GetQuestionnaireAsync(utilisateur, password);

            List<RemoteQuestionnaire> remoteObjects = new List<RemoteQuestionnaire>();
            List<IQuestionnaire> newObjects = new List<IQuestionnaire>();
            List<IQuestionnaire> objectsToDelete = new List<IQuestionnaire>();

            // A null list and an empty list both throw, so the local questionnaires are never
            // wiped because of an empty server reply.
            if (remoteQuestionnaires == null)
                throw new BusinessException(string.Format("GET questionnaires failed for {0} user.", utilisateur), null, true);

            if (remoteQuestionnaires.Count == 0)
                throw new BusinessException(string.Format("GET questionnaires result contains 0 items for {0} user.",
                    utilisateur), null, true);

            // All local questionnaires with their children, and all audits, are loaded once and
            // used for every lookup below.
            IList<IQuestionnaire> localObjects = await BusinessServices.QuestionnaireService.GetAllWithChildren().ConfigureAwait(false);
            IList<IAudit> audits = await BusinessServices.AuditService.GetAll();

            //Liste des questionnaires à supprimer
            List<IQuestionnaire> forDelete = new List<IQuestionnaire>();
            // First pass: a local questionnaire whose code no longer exists remotely is deleted,
            // unless some audit uses that code and version; then it is only marked unavailable and
            // saved, so audit work keeps its questionnaire.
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
                    {
                        localObject.Disponible = false;
                        await BusinessServices.QuestionnaireService.SaveAsync(localObject).ConfigureAwait(false);
                    }
                    else
                        forDelete.Add(localObject);
                }
            }
            // Called even when the list is empty.
            await BusinessServices.QuestionnaireService.DeleteWithChildrenAsync(forDelete).ConfigureAwait(false);

            //ajout ou mise à jour des questionnaires
            foreach (RemoteQuestionnaire remoteObject in remoteQuestionnaires)
            {
                // Every local version of the same code, including ones marked unavailable in the
                // first pass.
                IEnumerable<IQuestionnaire> maxKnownVersionObjects = (from l in localObjects
                                                                      where l.CodeQuestionnaire == remoteObject.CodeQuestionnaire
                                                                      select l);

                // A code that is unknown locally gets one new, available questionnaire filled
                // later from this remote entry.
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
                    // Example: local versions 1 and 2, remote version 3, so maxKnownVersion ends
                    // at 2. Each older local version is either marked unavailable (if audited) or
                    // queued for deletion, and one new version-3 questionnaire is created. With
                    // remote version 2 nothing is created or removed.
                    int maxKnownVersion = 0;
                    foreach (IQuestionnaire localObject in maxKnownVersionObjects)
                    {
                        if (localObject.Version > maxKnownVersion)
                            maxKnownVersion = localObject.Version;

                        if (remoteObject.VersionQuestionnaire > localObject.Version)
                            if(audits.Count(i => i.Questionnaire.CodeQuestionnaire == remoteObject.CodeQuestionnaire && i.Questionnaire.Version == localObject.Version) > 0)
                            {
                                localObject.Disponible = false;
                                await BusinessServices.QuestionnaireService.SaveAsync(localObject).ConfigureAwait(false);
                            }
                            else
                                objectsToDelete.Add(localObject);                        
                    }

                    // A version equal to the remote one is left untouched, and no new
                    // questionnaire is created for it.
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

        #endregion

        #region Données Chauffeur

        /// <summary>
        /// Trucks are refreshed before planned tournées, as the existing comment explains. A
        /// BusinessException from the truck step stops the run before the tournées; both boolean
        /// results must be true.
        /// </summary>
        public async Task<bool> UpdateDonneesChauffeurAsync(string idChauffeur, string password)
        {
            // Se rappeler que les camions sont supprimés vu que ces données contiennent la liste des tournées
            // prévisionnelles (donc associées aux camions).
            bool areCamionsUpdated = await UpdateCamionsAsync(idChauffeur, password)
                                            .ConfigureAwait(false);

            bool areTourneesUpdated = await UpdateTourneesPrevisionnellesAsync(idChauffeur, password)
                                            .ConfigureAwait(false);

            return areCamionsUpdated & areTourneesUpdated;
        }

        #endregion


        #region GetChange
        /// <summary>
        /// Generic pairing of remote rows with a local table, matched on IDBdPorc equal to the
        /// remote ID. A null remote list returns false and changes nothing, and an empty one
        /// throws. Nothing is saved here; the caller saves objectsToUpdate and deletes
        /// objectsToDelete. Callers pass fresh empty lists, and objectsToUpdate is filled in the
        /// same order as remoteObjects, one entry per remote object.
        /// </summary>
        async Task<Boolean> GetChangeAsync<T, RT>(IList<RT> remoteObjects, String errorMessage, ITableService<T> tableService, IRemoteObjectConverter<RT, T> converter, List<T> objectsToUpdate,
            List<T> objectsToDelete)
            where T : IBusinessObject, IBdPorcObject
            where RT : IRemoteObjectBase
        {
            Boolean resultat = false;
            if (remoteObjects != null)
            {
                if (remoteObjects.Count == 0)
                {
                    throw new BusinessException(errorMessage, null, true);
                }
                IList<T> localObjects = await tableService.GetAsync().ConfigureAwait(false);
                // Every local row starts as a deletion candidate and is taken off the list when a
                // remote row matches it.
                objectsToDelete.AddRange(localObjects);
                foreach (RT remoteObject in remoteObjects)
                {
                    // Example: local IDBdPorc {1, 2, 3}, remote IDs {2, 4}. Remote 2 reuses local
                    // 2 and removes it from the deletions, remote 4 gets a new object, so the
                    // update list is [local 2, new] and the deletions are [1, 3]. A duplicate
                    // remote ID would add the same local object twice.
                    T localObject = localObjects.Where(l => l.IDBdPorc == remoteObject.ID).FirstOrDefault();
                    if (localObject == null)
                    {
                        localObject = tableService.CreateObject();
                    }
                    else
                    {
                        objectsToDelete.Remove(localObject);
                    }
                    objectsToUpdate.Add(localObject);
                }

                // The converter receives both lists; objectsToUpdate was built in the same order
                // as remoteObjects.
                converter.UpdateLocalObjects(objectsToUpdate, remoteObjects);
                resultat = true;
            }
            return resultat;
        }
        #endregion

        #region Parametrage
        /// <summary>
        /// Fetches the ICA parameters for the Abattoir and Transfert bon types one after the other.
        /// If either is null it returns false and changes nothing. Otherwise it upserts both into
        /// the parameter table, saves it and re-initialises the ICA questionnaires.
        /// </summary>
        public async Task<bool> UpdateParametrageAsync(string utilisateur, string password)
        {
            var icaAbattoir = await ((ParametrageWebService)WebServices.ParametrageWebService).GetParametrageICAAsync(utilisateur, password, TypeBonEnlevement.Abattoir).ConfigureAwait(false);
            var icaTransfert = await ((ParametrageWebService)WebServices.ParametrageWebService).GetParametrageICAAsync(utilisateur, password, TypeBonEnlevement.Transfert).ConfigureAwait(false);

            if (icaAbattoir != null && icaTransfert != null)
            {
                // The whole parameter table is loaded and saved again; only the two ICA entries
                // are changed.
                var lstParametrage = (await BusinessServices.ParametrageService.GetAsync().ConfigureAwait(false)).ToList();

                UpdateParametrageICA(lstParametrage, "ICAAbattoir", icaAbattoir);
                UpdateParametrageICA(lstParametrage, "ICATransfert", icaTransfert);

                await BusinessServices.ParametrageService.SaveAsync(lstParametrage).ConfigureAwait(false);

                await BusinessServices.ParametrageService.InitialiserQuestionnairesICAAsync();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the parameter with the given code in the list, or creates one and appends it so
        /// that the caller's save covers the new row too.
        /// </summary>
        void UpdateParametrageICA(IList<IParametrage> localParametrages, String code, string donnees)
        {
            IParametrage localParameter = localParametrages.Where(l => l.Code == code).FirstOrDefault();
            if (localParameter == null)
            {
                localParameter = BusinessServices.ParametrageService.CreateObject();
                localParameter.Code = code;
                localParametrages.Add(localParameter);
            }
            localParameter.Donnees = donnees;
        }
        #endregion

        #region Abattoirs

        /// <summary>
        /// Synchronise les abattoirs et les destination que l'utilisateur peut consulter avec le serveur
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="password">Mot de passe de l'utilisateur à synchroniser</param>
        /// <returns>True si la synchronisation s'est déroulée entièrement sans erreur, False si des erreurs sont apparues</returns>
        public async Task<bool> UpdateAbattoirsAsync(string utilisateur, string password)
        {
            // Remote abattoirs replace the local table. Local bons that point to a removed
            // abattoir are either deleted (when already sent) or detached and, for the Eleveur
            // profile, sent back to creation. Returns false only when the remote list is null.
            Description = BusinessResources.MajAbattoirs;
            var abs = await WebServices.AbattoirWebService.GetAbattoirsAsync(utilisateur, password).ConfigureAwait(false);

            var abattoirsASupprimer = new List<IAbattoir>();
            var abattoirsAMettreAJour = new List<IAbattoir>();

            if (!(await GetChangeAsync(abs, BusinessResources.ErreurSynchronisationAbattoir, BusinessServices.AbattoirService, new RemoteAbattoirConverter(), abattoirsAMettreAJour, abattoirsASupprimer)))
                return false;

            // The save ends before the deletions below, which go through the same service and
            // would reset its change lists under it.
            await BusinessServices.AbattoirService.SaveAsync(abattoirsAMettreAJour).ConfigureAwait(false);
            // IDs of the local abattoirs that no longer exist remotely; an empty list makes the
            // bon search below find nothing.
            var idsAbattoirsASupprimer = abattoirsASupprimer.Select(a => a.ID).ToList();

            // Only Abattoir-type bons in one of the four listed states are looked at; bons in any
            // other state keep their link to the removed abattoir.
            var abattoirs = await BusinessServices.BonEnlevementService.FindBySiteDechargementTypeBonAndEtatAsync(idsAbattoirsASupprimer, TypeBonEnlevement.Abattoir, new List<EtatBonEnlevement>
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
                    // Sent bons are removed locally. Every other bon loses its unloading site and,
                    // for the Eleveur profile, goes back to EnCreation unless it is waiting for
                    // deletion.
                    if (ba.Etat == EtatBonEnlevement.Envoye)
                    {
                        listASupprimer.Add(ba);
                    }
                    else
                    {
                        abattoirEleveur = true;
                        ba.IDSiteDechargement = null;

                        if (ba.Etat != EtatBonEnlevement.EnAttenteSuppression && BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                            ba.Etat = EtatBonEnlevement.EnCreation;
                    }
                }

                // All found bons are saved, including the sent ones, which are then deleted right
                // after.
                await BusinessServices.BonEnlevementService.SaveAsync(abattoirs).ConfigureAwait(false);
                await BusinessServices.BonEnlevementService.DeleteAsync(listASupprimer);

                // The warning is added only for the Eleveur profile and only when at least one
                // unsent bon was detached.
                if (abattoirEleveur && BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                    AjouterMessageAvertissement(BusinessResources.AbattoirSupprime);
            }

            // D'abord je supprime les abattoirs
            await BusinessServices.AbattoirService.DeleteAsync(abattoirsASupprimer).ConfigureAwait(false);

            return true;
        }

        #endregion

        #region Groupements

        /// <summary>
        /// Same pattern as the abattoir refresh, for groupements. The save of the refreshed
        /// groupements is started first and awaited last. Bons in creation, waiting to be sent or
        /// waiting for deletion lose their groupement, and none are deleted. Returns false only
        /// when the remote list is null.
        /// </summary>
        public async Task<bool> UpdateGroupementsAsync(string utilisateur, string password)
        {
            Description = BusinessResources.MajGroupements;

            var groupements = await ((GroupementWebService)WebServices.GroupementWebService).GetGroupementsAsync(utilisateur, password).ConfigureAwait(false);

            var lstGroupementSuppr = new List<IGroupement>();
            var lstGroupement = new List<IGroupement>();

            if (await GetChangeAsync<IGroupement, WebService.Object.RemoteGroupement>(groupements
                                                                                    , BusinessResources.ErreurSynchronisationGroupement
                                                                                    , BusinessServices.GroupementService
                                                                                    , new WebService.Converter.RemoteGroupementConverter()
                                                                                    , lstGroupement
                                                                                    , lstGroupementSuppr))
            {
                var taskSaveGroupement = ((ITableService<Demat.Business.BusinessObject.Interface.IGroupement>)BusinessServices.GroupementService).SaveAsync(lstGroupement);

                var idGroupements = lstGroupementSuppr.Select(a => a.ID).ToList();
                // Sent bons are not in this list, so they keep their link to the removed
                // groupement.
                var etats = new List<EtatBonEnlevement>() { EtatBonEnlevement.EnCreation, EtatBonEnlevement.EnAttenteEnvoi, EtatBonEnlevement.EnAttenteSuppression };
                var bonEnlevements = await BusinessServices.BonEnlevementService.FindByListeIdGroupementAndEtatAsync(idGroupements, etats).ConfigureAwait(false);
                if (bonEnlevements.Count > 0)
                {
                    foreach (var b in bonEnlevements)
                    {
                        b.IDGroupement = null;
                        // EnAttenteSuppression bons keep their state; the others go back to
                        // EnCreation only for the Eleveur profile.
                        if (b.Etat != EtatBonEnlevement.EnAttenteSuppression && BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                            b.Etat = EtatBonEnlevement.EnCreation;
                    }

                    await ((ITableService<IBonEnlevement>)BusinessServices.BonEnlevementService).SaveAsync(bonEnlevements).ConfigureAwait(false);

                    // For the Eleveur profile the warning appears whenever at least one bon was
                    // detached.
                    if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                        AjouterMessageAvertissement(BusinessResources.GroupementSupprime);
                }

                await BusinessServices.GroupementService.DeleteAsync(lstGroupementSuppr).ConfigureAwait(false);

                await taskSaveGroupement.ConfigureAwait(false);

                return true;
            }

            return false;
        }        

        /// <summary>
        /// Simpler groupement refresh: it pairs remote and local groupements, deletes the leftovers
        /// and then saves the rest, without touching any bon. Returns false when the remote list is
        /// null.
        /// </summary>
        public async Task<bool> UpdateGroupementAsync(string utilisateur, string password)
        {
            Description = BusinessResources.MajGroupement;

            // Récupération de la liste des groupements.
            IList<RemoteGroupement> remoteList = await WebServices.GroupementWebService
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
                new RemoteGroupementConverter(), added, deleted);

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

        #region DemarcheQualite

        /// <summary>
        /// Synchronise les sites démarches de qualité depuis le serveur
        /// </summary>
        /// <param name="utilisateur"></param>
        /// <param name="password"></param>
        /// <param name="site"></param>
        private async Task<bool> UpdateSiteDemarcheQualite(ISiteChargement site, string utilisateur = null, string password = null)
        {
            //Appel WebService GET liste Demarche qualité
            //si utilisateur ou password null alors récupération sur le site
            utilisateur = utilisateur ?? site.IDM.ToUpper();
            // Without explicit credentials, the site's upper-cased IDM and its decrypted password
            // are used, as in SynchronizeSiteAsync.
            password = password ?? CryptographyUtils.Decrypt(site.Password);
            
            IList<RemoteDemarcheQualite> remoteDemarchesQualite = await WebServices.SiteWebService.GetDemarcheQualiteBySiteAsync(utilisateur, password, site)
                .ConfigureAwait(false);
            
            // A null reply is a failure that changes nothing.
            if (remoteDemarchesQualite == null) return false;
            
            IList<ISiteDemarcheQualite> sitesDemarcheQualite = await BusinessServices.SiteDemarcheQualiteService.FindBySiteAsync(site.ID).ConfigureAwait(false);
            // A separate copy, so the Remove calls below shrink only the leftovers while lookups
            // still search every local row.
            IList<ISiteDemarcheQualite> localDemarchesQualite = sitesDemarcheQualite.ToList();
            List<ISiteDemarcheQualite> objectsToSave = new List<ISiteDemarcheQualite>();
            //Mise à jour des démarches qualité en base avec les données récupérées du WebService
            foreach (var remoteDemarcheQualite in remoteDemarchesQualite)
            {
                //Recopie des description et informations sur les démarches de qualité
                //Création en local des sites démarches qualites
                if (remoteDemarcheQualite.Descripteurs.Count > 0)
                {
                    // A remote approach with descriptors gives one local row per descriptor, keyed
                    // by approach code, a slash and the descriptor code. Example: approach X with
                    // descriptors A and B matches local codes X/A and X/B; without descriptors it
                    // matches code X.
                    foreach (RemoteDemarcheQualiteDescripteur remoteDescripteur in remoteDemarcheQualite.Descripteurs)
                    {
                        ISiteDemarcheQualite localDemarcheQualite = sitesDemarcheQualite.Where(
                            o => o.Code == remoteDemarcheQualite.Code + "/" + remoteDescripteur.Code).FirstOrDefault();
                        if (localDemarcheQualite == null)
                        {
                            localDemarcheQualite = BusinessServices.SiteDemarcheQualiteService.CreateObject();
                            localDemarcheQualite.IDSiteChargement = site.ID;
                        }
                        else
                            localDemarchesQualite.Remove(localDemarcheQualite);
                        // Each matched row leaves the leftovers list, and matched and new rows
                        // alike are queued for the converter and the save.
                        objectsToSave.Add(localDemarcheQualite);
                    }
                }
                else
                {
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
            // objectsToSave can hold more rows than there are remote approaches, one per
            // descriptor.
            convertor.UpdateLocalObjects(objectsToSave, remoteDemarchesQualite);

            // The save ends before the stale rows are deleted through the same service, which
            // would reset its change lists under it.
            await BusinessServices.SiteDemarcheQualiteService.SaveAsync(objectsToSave).ConfigureAwait(false);

            // Only for the Eleveur profile, bons in creation or waiting to be sent that use a row
            // about to be deleted are set to EnCreation, and a warning is added when any were
            // found.
            if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
            {
                IList<int> listeIdsSiteDemarcheQualiteToDelete = localDemarchesQualite.Select(o => o.ID).ToList();
                IList<Demat.Business.BusinessObject.Interface.EtatBonEnlevement> listeEtatsANettoyer = new List<Demat.Business.BusinessObject.Interface.EtatBonEnlevement>() 
                { 
                    BusinessObject.Interface.EtatBonEnlevement.EnCreation, 
                    BusinessObject.Interface.EtatBonEnlevement.EnAttenteEnvoi 
                };
                IList<IBonEnlevement> bonEnlevementsFound = await BusinessServices.BonEnlevementService.FindByListeIdSiteDemarcheQualiteAndEtatAsync(listeIdsSiteDemarcheQualiteToDelete, listeEtatsANettoyer).ConfigureAwait(false);
                if (bonEnlevementsFound.Count > 0)
                {
                    foreach (IBonEnlevement bon in bonEnlevementsFound)
                    {
                        bon.Etat = BusinessObject.Interface.EtatBonEnlevement.EnCreation;
                    }
                    await BusinessServices.BonEnlevementService.SaveAsync(bonEnlevementsFound).ConfigureAwait(false);
                    AjouterMessageAvertissement(Properties.BusinessResources.BonEnlevementDemarcheQualiteSupprime);
                }

            }
            // Leftover rows are deleted for every profile, after their bons have been handled.
            await BusinessServices.SiteDemarcheQualiteService.DeleteAsync(localDemarchesQualite).ConfigureAwait(false);

            return true;
        }

        #endregion

        #region BonsEnlevement

        private async Task<bool> UpdateBonsEnlevement(ISiteChargement site, string utilisateur = null, string password = null)
        {
            // The site's bons in the three listed states are refreshed from three remote searches.
            // Local bons that match nothing remote are deleted, and matched or new ones are filled
            // from the remote details. Returns false, and writes nothing, when any search or
            // detail fetch failed.
            Description = string.Format(BusinessResources.MajBonsEnlevement, site.IDM);

            if (utilisateur == null)
            {
                utilisateur = site.IDM.ToUpper();
            }

            if (password == null)
            {
                password = CryptographyUtils.Decrypt(site.Password);
            }

            // The three remote searches are started together, and their results are awaited one at
            // a time below.
            var getRemoteBonsSaisisEleveurTask = WebServices.BonEnlevementWebService
                .FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, site.IDM,
                    null, RemoteEtatBonEnlevement.SaisieEleveur, null);
            var getRemoteBonsAnnonceTask = WebServices.BonEnlevementWebService
                .FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, site.IDM,
                    null, RemoteEtatBonEnlevement.Annonce, null);
            var getRemoteBonsCompleterICATask = WebServices.BonEnlevementWebService
                .FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, site.IDM,
                    null, RemoteEtatBonEnlevement.CompleterICA, null);

            // Local bons in these three states are the candidates for matching; bons in other
            // states are never touched or deleted here.
            var localEtats = new List<EtatBonEnlevement> { EtatBonEnlevement.SaisiEleveur, EtatBonEnlevement.Annonce, EtatBonEnlevement.ICAACompleter };
            var getLocalBonsSaisisEleveurTask = BusinessServices.BonEnlevementService.FindBySiteAndEtatsAsync(site.ID, localEtats).ConfigureAwait(false);
            var localBonsByEtat = await getLocalBonsSaisisEleveurTask;

            var bonsTraites = new List<IBonEnlevement>();
            // Every candidate starts in bonsNonTraites; each GetChangeBonsEnlevementAsync call
            // moves the bons it matches into bonsTraites.
            var bonsNonTraites = localBonsByEtat.ToList();

            var modifiedRemoteBons=new List<RemoteBonEnlevement>();
            var remoteBonsSaisisEleveur = await getRemoteBonsSaisisEleveurTask.ConfigureAwait(false);
            var success = await GetChangeBonsEnlevementAsync(site.ID, utilisateur, password, remoteBonsSaisisEleveur, modifiedRemoteBons, bonsTraites, bonsNonTraites);

            var remoteBonsAnnonce = await getRemoteBonsAnnonceTask.ConfigureAwait(false);
            // The call comes before "&& success", so all three batches are processed even after an
            // earlier failure, and success ends true only if all three succeeded.
            success= await GetChangeBonsEnlevementAsync(site.ID, utilisateur, password, remoteBonsAnnonce, modifiedRemoteBons, bonsTraites, bonsNonTraites) && success;

            var remoteBonsCompleterICA = await getRemoteBonsCompleterICATask.ConfigureAwait(false);
            success = await GetChangeBonsEnlevementAsync(site.ID, utilisateur, password, remoteBonsCompleterICA, modifiedRemoteBons, bonsTraites, bonsNonTraites) && success;

            // On failure nothing is written, even though remote details were fetched and some
            // local bons were already paired.
            if (success)
            {
                //Recuperation des bons modifiés
                var webServiceConverter = new RemoteBonEnlevementConverter();
                // Empty lists that the converter fills with the child rows that no longer exist
                // remotely, deleted right after.
                var childrenToDelete = new BonsEnlevementDonneesEnfantsToDelete
                {
                    LotsToDelete = new List<ILot>(),
                    DemarchesQualiteToDelete = new List<IBonEnlevementDemarcheQualite>(),
                    ReponseQuestionICAToDelete = new List<IReponseQuestionICA>(),
                    ContremarquesToDelete = new List<IContremarque>(),
                    NombresToDelete = new List<INombre>(),
                    NombresEtapeToDelete = new List<INombre>()
                };
                await webServiceConverter.UpdateLocalObjectsAsync(bonsTraites, modifiedRemoteBons,childrenToDelete);

                // Unmatched local bons and the collected children are deleted before the matched
                // bons are saved with their child data.
                await BusinessServices.BonEnlevementService.DeleteAsync(bonsNonTraites).ConfigureAwait(false);
                await BusinessServices.LotService.DeleteAsync(childrenToDelete.LotsToDelete).ConfigureAwait(false);
                await BusinessServices.NombreService.DeleteAsync(childrenToDelete.NombresToDelete).ConfigureAwait(false);
                await BusinessServices.NombreService.DeleteAsync(childrenToDelete.NombresEtapeToDelete).ConfigureAwait(false);
                await BusinessServices.ReponseQuestionICAService.DeleteAsync(childrenToDelete.ReponseQuestionICAToDelete).ConfigureAwait(false);
                await BusinessServices.BonEnlevementDemarcheQualiteService.DeleteAsync(childrenToDelete.DemarchesQualiteToDelete).ConfigureAwait(false);
                await BusinessServices.ContremarqueService.DeleteAsync(childrenToDelete.ContremarquesToDelete).ConfigureAwait(false);

                // The save comes after the deletions, not alongside them: both go through the same
                // services, whose change lists a concurrent call would reset under it.
                await BusinessServices.BonEnlevementService.SaveWithChildDataAsync(bonsTraites).ConfigureAwait(false);
            }

            return success;
        }

        /// <summary>
        ///     Retrieves the remote pick-up vouchers and matches them with the local ones
        /// </summary>
        private async Task<bool> GetChangeBonsEnlevementAsync(int idSite, string utilisateur, string password, IList<RemoteBonEnlevementSearched> remoteBonsEnlevementSearched, List<RemoteBonEnlevement> allRemoteBonsEnlevement, IList<IBonEnlevement> bonsEnlevementToUpdate, IList<IBonEnlevement> bonsEnlevementToDelete)
        {
            // Fetches the details of each searched bon and pairs them with local bons of the site
            // by DateCreation alone. The first missing detail stops the fetch and returns false
            // without pairing anything; the details fetched before it are still appended to the
            // shared remote list, but the caller's failure path then skips the converter.
            if (remoteBonsEnlevementSearched == null)
            {
                return false;
            }

            IList<RemoteBonEnlevement> remoteBonsEnlevement = new List<RemoteBonEnlevement>();
            bool hasNewData = true;

            // récupère les détails des bons d'enlèvement
            foreach (RemoteBonEnlevementSearched bonEnlevementSearched in remoteBonsEnlevementSearched)
            {
                RemoteBonEnlevement remoteBonEnlevement = await WebServices.BonEnlevementWebService.GetBonEnlevement(
                    utilisateur, password, bonEnlevementSearched.IDMSite, bonEnlevementSearched.DateCreation).ConfigureAwait(false);

                if (remoteBonEnlevement != null)
                {
                    remoteBonsEnlevement.Add(remoteBonEnlevement);
                }
                else
                {
                    hasNewData = false;
                    break;
                }
            }

            // The shared remote list grows over all three calls of a site in the same order as
            // bonsEnlevementToUpdate, as long as every call succeeds.
            allRemoteBonsEnlevement.AddRange(remoteBonsEnlevement);

            //crée les bons d'enlèvement s'il n'existe pas
            if (hasNewData)
            {
                foreach (RemoteBonEnlevement remoteBonEnlevement in remoteBonsEnlevement)
                {
                    //récupère les infos du bon d'enlèvement
                    var bonEnlevement = bonsEnlevementToDelete.Where(b => b.DateCreation == remoteBonEnlevement.DateCreation).FirstOrDefault();
                    if (bonEnlevement == null)
                    {
                        bonEnlevement = BusinessServices.BonEnlevementService.CreateObject();
                        bonEnlevement.IDSiteChargement = idSite;
                    }
                    else
                    {
                        bonsEnlevementToDelete.Remove(bonEnlevement);
                    }

                    bonsEnlevementToUpdate.Add(bonEnlevement);
                }
            }

            return hasNewData;
        }

        #endregion

        #region Avertissements

        /// <summary>
        /// Appends one warning line prefixed with "- ", separated by Environment.NewLine from the
        /// previous one. Example: two calls give "- A", a newline, then "- B". Messages sent before
        /// any run has created the builder are dropped.
        /// </summary>
        void AjouterMessageAvertissement(string message)
        {
            if (_messageAvertissement != null)
            {
                if (_messageAvertissement.Length > 0)
                {
                    _messageAvertissement.Append(Environment.NewLine);
                }
                _messageAvertissement.Append("- ").Append(message);
            }
        }

        #endregion

        #region Camions
        /// <summary>
        /// Refreshes the driver's trucks. Remote trucks are matched to local ones by formatted
        /// plate, case-insensitively. Non-manual local trucks that were not matched are deleted,
        /// and manual ones are always kept. Throws a BusinessException when a truck to delete still
        /// has an unfinished realised tournée. Returns false when the remote reply is null.
        /// </summary>
        public async Task<bool> UpdateCamionsAsync(string idChauffeur, string password)
        {
            Description = BusinessResources.MajCamions;

            // Récupération de la liste des camions.
            RemoteCamions remoteCamions = await ((CamionWebService)WebServices.CamionWebService).GetCamionsByChauffeurAsync(idChauffeur, password)
                                                                .ConfigureAwait(false);

            if (remoteCamions == null)
            {
                return false;
            }

            // Récupération du camion par défaut.
            var camionsDefault = await BusinessServices.CamionService.FindByChauffeurAsync(idChauffeur)
                                                       .ConfigureAwait(false);

            // Formatted plates kept in the same order as camionsDefault, so an index into this
            // list is also an index into the trucks.
            IList<string> immats = camionsDefault.Select(l => { return BusinessServices.CamionService.FormaterImmatriculation(l.Immatriculation); }).ToList();

            // Only trucks not added by hand start as deletion candidates.
            IList<ICamion> camionsDel = camionsDefault.Where(c => c.EstAjouteManuellement == false).ToList();

            IList<ICamion> camionsSaved = new List<ICamion>();

            // Supression des doublons éventuels du service (un camion peut être associé à un chauffeur et
            // à l'agrément correspondant de l'un de ses groupements).
            remoteCamions.Camions = remoteCamions.Camions.Distinct(new RemoteCamionEqualityComparer()).ToList();

            foreach (RemoteCamion remoteCamion in remoteCamions.Camions)
            {
                string remoteImmatriculationFormatee =
                    BusinessServices.CamionService.FormaterImmatriculation(remoteCamion.Immatriculation);

                // Example: local plate "ab-123-cd" and remote "AB-123-CD" format the same way
                // apart from case, so CurrentCultureIgnoreCase matches them. IndexOf then finds
                // the first equal entry, which is the matched element itself or an identical
                // earlier one.
                string value = immats.Where(immat => immat.Equals(remoteImmatriculationFormatee, StringComparison.CurrentCultureIgnoreCase))
                                     .FirstOrDefault();

                ICamion lobj = null;
                if (value != null)
                {
                    int index = immats.IndexOf(value);
                    lobj = camionsDefault[index];
                }

                // A matched manual truck is still updated and saved with the remote data; it
                // simply was never in the deletion list.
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
                        camionsDel.Remove(lobj);
                    }
                }

                camionsSaved.Add(lobj);
            }

            RemoteCamionConverter converter = new RemoteCamionConverter();
            converter.UpdateLocalObjects(camionsSaved, remoteCamions.Camions);

            // Enregistrement des informations communes à tous les camions.
            BusinessServices.SettingsService.NumeroAgrement = remoteCamions.NumeroAgrement;
            BusinessServices.SettingsService.Transporteur = remoteCamions.Transporteur;

            var lIDsCamions = camionsDel.Select(c => c.ID).ToList();

            // Recherche des tournées non terminées associées aux camions à supprimer.
            var tourneesAssociees = await BusinessServices.TourneeService.FindByCamionsTypeAndEtatsAsync(lIDsCamions,
                                    TypeTournee.Realisee, new List<EtatTournee>
                {
                    EtatTournee.EnCours,
                    EtatTournee.EnAttenteValidation,
                    EtatTournee.EnAttenteEnvoi
                });

            if (tourneesAssociees.Count > 0)
            {
                // The message names the first truck in the deletion list, which is not necessarily
                // the one that has a tournée. Nothing has been saved to the truck table at this
                // point.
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
        #endregion

        #region Centres Rassemblement
        /// <summary>
        /// Same pairing as the groupement refresh, for collection centres: leftovers are deleted,
        /// then matched and new centres are saved. Returns false when the remote list is null.
        /// </summary>
        public async Task<bool> UpdateCentresRassemblementAsync(string utilisateur, string password)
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
        #endregion

        #region TourneesPrevisionnelles 
        /// <summary>
        /// The remote fetch is started before the local planned tournées are loaded, so the two
        /// overlap. Every local planned tournée starts as a deletion candidate. The method always
        /// returns true, also when the remote reply is null, in which case nothing changes.
        /// </summary>
        public async Task<bool> UpdateTourneesPrevisionnellesAsync(string idChauffeur, string password)
        {
            Description = BusinessResources.MajTourneePrevisionnelle;

            // get all issued tournées from web
            // -> params : chauffeur id, password
            var remoteTourneesTask = WebServices.TourneeWebService.GetTourneesAsync(idChauffeur, password);

            // get all existing local previsional tournées
            var existingTournees = await BusinessServices.TourneeService.FindByChauffeurAndTypeAsync(idChauffeur,TypeTournee.Previsionnelle).ConfigureAwait(false);

            var changedTournees = new List<ITournee>();
            var removedTournees = existingTournees.ToList();

            var remoteTournees = await remoteTourneesTask.ConfigureAwait(false);

            // set dataSynchro flags
            if (remoteTournees != null)
            {
                // Pairs remote and local tournées by CreeLe; unmatched locals stay in
                // removedTournees.
                GetChangeTournees(idChauffeur, password, remoteTournees, changedTournees, removedTournees);

                // update local objects from web data
                var converter = new RemoteTourneeConverter();
                var removedEtapes = new List<IEtape>();
                // The converter fills the paired tournées and collects the steps that no longer
                // exist into removedEtapes.
                await converter.UpdateLocalObjectsAsync(changedTournees, remoteTournees, removedEtapes);
                // The save ends before the deletions: both go through the same services, whose
                // change lists a concurrent call would reset under it.
                await BusinessServices.TourneeService.SaveWithChildDataAsync(changedTournees).ConfigureAwait(false);
                await BusinessServices.TourneeService.DeleteAsync(removedTournees).ConfigureAwait(false);
                await BusinessServices.EtapeService.DeleteAsync(removedEtapes).ConfigureAwait(false);

                await Task.FromResult(true);

                var positions = new List<IBonEnlevement>();
                // For every step of every refreshed tournée, the bon for that step's site and
                // planned date is fetched or kept; each non-null result is linked to the step's ID
                // and saved with its child data.
                foreach (var tournee in changedTournees)
                {
                    // update remote tournées
                    foreach (var etape in tournee.Etapes)
                    {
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
            return true;
        }

        /// <summary>
        /// Matches each remote tournée to a local candidate with the same CreeLe (null matches
        /// null), removing it from the deletion list, or creates a new tournée carrying that
        /// CreeLe. Both output lists are the caller's and are appended to.
        /// </summary>
        void GetChangeTournees(String idChauffeur, String password, IList<RemoteTournee> remoteTournees, IList<ITournee> tourneesToUpdate, IList<ITournee> tourneesToDelete)
        {
            if (remoteTournees != null)
            {
                foreach (RemoteTournee remoteTournee in remoteTournees)
                {
                    DateTime? creeLe = remoteTournee.CreeLe;
                    ITournee localTournee = tourneesToDelete.Where(t => t.CreeLe == creeLe).FirstOrDefault();

                    if (localTournee == null)
                    {
                        localTournee = BusinessServices.TourneeService.CreateObject();
                        localTournee.CreeLe = creeLe;
                    }
                    else
                    {
                        tourneesToDelete.Remove(localTournee);
                    }
                    tourneesToUpdate.Add(localTournee);
                }
            }
        }

        #endregion

        #region Questionnaire Audit 

        /// <summary>
        /// Récupère et synchronise le bon d'enlèvement ayant l'id passé en paramètre
        /// </summary>
        /// <param name="utilisateur">Utilisateur</param>
        /// <param name="password">Mot de passe de l'utilisateur</param>
        /// <param name="etape">Etape</param>
        /// <param name="asyncTaskCaller">Asynctask caller</param>
        /// <returns>Le bon d'enlèvement ou null s'il n'a pas pu être récupéré</returns>
        public async Task<IBonEnlevement> UpdateBonEnlevement(string utilisateur, string password, IEtape etape, IAsyncTaskCaller asyncTaskCaller = null)
        {
            // The step's site and planned date are used as the bon's site and creation date for
            // both the local and the remote lookup.
            var idSite = etape.IDBdPorcSite;
            var dateJour = etape.DateHeurePrevu;

            Description = string.Format(BusinessResources.MajBonsEnlevement, idSite);

            WebServices.BonEnlevementWebService.GetBySiteAndDateCreationAsync(utilisateur, password, idSite, dateJour);
            IBonEnlevement ret;

            var bonApresMaj = await BusinessServices.BonEnlevementService.FindBySiteAndDateCreationAsync(idSite, dateJour).ConfigureAwait(false);

            // The local bon is replaced when it does not exist, is not attached to a step, or is
            // still Annonce. Otherwise the local bon is returned unchanged and the remote one is
            // not fetched.
            if (bonApresMaj == null || !bonApresMaj.IDEtapeChargement.HasValue || bonApresMaj.Etat == EtatBonEnlevement.Annonce)
            {
                // On peut écraser le bon
                ret = await WebServices.BonEnlevementWebService.GetBySiteAndDateCreationAsync(utilisateur, password, idSite, dateJour);

                // The stale local bon is removed by ID; the caller then links the returned bon to
                // the step and saves it.
                if (bonApresMaj != null)
                    await BusinessServices.BonEnlevementService.DeleteByIDAsync(bonApresMaj.ID);
            }
            else
                ret = bonApresMaj;

            // Can be null when there was no local bon to keep and the remote lookup found nothing.
            return ret;
        }

        #endregion
    }
}
