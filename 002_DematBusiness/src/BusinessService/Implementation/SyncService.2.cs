using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.Business.WebService.Object;
using GalaSoft.MvvmLight;
using Valderel.Core.Async;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService, IAsyncTask
    {
        /// <summary>
        ///     Synchronize all on startup
        /// </summary>
        public async Task<string> SynchronizeAllAsync(IAsyncTaskCaller asyncTaskCaller, bool syncForcee, string utilisateur, string password)
        {
            // Returned unchanged when the sync is skipped, when connectivity is missing or when
            // the server reply carries no "message" field.
            string message = string.Empty;

            // Re-entrancy guard shared with the background overload: a second call while either
            // sync runs returns an empty string at once. The flag is a plain field with no lock,
            // so two threads can both pass this check.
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

                // Defaults to today, so with no stored date, or one that does not parse, the
                // server is only contacted when syncForcee is true.
                DateTime dateHeureDerniereSynchroLocale = DateTime.Today;

                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                DateTime dateHeureDerniereSynchro;
                // Blocks on .Result and calls the service twice; a fault surfaces as
                // AggregateException, which the catch below turns into an empty string.
                if (BusinessServices.ParametrageAppliService.GetDateHeureDerniereSynchroAsync().Result != null && DateTime.TryParse(BusinessServices.ParametrageAppliService.GetDateHeureDerniereSynchroAsync().Result.Valeur,out dateHeureDerniereSynchro))
                {
                    dateHeureDerniereSynchroLocale = dateHeureDerniereSynchro;
                }

                // At most one authentication per calendar day unless forced: a stored date other
                // than today triggers it, a date in the past or future alike.
                if (syncForcee || dateHeureDerniereSynchroLocale != DateTime.Today)
                {
                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                    {
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    if (CrossConnectivity.Current.IsConnected)
                    {
                        bool annulerSynchro = false;

                        // Blocking .Result, so a failed request raises AggregateException and
                        // skips the credential clearing below.
                        string resultAuthJson = WebServices.UtilisateurWebService.AuthentifierAsync(utilisateur, password, false, asyncTaskCaller).Result;
                        if (!string.IsNullOrEmpty(resultAuthJson))
                        {
                            // Every stored parameter, including the sync date and the modules, is
                            // wiped before the reply is checked, so a refused login also leaves no
                            // stored date and the next startup authenticates again.
                            await BusinessServices.ParametrageAppliService.DeleteAll().ConfigureAwait(false);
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
                                    // an empty RIGHTS array throws here. Later entries missing the
                                    // field store a MODULE row with a null value.
                                    if (json["RIGHTS"][0]["PERIMETRE_FONCTIONNEL"] != null)
                                    {
                                        List<ParametrageAppli> localData = new List<ParametrageAppli>();
                                        // Stored first, so a successful login is not repeated the
                                        // same day.
                                        localData.Add(new ParametrageAppli() { Cle = "DATEHEURESYNCHRO", Valeur =  DateTime.Today.ToString() });

                                        // One MODULE row per granted right; duplicates are kept as
                                        // they come.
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

                        // Any refused or malformed reply forgets the saved identity, so the user
                        // must log in again.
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
                // Busy state is reset only when a caller was given; with a null caller IsBusy
                // stays true.
                if (asyncTaskCaller != null)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);

                    Description = string.Empty;
                    IsBusy = false;
                }
                this._inSynchronize = false;
            }
        }

        /// <summary>
        ///     Synchronize all on background
        /// </summary>
        public async Task<string> SynchronizeAllAsync(IAsyncTaskCaller asyncTaskCaller, bool syncForcee, bool alertEnvoi)
        {
            // Returns null here rather than an empty string, so callers must handle both.
            if (_inSynchronize)
            {
                return null;
            }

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

                // The stored date is assumed to be convertible to local time; if it was never set,
                // the elapsed span is large and the sync runs.
                DateTime dateHeureDerniereSynchro = derniereSynchro.ToLocalTime();
                TimeSpan? laDerniereSynchroDeLApp = DateTime.Now - dateHeureDerniereSynchro;

                // Forced, or more than one hour since the last successful sync. Deletions are sent
                // before pending audits.
                if (syncForcee || laDerniereSynchroDeLApp.Value.TotalHours > 1)
                {
                    // Audits are sent even without connectivity; the check below gates only the
                    // questionnaire update.
                    await BusinessServices.BackgroundService.EnvoyerTousLesAuditsASupprimerAsync();

                    IResultatEnvoi resultatEnvoi = await BusinessServices.BackgroundService.EnvoyerTousLesAuditsAEnvoyerAsync();

                    if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                    {
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    bool questionnairesUpdated = false;

                    if (CrossConnectivity.Current.IsConnected)
                    {
                        questionnairesUpdated = await UpdateQuestionnaireAsync(identifiant, password).ConfigureAwait(false);
                    }

                    // Success depends only on the questionnaire update, so audit sending alone
                    // never moves the sync date forward and the next call retries within the hour.
                    synchronisationReussie = questionnairesUpdated;

                    if (alertEnvoi)
                    {
                        if (resultatEnvoi != null)
                        {                            
                            // Plural message for two or more, singular for exactly one, nothing
                            // for zero.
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
                    // Saved as local time here; it is converted again with ToLocalTime above on
                    // the next call.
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

                    Description = string.Empty;
                    IsBusy = false;
                }
                _inSynchronize = false;
            }

            return _messageAvertissement.ToString();
        }

        /// <summary>
        ///     Retrieves the remote pick-up vouchers and matches them with the local ones
        /// </summary>
        private async Task<bool> RefreshRemoteBonsEnlevementAsync(string utilisateur, string password, IList<RemoteBonEnlevementSearched> remoteBonsEnlevementSearched, List<RemoteBonEnlevement> allRemoteBonsEnlevement, IList<IBonEnlevement> bonsEnlevementToDelete, IList<IBonEnlevement> bonsEnlevementToUpdate, int idSite)
        {
            // A null search list means nothing was found; it counts as no new data.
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
                    // One missing detail aborts the rest: details fetched so far are still
                    // appended to allRemoteBonsEnlevement, but no local voucher is created or
                    // matched.
                    hasNewData = false;
                    break;
                }
            }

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
                        // A new local voucher takes the loading site passed in, not the remote
                        // voucher's site.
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
    }
}
