// Hors compilation (voir README) : membres de SyncService.cs venus d'une autre application (ModelBusiness, *Proxy,
// MobileLogAccessor...) et SyncService.3.ForceSynchronizeAsync (UpdateSites et la surcharge qu'il appelle n'existent pas).
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Valderel.Core;
using Valderel.Core.Async;
using Valderel.Core.BusinessObject;
using Valderel.Core.Exceptions;
using Valderel.Core.Utils;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Interface.PortcTelematique;
using Demat.Business.Dao;
using Demat.Business.Dao.Object;
using Demat.Business.ModelAccessor.Interface;
using Demat.Business.Properties;
using Demat.Business.TechnicalService;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Object.Audit;
using Demat.Business.WebService.Proxy;

#endregion

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService, IAsyncTask
    {
        #region ISyncService

        #region Synchronisation Initiale et totale

        /// <summary>
        /// Runs the initial or forced synchronisation with the given credentials and returns one
        /// text: an exception message, or else the collected warnings, or an empty string. A run
        /// happens when syncForcee is true or when the Initialisation flag is not up to date;
        /// otherwise nothing is fetched. The steps are the database check, the configuration, the
        /// common sync and then the ICA update. The finally block stores the ICA flag and date
        /// whatever the outcome.
        /// </summary>
        public async Task<string> SynchronizeAsync(bool syncForcee, string utilisateur = null,
            string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            // Only exception messages are written into error. Warnings replace it at the end, and
            // only if it is still empty.
            String error = String.Empty;

            // Starts from the stored ICA flag. The finally block writes false only while this
            // stays false, so a failed run leaves a flag that is already true untouched. For
            // example, a web service error on a device with the flag set keeps it set.
            Boolean ICAMiseAJour = BusinessServices.ParametrageService.DataIsUpToDate(BoolTypeDonnee.ReferentielICA);
            // Stays null unless the common sync and the ICA update both return, so the finally
            // block writes a date only after a complete run.
            DateTime? ICAMiseAJourLe = null;

            try
            {
                // While this flag is set, CheckDatabaseAsync leaves the description and the task
                // registration to the calling sync.
                _inSynchronize = true;

                Boolean synchronize = false;

                // The warning buffer is recreated only for a non-forced run. A forced run appends
                // to the existing buffer and skips this when it is null.
                if (!syncForcee)
                {
                    // A non-forced run synchronises only while the Initialisation flag is not up
                    // to date. On an initialised device nothing runs, and the buffer has just been
                    // recreated empty, so the method returns an empty string.
                    synchronize = !BusinessServices.ParametrageService.DataIsUpToDate(BoolTypeDonnee.Initialisation);
                    _messageAvertissement = new StringBuilder();
                }
                else
                {
                    synchronize = true;
                }

                if (BusinessServices.BusinessInitialisation.Current != null)
                {
                    // The initialisation object is notified before the synchronize test, so it is
                    // told a sync was launched even when the run is then skipped.
                    BusinessServices.BusinessInitialisation.Current.SynchronizationLaunched();
                }

                if (synchronize)
                {
                    Description = LocalResources.SynchroniserEnCours;
                    // The start metric is logged only for runs that actually synchronise.
                    MobileLogAccessor.LogMetric("Synchronisation.Initiale.Demarree", 0);
                    if ((syncForcee) && (null != _messageAvertissement))
                    {
                        _messageAvertissement.Append(LocalResources.SyncForcee);
                        MobileLogAccessor.LogMetric("Synchronisation.Initiale.Forcee", 0);
                    }

                    // The database check runs before any configuration or remote call. An
                    // exception from it is outside the inner try and reaches the outer catch, so
                    // it is reported as a configuration error rather than a runtime or server
                    // error.
                    await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                    // Configuration is applied once right after the database check and once more
                    // after the description is set below.
                    BusinessServices.ConnectionService.SetConfiguration();

                    try
                    {
                        // With a debugger attached, the description is set directly. Otherwise it
                        // is set inside a keep-screen-awake hold. The hold lasts only for the
                        // using block, which contains just the description assignment, so it is
                        // released before the common sync starts.
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            Description = LocalResources.SynchroniserEnCours;
                        } else
                        {
                            using ( Valderel.Core.TechnicalService.Injection.PowerManagement.HoldingPowerConfig(PowerState.KeepScreenAwake) ) {
                                Description = LocalResources.SynchroniserEnCours;
                            }
                        }

                        BusinessServices.ConnectionService.SetConfiguration();

                        // The common sync result is added to Errors with a trailing newline, even
                        // when it is empty.
                        Errors.Add(String.Concat(await SynchronizeCommonAsync(asyncTaskCaller, utilisateur, password).ConfigureAwait(false), "\n"));
                        // Reached only when the common sync returned without throwing. The ICA
                        // reference data is then marked updated, and the local flag and timestamp
                        // are set so that the finally block records the date and skips the false
                        // write.
                        await BusinessServices.ParametrageService.DataIsReferentialICAUpdated().ConfigureAwait(false);
                        ICAMiseAJour = true;
                        ICAMiseAJourLe = DateTimeHelper.Now;
                        // IsBusy is cleared and the description emptied only on this success path.
                        // The catch blocks leave both as they are.
                        IsBusy = false;
                        MobileLogAccessor.LogMetric("Synchronisation.Initiale.Terminee", 0);
                        Description = String.Empty;
                    }
                    catch (WebServiceException we)
                    {
                        MobileLogAccessor.LogMetric("Synchronisation.Initiale.WebServeurException", 0);
                        // The web service message becomes the return value. ICAMiseAJourLe stays
                        // null, so no ICA date is saved for this run.
                        error = we.Message;
                        MobileLogAccessor.LogMessage(LocalResources.SynchroServeurKO);
                    }
                    catch (Exception e)
                    {
                        MobileLogAccessor.LogMetric("Synchronisation.Initiale.NoWebServiceException", 0);
                        // Any other exception inside the sync is reported the same way, but it is
                        // logged under the runtime error metric.
                        error = e.Message;
                        MobileLogAccessor.LogMessage(LocalResources.SynchroRuntimeError);
                    }
                }

            }
            catch (Exception e)
            {
                // Catches failures outside the inner try, such as reading the Initialisation flag,
                // the database check or the first SetConfiguration call.
                MobileLogAccessor.LogMetric("Synchronisation.Initiale.ConfigurationException", 0);
                error = e.Message;
                MobileLogAccessor.LogMessage(LocalResources.SynchroConfigurationErreur);
            }
            finally
            {
                // The ICA reference data is flagged as not up to date whenever the sync did not
                // complete. Its date is written only after a full successful sync.
                if (!ICAMiseAJour)
                {
                    // Writes false only when ICAMiseAJour stayed false, that is when the stored
                    // flag was false and the run did not reach the ICA update. A skipped run on
                    // such a device rewrites the same false value.
                    await BusinessServices.ParametrageService.SaveBoolParameter(BoolTypeDonnee.ReferentielICA,
                        false).ConfigureAwait(false);
                }

                if (ICAMiseAJourLe != null)
                {
                    await
                        BusinessServices.ParametrageService.SaveDateTimeParameter(DateTimeTypeDonnee.ReferentielICALe,
                            ICAMiseAJourLe).ConfigureAwait(false);
                }

                // The flag is cleared in finally, so a failed or skipped run does not leave
                // _inSynchronize set for later database checks.
                _inSynchronize = false;
            }

            // Warnings collected during the run are returned only when there is no error, so an
            // error message always takes precedence.
            if (String.IsNullOrEmpty(error) && null != _messageAvertissement && _messageAvertissement.Length > 0)
            {
                // For example, a forced run that ends without error, with a buffer that received
                // the SyncForcee text, returns that text. The caller gets warnings through the
                // same string as errors.
                error = _messageAvertissement.ToString();
            }
            return error;

        }

        /// <summary>
        /// Runs the farmer synchronisation for the given loading sites. It uses the same gate as
        /// SynchronizeAsync: the run is forced, or the Initialisation flag is not up to date.
        /// Unlike SynchronizeAsync, it does not set _inSynchronize, does not touch the ICA flags
        /// and does not return the warning buffer. It passes the sites and the force flags to the
        /// common sync and sets the description to finished before returning.
        /// </summary>
        public async Task<string> SynchronizeEleveurAsync(IList<ISiteChargement> sites, bool syncForcee, bool syncBEForcee, IAsyncTaskCaller asyncTaskCaller = null, bool alertEnvoi = false)
        {
            string error = String.Empty;
            try
            {
                bool synchronize = false;
                if (!syncForcee)
                {
                    synchronize = !BusinessServices.ParametrageService.DataIsUpToDate(BoolTypeDonnee.Initialisation);
                    // The warning buffer is a field shared with SynchronizeAsync, so recreating it
                    // here discards warnings left by an earlier run.
                    _messageAvertissement = new StringBuilder();
                }
                else
                {
                    synchronize = true;
                }

                if (BusinessServices.BusinessInitialisation.Current != null)
                {
                    BusinessServices.BusinessInitialisation.Current.SynchronizationLaunched();
                }

                if (synchronize)
                {
                    MobileLogAccessor.LogMetric("Synchronisation.Eleveur.Demarree", 0);
                    Description = LocalResources.SynchroniserEnCours;
                    // The SyncForcee text is appended to the buffer, but this method never returns
                    // the buffer. The text only surfaces if a later forced SynchronizeAsync, which
                    // keeps the buffer, returns it.
                    if ((syncForcee) && (null != _messageAvertissement))
                    {
                        MobileLogAccessor.LogMetric("Synchronisation.Eleveur.Forcee", 0);
                        _messageAvertissement.Append(LocalResources.SyncForcee);
                    }

                    // This method does not set _inSynchronize, so the database check runs with
                    // whatever value that flag has at this point.
                    await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                    BusinessServices.ConnectionService.SetConfiguration();

                    try
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            Description = LocalResources.SynchroniserEnCours;
                        }
                        else
                        {
                            using ( Valderel.Core.TechnicalService.Injection.PowerManagement.HoldingPowerConfig(PowerState.KeepScreenAwake))
                            {
                                Description = LocalResources.SynchroniserEnCours;
                            }
                        }

                        BusinessServices.ConnectionService.SetConfiguration();

                        // Errors from the common sync are accumulated with a newline, while an
                        // exception replaces the whole text.
                        error += String.Concat(await SynchronizeCommonAsync(asyncTaskCaller, null, null, sites, syncForcee, syncBEForcee, alertEnvoi).ConfigureAwait(false), "\n");

                        // Reached only without an exception. The common result is followed by a
                        // newline, so a fully successful run returns a single newline character
                        // rather than an empty string.
                        IsBusy = false;
                        MobileLogAccessor.LogMetric("Synchronisation.Eleveur.Terminee", 0);
                        Description = String.Empty;
                    }
                    catch (WebServiceException we)
                    {
                        MobileLogAccessor.LogMetric("Synchronisation.Eleveur.WebServeurException", 0);
                        error = we.Message;
                        MobileLogAccessor.LogMessage(LocalResources.SynchroServeurKO);
                    }
                    catch (Exception e)
                    {
                        MobileLogAccessor.LogMetric("Synchronisation.Eleveur.NoWebServiceException", 0);
                        error = e.Message;
                        MobileLogAccessor.LogMessage(LocalResources.SynchroRuntimeError);
                    }
                }

            }
            catch (Exception e)
            {
                MobileLogAccessor.LogMetric("Synchronisation.Eleveur.ConfigurationException", 0);
                // Failures outside the inner try, such as the database check or the first
                // SetConfiguration call, are reported with the configuration metric.
                error = e.Message;
                MobileLogAccessor.LogMessage(LocalResources.SynchroConfigurationErreur);
            }
            // The description is set to "finished" in every outcome, including a failure or a
            // skipped sync.
            Description = LocalResources.SynchroniserTermine;

            return error;
        }

        #endregion

        #region Synchronisation d'un Site

        /// <summary>
        /// Synchronisation des bons d'enlèvement et de la démarche qualité d'un site.
        /// </summary>
        public async Task<bool> SynchronizeSiteAsync(ISiteChargement site, IAsyncTaskCaller asyncTaskCaller = null, string utilisateur = null, string password = null)
        {
            // result becomes true only after both parts return no error text and the end metric is
            // logged. Every failure path leaves it false and records a message in Errors instead
            // of returning it.
            bool result = false;
            try
            {
                // The site is read here, inside the try, so a null site ends in the generic catch
                // and the method returns false.
                MobileLogAccessor.LogMetric("Synchronisation.Site.Demarrage", 0, new Dictionary<string, string> { { @"idSite", site.IDBdPorc.ToString() }, { @"ChangementDate", site.ChangementDate.ToString() ?? "NULL" }, { @"RefreshDate", site.RefreshDate.ToString() ?? "NULL" } });
                // The database check runs before both remote updates, and a failure there is
                // recorded through the generic catch.
                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                string errors = String.Empty;

                StringBuilder errBuilder = new StringBuilder();

                Description = LocalResources.MettreAJourLesBonsEnlevementEnCours;
                // Orders are updated before the quality scheme, and each part reports its error
                // text separately.
                errBuilder.Append(await SynchronizeOperationAsync(() => UpdateBonsEnlevement(site, utilisateur, password)));
                Description = LocalResources.MettreAJourLeSiteDeDemarcheQualiteEnCours;
                // The quality scheme update runs even when the orders update produced error text.
                // Both texts are concatenated, in that order.
                errBuilder.Append(await SynchronizeOperationAsync(() => UpdateSiteDemarcheQualite(site, utilisateur, password)));

                errors = errBuilder.ToString();

                if (!String.IsNullOrEmpty(errors))
                {
                    // Any failed part is turned into one TechnicalException, so the result stays
                    // false and the error is recorded once.
                    throw new TechnicalException(errors);
                }
                MobileLogAccessor.LogMetric("Synchronisation.Site.Terminee", 0, new Dictionary<string, string> { { @"idSite", site.IDBdPorc.ToString() }, { @"ChangementDate", site.ChangementDate.ToString() ?? "NULL" }, { @"RefreshDate", site.RefreshDate.ToString() ?? "NULL" } });
                result = true;
            }
            catch (WebServiceException we)
            {
                MobileLogAccessor.LogMetric("Synchronisation.Site.WebServeurException", 0);
                // A web service exception is recorded with its message only.
                Errors.Add(we.Message);
            }
            catch (Exception e)
            {
                MobileLogAccessor.LogMetric("Synchronisation.Site.NoWebServiceException", 0);
                // Any other exception gets the site error prefix. For example, a message "timeout"
                // becomes SynchroniserSiteErreur followed by a newline and "Erreur : timeout".
                Errors.Add(LocalResources.SynchroniserSiteErreur + String.Concat("\nErreur : ", e.Message));
            }

            return result;
        }

        #endregion

        #region Synchronisation d'un Chauffeur

        /// <summary>
        /// Runs the driver synchronisation with the logged-in driver's credentials. There is no
        /// up-to-date gate: every call checks the database and runs the common sync, and only
        /// changementChauffeur triggers the initialisation notification. The common sync text is
        /// returned as it is, without the trailing newline added by the farmer and initial paths.
        /// Any exception replaces it with its message.
        /// </summary>
        public async Task<string> SynchronizeChauffeurAsync(bool syncForcee, bool changementChauffeur, IAsyncTaskCaller asyncTaskCaller = null, bool alertEnvoi = false)
        {
            string error = String.Empty;

            try
            {
                // Configuration is applied before the start metric and again after the database
                // check.
                BusinessServices.ConnectionService.SetConfiguration();

                MobileLogAccessor.LogMetric("Synchronisation.Chauffeur.Demarree", 0);
                Description = LocalResources.SynchroniserEnCours;

                // Set after the description, inside the try, and cleared in finally, so it covers
                // the database check and the common sync.
                _inSynchronize = true;

                if (changementChauffeur)
                {
                    if (BusinessServices.BusinessInitialisation.Current != null)
                    {
                        BusinessServices.BusinessInitialisation.Current.SynchronizationLaunched();
                    }

                    Description = LocalResources.SynchroniserEnCours;
                }
                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                BusinessServices.ConnectionService.SetConfiguration();

                // The authenticated user is cast to Chauffeur, so this path expects a driver to be
                // logged in.
                Chauffeur chauffeur = (Chauffeur)ModelBusiness.Current.LocalModel.AuthenticatedUser;
                // No site list is passed. The sixth argument, which carries syncBEForcee in the
                // farmer path, is fixed to true here whatever syncForcee says.
                error = await SynchronizeCommonAsync(asyncTaskCaller, chauffeur.Login, chauffeur.PassWord, null, syncForcee, true, alertEnvoi).ConfigureAwait(false);
                MobileLogAccessor.LogMetric("Synchronisation.Chauffeur.Terminee", 0);
            }
            catch (WebServiceException we)
            {
                MobileLogAccessor.LogMetric("Synchronisation.Chauffeur.WebServeurException", 0);
                error = we.Message;
                MobileLogAccessor.LogMessage(LocalResources.SynchroServeurKO);
            }
            catch (Exception e)
            {
                MobileLogAccessor.LogMetric("Synchronisation.Chauffeur.NoWebServiceException", 0);
                error = e.Message;
                MobileLogAccessor.LogMessage(LocalResources.SynchroRuntimeError);
            }
            finally
            {

                _inSynchronize = false;
            }

            return error;
        }

        #endregion

        #region Synchronisation d'un Auditeur

        /// <summary>
        /// Runs the auditor synchronisation the same way as the driver path, but without
        /// description changes or an initialisation notification. It applies the configuration,
        /// runs the database check under _inSynchronize, then runs the common sync with the
        /// auditor's login and password. It returns the common sync result or an exception message.
        /// </summary>
        public async Task<string> SynchronizeAuditeurAsync(bool syncForcee, IAsyncTaskCaller asyncTaskCaller = null, bool alertEnvoi = false)
        {
            string error = String.Empty;

            try
            {
                BusinessServices.ConnectionService.SetConfiguration();

                MobileLogAccessor.LogMetric("Synchronisation.Auditeur.Demarree", 0);
                _inSynchronize = true;

                await CheckDatabaseAsync(asyncTaskCaller).ConfigureAwait(false);

                BusinessServices.ConnectionService.SetConfiguration();

                // The authenticated user is cast to Utilisateur, so this path expects an auditor
                // account.
                Utilisateur utilisateur = ((Dao.Object.Utilisateur)ModelBusiness.Current.LocalModel.AuthenticatedUser);
                // As in the driver path, no sites are passed and the sixth argument is fixed to
                // true.
                error = await SynchronizeCommonAsync(asyncTaskCaller, utilisateur.Login, utilisateur.PassWord, null, syncForcee, true, alertEnvoi).ConfigureAwait(false);

                MobileLogAccessor.LogMetric("Synchronisation.Auditeur.Terminee", 0);
            }
            catch (WebServiceException we)
            {
                MobileLogAccessor.LogMetric("Synchronisation.Auditeur.WebServeurException", 0);
                error = we.Message;
                MobileLogAccessor.LogMessage(LocalResources.SynchroServeurKO);
            }
            catch (Exception e)
            {
                MobileLogAccessor.LogMetric("Synchronisation.Auditeur.NoWebServiceException", 0);
                error = e.Message;
                MobileLogAccessor.LogMessage(LocalResources.SynchroRuntimeError);
            }
            finally
            {
                _inSynchronize = false;
            }

            return error;
        }
        #endregion

        #endregion

        #region Questionnaire

        /// <summary>
        /// Refreshes the audit questionnaires from the server and decides whether to clear every
        /// audit and questionnaire table. It reads the remote list, deactivates the local
        /// questionnaires, and reads the local list and the archived audits. It then points the
        /// current questionnaire at an active local one and, when codeIcaSelected is empty, gathers
        /// that questionnaire's archived audit data. It returns true when the remote list is
        /// non-null and no step throws.
        /// </summary>
        async Task<Boolean> UpdateQuestionnaireAsync(String utilisateur, String password)
        {
            Boolean resultat = false;
            try
            {
                // Credentials go straight to the proxy. A failing call ends in the catch and
                // returns false before any local change.
                IList<RemoteQuestionnaire> questionnaires = await new QuestionnaireProxy().GetAllQuestionnaireAsync(utilisateur, password).ConfigureAwait(false);

                // Deactivation runs before the local list is read, so the Actif tests below see
                // the objects as they are returned after this call.
                BusinessServices.QuestionnaireService.DesactiverTous();
                IList<IQuestionnaire> localObjects = await BusinessServices.QuestionnaireService.GetAsync().ConfigureAwait(false);

                List<IQuestionnaire> questionnairesToInsert = new List<IQuestionnaire>();
                List<IQuestionnaire> questionnairesToUpdate = new List<IQuestionnaire>();
                List<IQuestionnaire> questionnairesToDelete = new List<IQuestionnaire>();

                // Archived audits are read once. Each active questionnaire then filters them by
                // its code and version.
                IList<BusinessObject.Interface.Audit.IAudit> auditsArchive = await BusinessServices.AuditService.SearchArchiveAsync().ConfigureAwait(false);

                // The four lists below hold one inner list per collected item. Only their counts
                // are used later, to decide whether to clear the tables.
                IList<List<BusinessObject.Interface.Audit.IAuditInformation>> infoParams =
                    new List<List<IAuditInformation>>();

                IList<List<BusinessObject.Interface.Audit.IAuditQuestion>> questionParams =
                    new List<List<IAuditQuestion>>();

                IList<IList<BusinessObject.Interface.Audit.IAuditReponse>> reponseParams =
                    new List<IList<IAuditReponse>>();

                IList<IList<Demat.Business.BusinessObject.Interface.Audit.IListeDeValeurs>> listeDeValeursParams =
                    new List<IList<IListeDeValeurs>>();

                if (questionnaires != null)
                {
                    Boolean questionnaireAffecte = false;
                    // The active local questionnaire becomes the current one. If none is active,
                    // the current ID is reset to 0 below.
                    foreach (var localObject in localObjects)
                    {
                        if (localObject.Actif)
                        {
                            // When several local questionnaires are active, each one overwrites
                            // the current ID, so the last active one in the list is kept.
                            QuestionnaireAccessor.CurrentQuestionnaire.ID = localObject.ID;
                            questionnaireAffecte = true;

                            // Nettoyage des audits 
                            IQuestionnaire questionnaire = localObject;
                            IList<IAuditInformation> auditInformationParam = new List<IAuditInformation>();
                            IList<IAuditQuestion> auditQuestionParam = new List<IAuditQuestion>();
                            IList<IAuditReponse> auditReponseParam = new List<IAuditReponse>();
                            IList<Demat.Business.BusinessObject.Interface.Audit.IListeDeValeurs> listeParams =
                                new List<IListeDeValeurs>();

                            // This is a deferred query, so each of the four loops below enumerates
                            // the archive again with the same filter.
                            IEnumerable<BusinessObject.Interface.Audit.IAudit> localAuditsForQuestionnaires =
                                auditsArchive.Where(i => i.Questionnaire.CodeQuestionnaire == questionnaire.CodeQuestionnaire && i.Questionnaire.Version == questionnaire.Version);

                            // Collection happens only when codeIcaSelected equals the empty
                            // string. Any other value, including null, leaves all four lists
                            // empty.
                            if (codeIcaSelected == String.Empty)
                            {
                                foreach (BusinessObject.Interface.Audit.IAudit localAudit in localAuditsForQuestionnaires)
                                {
                                    auditInformationParam.Add(localAudit.AuditInformation);
                                }

                                // One inner list is added per active questionnaire even when no
                                // audit matches, so infoParams is non-empty as soon as one
                                // questionnaire is active and collection ran.
                                infoParams.Add(new List<IAuditInformation>(auditInformationParam));

                                foreach (BusinessObject.Interface.Audit.IAudit localAudit in localAuditsForQuestionnaires)
                                {
                                    auditQuestionParam =
                                        BusinessServices.AuditQuestionService.GetByAuditId(localAudit.ID);
                                    
                                    // A question list is added for each audit, even when it is
                                    // empty, so questionParams counts the matching audits.
                                    questionParams.Add(new List<IAuditQuestion>(auditQuestionParam));
                                }

                                foreach (BusinessObject.Interface.Audit.IAudit localAudit in localAuditsForQuestionnaires)
                                {
                                    auditReponseParam =
                                        BusinessServices.AuditReponseService.GetByAuditId(localAudit.ID);

                                    // Answer lists, and the value lists below, are added only when
                                    // the audit has at least one entry.
                                    if (auditReponseParam.Count != 0)
                                    {
                                        reponseParams.Add(new List<IAuditReponse>(auditReponseParam));
                                    }
                                }

                                foreach (BusinessObject.Interface.Audit.IAudit localAudit in localAuditsForQuestionnaires)
                                {
                                    IList<Demat.Business.BusinessObject.Interface.Audit.IListeDeValeurs> listeDeValeurssParam =
                                        BusinessServices.ListeDeValeursService.GetByAuditId(localAudit.ID);

                                    if (listeDeValeurssParam.Count != 0)
                                    {
                                        listeDeValeursParams.Add(new List<IListeDeValeurs>(listeDeValeurssParam));
                                    }
                                }
                            }
                        }
                    }

                    // Fin de nettoyage des audits

                    if (!questionnaireAffecte)
                    {
                        // When no active questionnaire was found, the current questionnaire keeps
                        // its object with ID 0. The null-answer case below replaces it with null
                        // instead.
                        QuestionnaireAccessor.CurrentQuestionnaire.ID = 0;
                    }

                    // The update and delete lists filled here are not saved in this method.
                    await GetChangeAsync(questionnaires, LocalResources.QuestionnaireNonRecu, new QuestionnaireService(),
                        new QuestionnaireConverter(), questionnairesToUpdate, questionnairesToDelete).ConfigureAwait(false);

                    bool questionnairesExist = false;
                    bool info = false;
                    bool questions = false;
                    bool reponses = false;
                    bool valeurs = false;
                    if (questionnaires != null)
                    {
                        foreach (var i in questionnaires)
                        {
                            // Set by the first element, so an empty remote list leaves
                            // questionnairesExist false.
                            questionnairesExist = true;
                        }
                    }

                    // Each flag below is true when nothing was collected for its kind. For
                    // example, if codeIcaSelected is not empty, all four lists stay empty and all
                    // four flags become true.
                    if (infoParams.Count == 0)
                    {
                        info = true;
                    }
                    
                    if (questionParams.Count == 0)
                    {
                        questions = true;
                    }

                    if (reponseParams.Count == 0)
                    {
                        reponses = true;
                    }

                    if (listeDeValeursParams.Count == 0)
                    {
                        valeurs = true;
                    }

                    // All audit and questionnaire tables are cleared as soon as the server
                    // returned any questionnaire, or any of the collected audit lists is empty.
                    if ((questionnairesExist) || (info) || (questions) || (reponses) || (valeurs))
                    {
                        // Worked case: an empty remote list and one active questionnaire with two
                        // archived audits, each with answers and value lists, give counts 1, 2, 2
                        // and 2. Every flag is then false and nothing is deleted.
                        BusinessServices.AuditService.DeleteAll();
                        BusinessServices.QuestionnaireService.DeleteAll();
                        BusinessServices.BlocService.DeleteAll();
                        BusinessServices.QuestionService.DeleteAll();
                        BusinessServices.ReponseService.DeleteAll();
                        BusinessServices.AuditInformationService.DeleteAll();
                        BusinessServices.AuditQuestionService.DeleteAll();
                        BusinessServices.AuditReponseService.DeleteAll();
                        BusinessServices.ListeDeValeursService.DeleteAll();
                    }

                    // true means the remote list was received and processed, whether or not the
                    // tables were cleared.
                    resultat = true;
                }
                else
                {
                    // A null answer from the server clears the current questionnaire, and the
                    // method returns false.
                    QuestionnaireAccessor.CurrentQuestionnaire = null;
                }
            }
            catch (Exception)
            {
                // Any exception gives false. Tables already cleared before the failure stay
                // cleared.
                resultat = false;
            }
            return resultat;
        }

        #endregion

        #region Données Chauffeur

        /// <summary>
        /// Sets the local model's truck from the first truck the server lists as assigned to the
        /// driver. It returns true after the assignment, and also when there is no current model.
        /// </summary>
        async Task<Boolean> UpdateDonneesChauffeurAsync(String idChauffeur, String password)
        {
            Boolean resultat = false;
            try
            {
                // The result is read without a null check, so a null answer ends in the catch and
                // returns false.
                MXCamion remoteMxCamion = await new CamionProxy().FindFirstAffecteForChauffeurAsync(idChauffeur, password).ConfigureAwait(false);

                // Without a current model nothing is stored, but the method still returns true.
                if (ModelBusiness.Current != null)
                {
                    ModelBusiness.Current.LocalModel.Camion = remoteMxCamion.Camion;
                }

                resultat = true;
            }
            catch (Exception)
            {
                resultat = false;
            }
            return resultat;
        }

        #endregion

        /// <summary>
        /// Merges the server's telematics settings into the local settings list by Code, then
        /// passes that list to UpdateParametrageICA for six fixed ICA codes. The remote values
        /// update the objects in localParametrages in memory, and no call in this method saves them
        /// directly. Any exception returns false, including a null remote list, which makes the
        /// foreach throw.
        /// </summary>
        async Task<Boolean> UpdateParametrageAsync(String utilisateur, String password)
        {
            Boolean resultat = false;
            try
            {
                IList<RemoteParametre> remoteParametrages = await new ParametrageProxy().FindAllTelematiqueAsync(utilisateur, password).ConfigureAwait(false);
                IList<IParametrage> localParametrages = await BusinessServices.ParametrageService.GetAsync().ConfigureAwait(false);
                IParametrage localParameter = null;
                foreach (RemoteParametre remoteParametre in remoteParametrages)
                {
                    // Settings are matched by Code rather than by ID. Unknown codes are added to
                    // the local list.
                    localParameter = localParametrages.Where(l => l.Code == remoteParametre.Code).FirstOrDefault();
                    if (localParameter == null)
                    {
                        localParameter = BusinessServices.ParametrageService.CreateObject();
                        localParameter.Code = remoteParametre.Code;
                        // For example, with local codes {A} and remote codes {A, B}, A receives
                        // the remote Donnees. A new object for B is created and appended, so the
                        // ICA step below also sees it.
                        localParametrages.Add(localParameter);
                    }
                    // The remote value overwrites the local one unconditionally, including with
                    // null.
                    localParameter.Donnees = remoteParametre.Donnees;
                }
                // These settings always get a local row, even when the server sends no value for
                // them. In that case Donnees becomes null.
                UpdateParametrageICA(localParametrages, Parametrage.SEUIL_DEFAUT_INFO_CARROSSERIE, remoteParametrages);
                UpdateParametrageICA(localParametrages, Parametrage.TEMPERATURE_SEUIL_MINIMUM, remoteParametrages);
                UpdateParametrageICA(localParametrages, Parametrage.NOMBRE_MAX_DE_PRELEVEMENT, remoteParametrages);
                UpdateParametrageICA(localParametrages, Parametrage.DISTANCE_MINIMALE_COUVERTURE_SOL, remoteParametrages);
                UpdateParametrageICA(localParametrages, Parametrage.LARGEUR_MAX_VIANDE_AVANT, remoteParametrages);
                UpdateParametrageICA(localParametrages, Parametrage.VERIFICATIONS_AUTOMATIQUES, remoteParametrages);

                resultat = true;
            }
            catch (Exception)
            {
                resultat = false;
            }
            return resultat;
        }

        /// <summary>
        /// Looks up the value of one code in the remote list and hands it to the overload that
        /// takes the value. If several remote entries share the code, the first one's Donnees is
        /// used, and a missing code gives null.
        /// </summary>
        void UpdateParametrageICA(IList<IParametrage> localParametrages, String code, IList<RemoteParametre> remoteParametrages)
        {
            var donnees = remoteParametrages.Where(reParam => reParam.Code == code).Select(reParam => reParam.Donnees).FirstOrDefault();
            UpdateParametrageICA(localParametrages, code, donnees);
        }

        #region Abattoirs

        /// <summary>
        /// Pairs the server's slaughterhouses with local ones by IDBdPorc, creating local objects
        /// for new ones, and hands the paired list and the remote list to the converter.
        /// objectsToUpdate is built in the same order as remoteAbattoirs, with one entry per remote
        /// item. It returns true unless a call throws.
        /// </summary>
        async Task<Boolean> UpdateAbattoirsAsync(String utilisateur, String password)
        {
            Boolean resultat = false;
            try
            {
                IList<RemoteAbattoir> remoteAbattoirs = await new ReferentielAbattoirProxy().FindAllEntiteNegoceAbattoirsAutoControleAsync(utilisateur, password).ConfigureAwait(false);

                IList<IAbattoir> localAbattoirs = await BusinessServices.AbattoirService.GetAsync().ConfigureAwait(false);

                // For example, local IDs {10, 20} and remote IDs {20, 30} give objectsToUpdate
                // [existing 20, new object] and leave 10 in objectsToDelete.
                List<IAbattoir> objectsToDelete = new List<IAbattoir>(localAbattoirs);
                List<IAbattoir> objectsToUpdate = new List<IAbattoir>();

                AbattoirConverter converter = new AbattoirConverter();

                // A null remote list leaves local rows untouched and still returns true. The
                // delete list is not applied here.
                if (remoteAbattoirs != null)
                {
                    foreach (RemoteAbattoir remoteAbattoir in remoteAbattoirs)
                    {
                        // If the remote list repeats an ID, the same local object is added to
                        // objectsToUpdate once for each occurrence.
                        IAbattoir localAbattoir = localAbattoirs.Where(l => l.IDBdPorc == remoteAbattoir.ID).FirstOrDefault();
                        if (localAbattoir == null)
                        {
                            localAbattoir = BusinessServices.AbattoirService.CreateObject();
                        }
                        else
                        {
                            objectsToDelete.Remove(localAbattoir);
                        }
                        objectsToUpdate.Add(localAbattoir);
                    }

                    converter.UpdateLocalObjects(objectsToUpdate, remoteAbattoirs);
                }

                resultat = true;
            }
            catch (Exception)
            {
                resultat = false;
            }
            return resultat;
        }
        #endregion

        #region Groupements
        /// <summary>
        /// Refreshes the groupings with the same pairing as the slaughterhouses: match by IDBdPorc,
        /// create when missing, drop matched ones from the delete list, then pass both lists to the
        /// converter. A null remote list changes nothing and still returns true.
        /// </summary>
        async Task<Boolean> UpdateGroupementsAsync(String utilisateur, String password)
        {
            Boolean resultat = false;
            try
            {
                IList<RemoteEntiteNegoce> remoteGroupements = await new EntiteNegoceProxy().FindAllGroupementsOperationControleAsync(utilisateur, password).ConfigureAwait(false);

                IList<IGroupement> localGroupements = await BusinessServices.GroupementService.GetAsync().ConfigureAwait(false);

                List<IGroupement> objectsToDelete = new List<IGroupement>(localGroupements);
                List<IGroupement> objectsToUpdate = new List<IGroupement>();

                GroupementConverter converter = new GroupementConverter();

                if (remoteGroupements != null)
                {
                    foreach (RemoteEntiteNegoce remoteGroupement in remoteGroupements)
                    {
                        IGroupement localGroupement = localGroupements.FirstOrDefault(l => l.IDBdPorc == remoteGroupement.ID);
                        if (localGroupement == null)
                        {
                            localGroupement = BusinessServices.GroupementService.CreateObject();
                        }
                        else
                        {
                            objectsToDelete.Remove(localGroupement);
                        }
                        objectsToUpdate.Add(localGroupement);
                    }

                    converter.UpdateLocalObjects(objectsToUpdate, remoteGroupements);
                }

                resultat = true;
            }
            catch (Exception)
            {
                resultat = false;
            }
            return resultat;
        }
        #endregion

        #region DemarcheQualite
        /// <summary>
        /// Fetches the site's quality scheme by department number and search type and saves it as
        /// one local record. A scheme with a descriptor is stored under the composite code, and the
        /// plain-code record is deleted. Without a descriptor, the plain-code record is updated or
        /// created. Any exception, including a null remote answer, returns false.
        /// </summary>
        async Task<Boolean> UpdateSiteDemarcheQualite(ISiteChargement site, string utilisateur = null, string password = null)
        {
            Boolean resultat = false;
            try
            {
                // Nothing is fetched unless the site, its search type and its department are all
                // set. The method still returns true in that case.
                if ((site != null) && (site.TypePerquisitionIdentifiant != null) && (site.NumeroDepartement != null))
                {
                    // The department number is sent in its string form, along with the search type
                    // and the credentials.
                    RemoteDemarcheQualite remoteDemarcheQualite = await new SiteServiceProxy().FindDemarcheQualiteAsync(site.NumeroDepartement.ToString(), site.TypePerquisitionIdentifiant, utilisateur, password).ConfigureAwait(false);

                    // The plain-code record is looked up before the code is rewritten below.
                    ISiteDemarcheQualite localDemarcheQualite = BusinessServices.SiteDemarcheQualiteService.Get().FirstOrDefault(o => o.Code == remoteDemarcheQualite.Code);

                    if (remoteDemarcheQualite.Descripteur.Value != null)
                    {
                        RemoteDemarcheQualiteDescripteur remoteDescripteur = remoteDemarcheQualite.Descripteur.Value;
                        // A scheme that has a descriptor is stored under the composite code
                        // "scheme/descriptor". For example, scheme "QS" with descriptor "D1" is
                        // stored as "QS/D1".
                        ISiteDemarcheQualite localDescripteur = BusinessServices.SiteDemarcheQualiteService.Get().FirstOrDefault(o => o.Code == remoteDemarcheQualite.Code + "/" + remoteDescripteur.Code);
                        // The remote code is rewritten in place so that the converter writes the
                        // composite code onto the local record.
                        remoteDemarcheQualite.Code = remoteDemarcheQualite.Code + "/" + remoteDescripteur.Code;
                        if (localDescripteur == null)
                        {
                            localDescripteur = BusinessServices.SiteDemarcheQualiteService.CreateObject();
                        }
                        if (localDemarcheQualite != null)
                        {
                            // The plain-code record is deleted once the composite-code record
                            // takes over, so only one record remains for the scheme.
                            BusinessServices.SiteDemarcheQualiteService.Delete(localDemarcheQualite);
                        }
                        // From here on, the composite-code record is the one updated and saved.
                        localDemarcheQualite = localDescripteur;
                    }
                    else
                    {
                        if (localDemarcheQualite == null)
                        {
                            localDemarcheQualite = BusinessServices.SiteDemarcheQualiteService.CreateObject();
                        }
                    }

                    new DemarcheQualiteConverter().UpdateLocalObject(localDemarcheQualite, remoteDemarcheQualite);
                    // One record is saved per call, and a deleted plain-code record is not
                    // recreated here.
                    await BusinessServices.SiteDemarcheQualiteService.SaveAsync(localDemarcheQualite).ConfigureAwait(false);
                }

                resultat = true;
            }
            catch (Exception)
            {
                resultat = false;
            }
            return resultat;
        }
        #endregion

        #region BonsEnlevement

        /// <summary>
        /// Refreshes the pickup orders of one site. It searches the remote orders changed since the
        /// site's ChangementDate and fetches each one. It reconciles them with the local orders
        /// through GetChangeBonsEnlevementAsync, filters the update and delete lists and saves
        /// them, then moves the site's ChangementDate forward. Failures are logged and give false.
        /// Child rows already written by the reconciliation stay in the database.
        /// </summary>
        async Task<Boolean> UpdateBonsEnlevement(ISiteChargement site, string utilisateur = null, string password = null)
        {
            Boolean resultat = false;
            try
            {
                // The site's IDBdPorc is the key for both the remote search and the local order
                // lookup.
                int idSite = site.IDBdPorc;
                MobileLogAccessor.LogMetric("Synchronisation.Site.UpdateBonsEnlevement.Start", 0, new Dictionary<string, string> { { @"idSite", site.IDBdPorc.ToString() }, { @"ChangementDate", site.ChangementDate.ToString() ?? "NULL" }, { @"RefreshDate", site.RefreshDate.ToString() ?? "NULL" } });
                List<RemoteBonEnlevement> allRemoteBonsEnlevement = new List<RemoteBonEnlevement>();

                List<IBonEnlevement> bonsEnlevementToUpdate = new List<IBonEnlevement>();
                List<IBonEnlevement> bonsEnlevementToDelete = new List<IBonEnlevement>();

                // site.ChangementDate is the lower bound of the search. It is moved forward at the
                // end of a successful run.
                List<RemoteBonEnlevementSearched> remoteBonsEnlevementSearched = await new BonEnlevementSearchProxy().FindBonEnlevementRecherchesForSiteAsync(idSite, site.ChangementDate, utilisateur, password).ConfigureAwait(false);

                if (null != remoteBonsEnlevementSearched)
                {
                    MobileLogAccessor.LogMetric("Synchronisation.Site.UpdateBonsEnlevement.TrouvesSite", 0, new Dictionary<string, string> { { @"bonsEnlevementTrouves", remoteBonsEnlevementSearched.Count.ToString() }, { @"idSite", idSite.ToString() } });
                }
                else
                {
                    MobileLogAccessor.LogMetric("Synchronisation.Site.UpdateBonsEnlevement.TrouvesSite", 0, new Dictionary<string, string> { { @"bonsEnlevementTrouves", "NULL" }, { @"idSite", idSite.ToString() } });
                }

                if ((null != remoteBonsEnlevementSearched) && (remoteBonsEnlevementSearched.Count > 0))
                {
                    foreach (var reb in remoteBonsEnlevementSearched)
                    {
                        // Each search result is fetched in full by its ID, one call per result, in
                        // search order.
                        RemoteBonEnlevement rbe = await new BonEnlevementProxy().FindByIdAsync(reb.ID, utilisateur, password).ConfigureAwait(false);
                        allRemoteBonsEnlevement.Add(rbe);
                    }
                }

                DateTime? maxDateChangement = null;

                // The local orders are read once, before the reconciliation, to tell whether one
                // of the remote orders already exists locally.
                IList<IBonEnlevement> localBonsEnlevement = BusinessServices.BonEnlevementService.GetForSite(idSite);
                MobileLogAccessor.LogMetric("Synchronisation.Site.UpdateBonsEnlevement.TotalTrouvesLocalement", 0, new Dictionary<string, string> { { @"bonsEnlevementTrouves", localBonsEnlevement.Count.ToString() }, { @"idSite", idSite.ToString() } });
                // The null-coalescing fallback makes a null search result skip the loop. No
                // reconciliation then happens, and maxDateChangement stays null.
                foreach (var remoteBe in remoteBonsEnlevementSearched ?? new List<RemoteBonEnlevementSearched>())
                {
                    IBonEnlevement localBonEnlevement = localBonsEnlevement.FirstOrDefault(o => o.BeId == remoteBe.ID);
                    // This tracks the latest ChangementDate among the remote orders found for the
                    // site. For example, with dates 3 March, 7 March and 5 March,
                    // maxDateChangement ends at 7 March. It is stored on the site afterwards and
                    // passed as the starting point of the next search.
                    if (remoteBe.ChangementDate > (maxDateChangement ?? DateTime.MinValue))
                    {
                        // The loop can stop at the first local match, so only orders up to that
                        // one count. With dates 3, 7 and 5 March where the first order already
                        // exists locally, the value ends at 3 March.
                        maxDateChangement = remoteBe.ChangementDate;
                    }
                    // Only one full reconciliation is needed. It starts as soon as one remote
                    // order already exists locally, then the loop stops. If no remote order
                    // matches a local one, it starts at the last one, so new orders are stored
                    // before ChangementDate moves past them.
                    if (localBonEnlevement != null || remoteBe == remoteBonsEnlevementSearched.Last())
                    {
                        // The reconciliation receives the full search list, not only the orders
                        // seen so far, and fills the two caller lists in place.
                        await GetChangeBonsEnlevementAsync(idSite, utilisateur, password, remoteBonsEnlevementSearched,
                            allRemoteBonsEnlevement, bonsEnlevementToUpdate, bonsEnlevementToDelete).ConfigureAwait(false);
                        break;
                    }
                }

                // Both lists pass through the service filter and then FilterBonsEnlevement before
                // saving. Only the filtered lists reach SaveObjectsForSynchroAsync.
                IList<IBonEnlevement> bonsEnlevementToUpdateFinal = await
                    BusinessServices.BonEnlevementService.FilterIncompatibleObjectsAsync(bonsEnlevementToUpdate)
                        .ConfigureAwait(false);

                // Each list is filtered twice, first by the service and then by
                // FilterBonsEnlevement. A null service result skips the second filter.
                if (bonsEnlevementToUpdateFinal != null)
                {
                    bonsEnlevementToUpdateFinal = FilterBonsEnlevement(bonsEnlevementToUpdateFinal);
                }
                IList<IBonEnlevement> bonsEnlevementToDeleteFinal = await BusinessServices.BonEnlevementService.FilterIncompatibleObjectsAsync(bonsEnlevementToDelete).ConfigureAwait(false);

                if (bonsEnlevementToDeleteFinal != null)
                {
                    bonsEnlevementToDeleteFinal = FilterBonsEnlevement(bonsEnlevementToDeleteFinal);
                }
                // The counts logged here are read from the final lists, so these lines expect both
                // filter results to be non-null.
                MobileLogAccessor.LogMetric("Synchronisation.Site.UpdateBonsEnlevement.TotalToUpdate", 0, new Dictionary<string, string> { { @"updateCount", bonsEnlevementToUpdateFinal.Count.ToString() }, { @"idSite", idSite.ToString() } });
                MobileLogAccessor.LogMetric("Synchronisation.Site.UpdateBonsEnlevement.TotalToDelete", 0, new Dictionary<string, string> { { @"deleteCount", bonsEnlevementToDeleteFinal.Count.ToString() }, { @"idSite", idSite.ToString() } });

                // Both codes start null and are set together, so the save receives either both
                // keys or neither.
                string typePerquisitionCode = null;
                int? numeroDepartementCode = null;
                // The quality-scheme keys are passed only when both the department number and the
                // search type are set. Otherwise both are passed as null.
                if (site.NumeroDepartement != null && site.TypePerquisitionIdentifiant != null)
                {
                    typePerquisitionCode = site.TypePerquisitionIdentifiant;
                    numeroDepartementCode = site.NumeroDepartement;
                }

                // Updates and deletions are saved in one call together with the quality-scheme
                // keys. The last argument is fixed to true on this path.
                await BusinessServices.BonEnlevementService.SaveObjectsForSynchroAsync(bonsEnlevementToUpdateFinal, bonsEnlevementToDeleteFinal,
                    typePerquisitionCode, numeroDepartementCode, true).ConfigureAwait(false);

                // Pending deletions are saved after the main save.
                await BusinessServices.BonEnlevementService.SaveDeletedObjectsAsync().ConfigureAwait(false);

                // The site's ChangementDate moves forward only when at least one remote order was
                // returned. An empty or null search leaves it unchanged, so the next search starts
                // from the same date.
                if (maxDateChangement != null)
                {
                    // The new date is saved on the site only after both saves succeeded. An
                    // exception earlier leaves the old date, so the same orders are searched again
                    // next time.
                    site.ChangementDate = maxDateChangement;
                    await BusinessServices.SiteService.SaveAsync(site).ConfigureAwait(false);
                }

                resultat = true;
                MobileLogAccessor.LogMetric("Synchronisation.Site.UpdateBonsEnlevement.Success", 0, new Dictionary<string, string> { { @"idSite", idSite.ToString() } });

            }
            catch (Exception e)
            {
                resultat = false;
                MobileLogAccessor.LogMessage("Synchronisation.Site.UpdateBonsEnlevement.Failed");
                MobileLogAccessor.LogException(e);
            }

            return resultat;
        }

        /// <summary>
        /// Reconciles every remote order in the search list with the site's local orders, then
        /// walks each order's children. These are steps, components, defects, pieces with their
        /// ratings and samples, and marking locations with their tattoos, stamps, brandings and
        /// health-alert reasons. Children are saved and deleted directly as the walk goes on, while
        /// the orders themselves only go into the caller's update and delete lists. There is no try
        /// here, so any exception reaches UpdateBonsEnlevement's catch. That caller ignores the
        /// returned value.
        /// </summary>
        async Task<Boolean> GetChangeBonsEnlevementAsync(int idSite, string utilisateur, string password, IList<RemoteBonEnlevementSearched> remoteBonsEnlevementSearched, List<RemoteBonEnlevement> allRemoteBonsEnlevement, IList<IBonEnlevement> bonsEnlevementToUpdate, IList<IBonEnlevement> bonsEnlevementToDelete)
        {
            Boolean resultat = false;
            // The do/while(false) is a single-pass block. Its body runs at most once, and the
            // break further down leaves it early.
            do
            {
                // Liste les bons d'enlèvement qui viennent d'être retirés du site.
                IList<IBonEnlevement> localBonsEnlevement = BusinessServices.BonEnlevementService.GetForSite(idSite);
                // Every local order of the site starts as a delete candidate. Each one matched by
                // a remote order is removed from that list below, so what remains is what the
                // server no longer lists for the site.
                foreach (IBonEnlevement localBon in localBonsEnlevement)
                {
                    // The delete list belongs to the caller and is appended to, not replaced.
                    bonsEnlevementToDelete.Add(localBon);
                }

                if (null != remoteBonsEnlevementSearched)
                {
                    foreach (RemoteBonEnlevementSearched remoteBon in remoteBonsEnlevementSearched)
                    {
                        // The full order is fetched again here by its search ID. A null answer
                        // cannot get past the loop over remoteBonEnlevement.Etapes below, so it
                        // ends the whole reconciliation with an exception.
                        RemoteBonEnlevement remoteBonEnlevement = await new BonEnlevementProxy().FindByIdAsync(remoteBon.ID, utilisateur, password).ConfigureAwait(false);
                        // Local orders are matched on BeId against the remote IDBonEnlevement. A
                        // remote order with no local match gets a new WS object, which is then
                        // filled by the converters.
                        IBonEnlevement localBonEnlevement = localBonsEnlevement.Where(l => l.BeId == remoteBonEnlevement.IDBonEnlevement).FirstOrDefault();
                        if (localBonEnlevement == null)
                        {
                            // A new order comes from CreateWSObject rather than CreateObject, and
                            // it is still added to the update list below.
                            localBonEnlevement = BusinessServices.BonEnlevementService.CreateWSObject();
                        }
                        else
                        {
                            bonsEnlevementToDelete.Remove(localBonEnlevement);
                        }

                        // Présence d'un numéro d'enregistrement officiel => l'abattoir a déjà répondu
                        if (!String.IsNullOrEmpty(remoteBonEnlevement.NumeroEnregistrementOfficiel))
                        {
                            // The flag is only set here, never cleared. When the remote number is
                            // empty, the local order keeps its existing value.
                            localBonEnlevement.EnvoyeChauffeur = true;
                        }

                        // The order goes into the update list before its children are written. The
                        // caller saves it later, while the children below are saved immediately.
                        bonsEnlevementToUpdate.Add(localBonEnlevement);

                        EtapesConverter etapesConverter = new EtapesConverter();
                        // The order's own fields are filled from the remote order before its steps
                        // are reconciled.
                        etapesConverter.UpdateLocalObjects(localBonEnlevement, remoteBonEnlevement);

                        EtapeConverter etapeConverter = new EtapeConverter();

                        // Child rows follow the same pattern at every level. All local rows start
                        // as delete candidates, each remote row updates or creates its match by
                        // IDBdPorc, and the leftovers are deleted. For example, local steps
                        // {1,2,3} against remote {2,4} update 2, create 4 and delete 1 and 3.
                        IList<IEtape> localEtapes = BusinessServices.EtapeService.GetForBonEnlevement(localBonEnlevement.ID);
                        List<IEtape> etapesToDelete = new List<IEtape>(localEtapes);

                        foreach (RemoteEtape remoteEtape in remoteBonEnlevement.Etapes)
                        {
                            IEtape localEtape = localEtapes.Where(l => l.IDBdPorc == remoteEtape.ID).FirstOrDefault();
                            if (localEtape == null)
                            {
                                localEtape = BusinessServices.EtapeService.CreateObject();
                            }
                            else
                            {
                                etapesToDelete.Remove(localEtape);
                            }
                            // Each remote step updates its matched local step, or a fresh one,
                            // keyed by IDBdPorc against the remote step ID.
                            etapeConverter.UpdateLocalObject(localEtape, remoteEtape);
                            // Each step is saved inside the loop, so steps that were already saved
                            // stay in the database even if a later remote call fails.
                            await BusinessServices.EtapeService.SaveAsync(localEtape).ConfigureAwait(false);
                        }

                        if (etapesToDelete.Count > 0)
                        {
                            foreach (IEtape etapeToDelete in etapesToDelete)
                            {
                                // Leftover steps are deleted one by one after every remote step
                                // has been saved.
                                await BusinessServices.EtapeService.DeleteAsync(etapeToDelete).ConfigureAwait(false);
                            }
                        }

                        // Composants
                        ComposantConverter composantConverter = new ComposantConverter();

                        List<IComposant> composantsToDelete = new List<IComposant>();

                        // Components are read by the order's ID and follow the same pattern as the
                        // steps: create, update, then delete the leftovers.
                        IList<IComposant> localComposants = BusinessServices.ComposantService.GetComposants(localBonEnlevement.ID);

                        composantsToDelete.AddRange(localComposants);

                        foreach (RemoteComposant remoteComposant in remoteBonEnlevement.Composants)
                        {
                            IComposant localComposant = localComposants.Where(l => l.IDBdPorc == remoteComposant.ID).FirstOrDefault();
                            if (localComposant == null)
                            {
                                localComposant = BusinessServices.ComposantService.CreateObject();
                            }
                            else
                            {
                                composantsToDelete.Remove(localComposant);
                            }
                            composantConverter.UpdateLocalObject(localComposant, remoteComposant);
                            await BusinessServices.ComposantService.SaveAsync(localComposant).ConfigureAwait(false);
                        }

                        if (composantsToDelete.Count > 0)
                        {
                            foreach (IComposant composantToDelete in composantsToDelete)
                            {
                                await BusinessServices.ComposantService.DeleteAsync(composantToDelete).ConfigureAwait(false);
                            }
                        }

                        // Défauts
                        DefautsConverter defautsConverter = new DefautsConverter();
                        // The order-level defect data is applied before the individual defects are
                        // reconciled, as with the steps.
                        defautsConverter.UpdateLocalObjects(localBonEnlevement, remoteBonEnlevement);

                        DefautConverter defautConverter = new DefautConverter();

                        IList<IDefaut> localDefauts = BusinessServices.DefautService.GetByBonEnlevementId(localBonEnlevement.ID);
                        List<IDefaut> defauntsToDelete = new List<IDefaut>(localDefauts);

                        foreach (RemoteDefaut remoteDefaut in remoteBonEnlevement.Defauts)
                        {
                            IDefaut localDefaut = localDefauts.Where(l => l.IDBdPorc == remoteDefaut.ID).FirstOrDefault();
                            if (localDefaut == null)
                            {
                                localDefaut = BusinessServices.DefautService.CreateObject();
                            }
                            else
                            {
                                defauntsToDelete.Remove(localDefaut);
                            }
                            defautConverter.UpdateLocalObject(localDefaut, remoteDefaut);
                            await BusinessServices.DefautService.SaveAsync(localDefaut).ConfigureAwait(false);
                        }

                        if (defauntsToDelete.Count > 0)
                        {
                            foreach (IDefaut defautToDelete in defauntsToDelete)
                            {
                                await BusinessServices.DefautService.DeleteAsync(defautToDelete).ConfigureAwait(false);
                            }
                        }

                        PieceConverter pieceConverter = new PieceConverter();

                        List<IPiece> piecesToDelete = new List<IPiece>();

                        // Pieces are matched by IDBdPorc within the order. Each piece's ratings
                        // and samples are reconciled right after that piece is saved.
                        IList<IPiece> localPieces = BusinessServices.PieceService.GetPieces(localBonEnlevement.ID);

                        piecesToDelete.AddRange(localPieces);

                        foreach (RemotePiece remotePiece in remoteBonEnlevement.Pieces)
                        {
                            IPiece localPiece = localPieces.Where(l => l.IDBdPorc == remotePiece.ID).FirstOrDefault();
                            if (localPiece == null)
                            {
                                localPiece = BusinessServices.PieceService.CreateObject();
                            }
                            else
                            {
                                piecesToDelete.Remove(localPiece);
                            }
                            // The piece must be saved before its ratings and samples are handled,
                            // because those are looked up and attached by localPiece.ID.
                            pieceConverter.UpdateLocalObject(localPiece, remotePiece);
                            await BusinessServices.PieceService.SaveAsync(localPiece).ConfigureAwait(false);

                            // Cotation
                            CotationConverter cotationConverter = new CotationConverter();

                            List<ICotation> cotationsToDelete = new List<ICotation>();

                            // Only this piece's ratings are candidates. A rating that moved to
                            // another piece on the server is deleted here and created again under
                            // its new piece.
                            IList<ICotation> localCotations = BusinessServices.CotationService.GetCotations(localPiece.ID);

                            cotationsToDelete.AddRange(localCotations);

                            foreach (RemoteCotation remoteCotation in remotePiece.Cotations)
                            {
                                ICotation localCotation = localCotations.Where(l => l.IDBdPorc == remoteCotation.ID).FirstOrDefault();
                                if (localCotation == null)
                                {
                                    localCotation = BusinessServices.CotationService.CreateObject();
                                }
                                else
                                {
                                    cotationsToDelete.Remove(localCotation);
                                }
                                cotationConverter.UpdateLocalObject(localCotation, remoteCotation);
                                await BusinessServices.CotationService.SaveAsync(localCotation).ConfigureAwait(false);
                            }

                            if (cotationsToDelete.Count > 0)
                            {
                                foreach (ICotation cotationToDelete in cotationsToDelete)
                                {
                                    await BusinessServices.CotationService.DeleteAsync(cotationToDelete).ConfigureAwait(false);
                                }
                            }

                            PrelevementConverter prelevementConverter = new PrelevementConverter();

                            List<IPrelevement> prelevementsToDelete = new List<IPrelevement>();

                            // Samples follow the same per-piece pattern as the ratings.
                            IList<IPrelevement> localPrelevements = BusinessServices.PrelevementService.GetPrelevements(localPiece.ID);

                            prelevementsToDelete.AddRange(localPrelevements);

                            foreach (RemotePrelevement remotePrelevement in remotePiece.Prelevements)
                            {
                                IPrelevement localPrelevement = localPrelevements.Where(l => l.IDBdPorc == remotePrelevement.ID).FirstOrDefault();
                                if (localPrelevement == null)
                                {
                                    localPrelevement = BusinessServices.PrelevementService.CreateObject();
                                }
                                else
                                {
                                    prelevementsToDelete.Remove(localPrelevement);
                                }
                                prelevementConverter.UpdateLocalObject(localPrelevement, remotePrelevement);
                                await BusinessServices.PrelevementService.SaveAsync(localPrelevement).ConfigureAwait(false);
                            }

                            if (prelevementsToDelete.Count > 0)
                            {
                                foreach (IPrelevement prelevementToDelete in prelevementsToDelete)
                                {
                                    await BusinessServices.PrelevementService.DeleteAsync(prelevementToDelete).ConfigureAwait(false);
                                }
                            }

                        }

                        // Pieces are deleted only after all remote pieces and their children have
                        // been processed.
                        if (piecesToDelete.Count > 0)
                        {
                            foreach (IPiece pieceToDelete in piecesToDelete)
                            {
                                await BusinessServices.PieceService.DeleteAsync(pieceToDelete).ConfigureAwait(false);
                            }
                        }

                        LieuMarquageConverter lieuMarquageConverter = new LieuMarquageConverter();

                        List<ILieuMarquage> lieuxMarquageToDelete = new List<ILieuMarquage>();

                        // Marking locations are read by the order's ID. Each location's four
                        // sub-lists are reconciled right after it is saved.
                        IList<ILieuMarquage> localLieuxMarquage = BusinessServices.LieuMarquageService.GetLieuxMarquages(localBonEnlevement.ID);

                        lieuxMarquageToDelete.AddRange(localLieuxMarquage);

                        foreach (RemoteLieuMarquage remoteLieuMarquage in remoteBonEnlevement.LieuxMarquage)
                        {
                            ILieuMarquage localLieuMarquage = localLieuxMarquage.Where(l => l.IDBdPorc == remoteLieuMarquage.ID).FirstOrDefault();
                            if (localLieuMarquage == null)
                            {
                                localLieuMarquage = BusinessServices.LieuMarquageService.CreateObject();
                            }
                            else
                            {
                                lieuxMarquageToDelete.Remove(localLieuMarquage);
                            }
                            // The marking location is saved first, because tattoos, stamps,
                            // brandings and health-alert reasons are all keyed on
                            // localLieuMarquage.ID.
                            lieuMarquageConverter.UpdateLocalObject(localLieuMarquage, remoteLieuMarquage);
                            await BusinessServices.LieuMarquageService.SaveAsync(localLieuMarquage).ConfigureAwait(false);

                            TatouageConverter tatouageConverter = new TatouageConverter();

                            List<ITatouage> tatouagesToDelete = new List<ITatouage>();

                            // Tattoos are candidates only within this marking location, matched by
                            // IDBdPorc.
                            IList<ITatouage> localTatouages = BusinessServices.TatouageService.GetTatouages(localLieuMarquage.ID);

                            tatouagesToDelete.AddRange(localTatouages);

                            foreach (RemoteTatouage remoteTatouage in remoteLieuMarquage.Tatouages)
                            {
                                ITatouage localTatouage = localTatouages.Where(l => l.IDBdPorc == remoteTatouage.ID).FirstOrDefault();
                                if (localTatouage == null)
                                {
                                    localTatouage = BusinessServices.TatouageService.CreateObject();
                                }
                                else
                                {
                                    tatouagesToDelete.Remove(localTatouage);
                                }
                                tatouageConverter.UpdateLocalObject(localTatouage, remoteTatouage);
                                await BusinessServices.TatouageService.SaveAsync(localTatouage).ConfigureAwait(false);
                            }

                            if (tatouagesToDelete.Count > 0)
                            {
                                foreach (ITatouage tatouageToDelete in tatouagesToDelete)
                                {
                                    await BusinessServices.TatouageService.DeleteAsync(tatouageToDelete).ConfigureAwait(false);
                                }
                            }

                            EstampillageConverter estampillageConverter = new EstampillageConverter();

                            List<IEstampillage> estampillagesToDelete = new List<IEstampillage>();

                            // Stamps, brandings and health-alert reasons below repeat the tattoo
                            // pattern, each with its own service and converter.
                            IList<IEstampillage> localEstampillages = BusinessServices.EstampillageService.GetObjectsByLieuMarquageId(localLieuMarquage.ID);

                            estampillagesToDelete.AddRange(localEstampillages);

                            foreach (RemoteEstampillage remoteEstampillage in remoteLieuMarquage.Estampillages)
                            {
                                IEstampillage localEstampillage = localEstampillages.Where(l => l.IDBdPorc == remoteEstampillage.ID).FirstOrDefault();
                                if (localEstampillage == null)
                                {
                                    localEstampillage = BusinessServices.EstampillageService.CreateObject();
                                }
                                else
                                {
                                    estampillagesToDelete.Remove(localEstampillage);
                                }
                                estampillageConverter.UpdateLocalObject(localEstampillage, remoteEstampillage);
                                await BusinessServices.EstampillageService.SaveAsync(localEstampillage).ConfigureAwait(false);
                            }

                            if (estampillagesToDelete.Count > 0)
                            {
                                foreach (IEstampillage estampillageToDelete in estampillagesToDelete)
                                {
                                    await BusinessServices.EstampillageService.DeleteAsync(estampillageToDelete).ConfigureAwait(false);
                                }
                            }

                            BadigeonnageConverter badigeonnageConverter = new BadigeonnageConverter();

                            List<IBadigeonnage> badigeonnagesToDelete = new List<IBadigeonnage>();

                            IList<IBadigeonnage> localBadigeonnages = BusinessServices.BadigeonnageService.GetObjectsByLieuMarquageId(localLieuMarquage.ID);

                            badigeonnagesToDelete.AddRange(localBadigeonnages);

                            foreach (RemoteBadigeonnage remoteBadigeonnage in remoteLieuMarquage.Badigeonnages)
                            {
                                IBadigeonnage localBadigeonnage = localBadigeonnages.Where(l => l.IDBdPorc == remoteBadigeonnage.ID).FirstOrDefault();
                                if (localBadigeonnage == null)
                                {
                                    localBadigeonnage = BusinessServices.BadigeonnageService.CreateObject();
                                }
                                else
                                {
                                    badigeonnagesToDelete.Remove(localBadigeonnage);
                                }
                                badigeonnageConverter.UpdateLocalObject(localBadigeonnage, remoteBadigeonnage);
                                await BusinessServices.BadigeonnageService.SaveAsync(localBadigeonnage).ConfigureAwait(false);
                            }

                            if (badigeonnagesToDelete.Count > 0)
                            {
                                foreach (IBadigeonnage badigeonnageToDelete in badigeonnagesToDelete)
                                {
                                    await BusinessServices.BadigeonnageService.DeleteAsync(badigeonnageToDelete).ConfigureAwait(false);
                                }
                            }

                            MotifAlerteSanitaireConverter motifAlerteSanitaireConverter = new MotifAlerteSanitaireConverter();

                            List<IMotifAlerteSanitaire> motifAlerteSanitairesToDelete = new List<IMotifAlerteSanitaire>();

                            IList<IMotifAlerteSanitaire> localMotifAlerteSanitaires = BusinessServices.MotifAlerteSanitaireService.GetMotifAlerteSanitaireByLieuMarquageId(localLieuMarquage.ID);

                            motifAlerteSanitairesToDelete.AddRange(localMotifAlerteSanitaires);

                            foreach (RemoteMotifAlerteSanitaire remoteMotifAlerteSanitaire in remoteLieuMarquage.MotifAlerteSanitaires)
                            {
                                IMotifAlerteSanitaire localMotifAlerteSanitaire = localMotifAlerteSanitaires.Where(l => l.IDBdPorc == remoteMotifAlerteSanitaire.ID).FirstOrDefault();
                                if (localMotifAlerteSanitaire == null)
                                {
                                    localMotifAlerteSanitaire = BusinessServices.MotifAlerteSanitaireService.CreateObject();
                                }
                                else
                                {
                                    motifAlerteSanitairesToDelete.Remove(localMotifAlerteSanitaire);
                                }
                                motifAlerteSanitaireConverter.UpdateLocalObject(localMotifAlerteSanitaire, remoteMotifAlerteSanitaire);
                                await BusinessServices.MotifAlerteSanitaireService.SaveAsync(localMotifAlerteSanitaire).ConfigureAwait(false);
                            }

                            if (motifAlerteSanitairesToDelete.Count > 0)
                            {
                                foreach (IMotifAlerteSanitaire motifAlerteSanitaireToDelete in motifAlerteSanitairesToDelete)
                                {
                                    await BusinessServices.MotifAlerteSanitaireService.DeleteAsync(motifAlerteSanitaireToDelete).ConfigureAwait(false);
                                }
                            }
                        }

                        // Marking locations are deleted only after every remote location and its
                        // sub-lists have been processed.
                        if (lieuxMarquageToDelete.Count > 0)
                        {
                            foreach (ILieuMarquage lieuMarquageToDelete in lieuxMarquageToDelete)
                            {
                                await BusinessServices.LieuMarquageService.DeleteAsync(lieuMarquageToDelete).ConfigureAwait(false);
                            }
                        }
                    }

                    break;
                }
                resultat = true;
            } while (false);
            return resultat;
        }
        #endregion

        #region Camions
        /// <summary>
        /// Uses the same remote call as UpdateDonneesChauffeurAsync. A null answer or a missing
        /// current model leaves the truck unchanged, and the method still returns true.
        /// </summary>
        async Task<Boolean> UpdateCamionsAsync(String idChauffeur, String password)
        {
            Boolean resultat = false;
            try
            {
                // A null answer leaves the current truck unchanged and still counts as success.
                MXCamion remoteMxCamion = await new CamionProxy().FindFirstAffecteForChauffeurAsync(idChauffeur, password).ConfigureAwait(false);

                if (remoteMxCamion != null)
                {
                    if (ModelBusiness.Current != null)
                    {
                        ModelBusiness.Current.LocalModel.Camion = remoteMxCamion.Camion;
                    }
                }
                resultat = true;
            }
            catch (Exception)
            {
                resultat = false;
            }
            return resultat;
        }

        #endregion

        #region Centres Rassemblement
        /// <summary>
        /// Refreshes the assembly centres with the same pairing as the slaughterhouses: match by
        /// IDBdPorc, create when missing, then pass the paired list and the remote list to the
        /// converter. A null remote list changes nothing and returns true.
        /// </summary>
        async Task<Boolean> UpdateCentresRassemblementAsync(String utilisateur, String password)
        {
            Boolean resultat = false;
            try
            {
                IList<RemoteCentreRassemblement> remoteCentreRassemblements = await new ReferentielCentreRassemblementProxy().FindAllAsync(utilisateur, password).ConfigureAwait(false);

                IList<ICentreRassemblement> localCentreRassemblements = await BusinessServices.CentreRassemblementService.GetAsync().ConfigureAwait(false);

                List<ICentreRassemblement> objectsToDelete = new List<ICentreRassemblement>(localCentreRassemblements);
                List<ICentreRassemblement> objectsToUpdate = new List<ICentreRassemblement>();

                if (remoteCentreRassemblements != null)
                {
                    CentreRassemblementConverter converter = new CentreRassemblementConverter();
                    foreach (RemoteCentreRassemblement remoteCentreRassemblement in remoteCentreRassemblements)
                    {
                        ICentreRassemblement localCentreRassemblement = localCentreRassemblements.Where(l => l.IDBdPorc == remoteCentreRassemblement.ID).FirstOrDefault();
                        if (localCentreRassemblement == null)
                        {
                            localCentreRassemblement = BusinessServices.CentreRassemblementService.CreateObject();
                        }
                        else
                        {
                            objectsToDelete.Remove(localCentreRassemblement);
                        }
                        objectsToUpdate.Add(localCentreRassemblement);
                    }

                    converter.UpdateLocalObjects(objectsToUpdate, remoteCentreRassemblements);
                }

                resultat = true;
            }
            catch (Exception)
            {
                resultat = false;
            }
            return resultat;
        }
        #endregion

        /// <summary>
        /// Refreshes the driver's planned routes. The remote route collections are flattened and
        /// converted into routes to save. An offline local route is deleted only when it shares an
        /// ID with a route being saved, has no first collection row and returns a non-null
        /// collection line list. If any step inside the try throws, every delete candidate
        /// collected so far is deleted and false is returned.
        /// </summary>
        async Task<Boolean> UpdateTourneesPrevisionnellesAsync(String idChauffeur, String password)
        {
            Boolean resultat = false;
            List<ITournee> tourneesToDelete = new List<ITournee>();
            List<ITournee> tourneesToUpdate = new List<ITournee>();

            // The latest CreeLe for the login is read before the remote call. Routes created after
            // that point are not compared against it.
            var maxLogin = BusinessServices.TourneeService.GetMaxTourneeByLogin(idChauffeur);
            try
            {
                // When no collection is received, tourneesToUpdate stays empty, so the matching
                // loop below adds nothing and no route is deleted on the normal path.
                IList<RemoteTournee> remoteTournees = await new ChauffeurProxy().FindTourneesByIdAsync(idChauffeur, password).ConfigureAwait(false);
                IList<RemoteTourneeCollecte> remoteTourneetCollectes = new List<RemoteTourneeCollecte>();
                if (remoteTournees != null)
                {

                    foreach (RemoteTournee remoteTournee in remoteTournees)
                    {
                        if (remoteTournee.TourneeCollectes != null)
                        {
                            foreach (RemoteTourneeCollecte remoteTourneetCollecte in remoteTournee.TourneeCollectes)
                            {
                                // Each collection inherits its parent route's creation date,
                                // because the converter and the later comparisons work on CreeLe.
                                remoteTourneetCollecte.CreeLe = remoteTournee.CreeLe;
                                // All collections of all routes are gathered into one list before
                                // a single conversion call.
                                remoteTourneetCollectes.Add(remoteTourneetCollecte);
                            }
                        }
                    }
                    if (remoteTourneetCollectes.Count != 0)
                    {
                        RemoteConverter remoteConverter = new RemoteConverter();
                        // The converter fills tourneesToUpdate from the collections. It is called
                        // only when at least one collection was received.
                        remoteConverter.UpdateLocalObjectsForRemoteTourneeCollecte(tourneesToUpdate, remoteTourneetCollectes);
                    }
                }

                // Only the routes belonging to this login are examined.
                IList<ITournee> tourneesInDb = BusinessServices.TourneeService.GetTourneesFilteredByLogin(idChauffeur);
                foreach (ITournee tournee in tourneesInDb)
                {
                    // A route is a delete candidate only when it was created offline and its
                    // CreeLe differs from the latest value recorded for this login. The latest
                    // route for the login is always kept.
                    if ((tournee.CreeLe != maxLogin) && (tournee.OffLine == true))
                    {
                        tourneesToDelete.Add(tournee);
                    }
                }
 
                List<ITournee> finalListUpdate = new List<ITournee>();
                List<ITournee> finalListDelete = new List<ITournee>();

                // For example, routes to update with IDs {5, 7} and delete candidates {5, 9} give
                // finalListDelete {5}, so route 9 stays.
                foreach (ITournee tour in tourneesToUpdate)
                {
                    finalListUpdate.Add(tour);

                    // A delete candidate is kept only when it shares an ID with a route being
                    // updated.
                    foreach (ITournee tour1 in tourneesToDelete)
                    {
                        if (tour.ID == tour1.ID)
                        {
                            finalListDelete.Add(tour1);
                        }
                    }
                }

                // Routes are saved before any deletion is attempted.
                await BusinessServices.TourneeService.SaveObjectsAsync(finalListUpdate).ConfigureAwait(false);

                List<ITournee> finalListDelete2 = new List<ITournee>();

                foreach (ITournee i in finalListDelete)
                {
                    // A route that still has a first collection row is not deleted.
                    ITourneeCollecte toDelete = BusinessServices.TourneeCollecteService.GetFirstByTourneeId(i.ID);

                    if (toDelete == null)
                    {
                        finalListDelete2.Add(i);
                    }
                }

                foreach (ITournee tour1 in new List<ITournee>(finalListDelete2))
                {
                    // A route is removed from the final list when GetByTourneeId returns null,
                    // while an empty list keeps it. The loop walks a copy, so removing items is
                    // allowed.
                    IList<ILigneTourneeCollecte> toDelete = BusinessServices.LignetourneeCollecteService.GetByTourneeId(tour1.ID);

                    if (toDelete == null)
                    {
                        finalListDelete2.Remove(tour1);
                    }
                }

                // Only the routes that passed both checks are deleted.
                await BusinessServices.TourneeService.DeleteObjectsAsync(finalListDelete2).ConfigureAwait(false);

                resultat = true;
            }
            catch (Exception)
            {
                // When any step fails, every candidate found so far is deleted, without the
                // collection-row checks done on the normal path.
                List<ITournee> finalListDelete = new List<ITournee>();
                // The failure path uses the raw candidate list, which is empty if the failure came
                // before the offline scan. An exception from this delete call itself propagates
                // out of the method.
                finalListDelete = tourneesToDelete;
                await BusinessServices.TourneeService.DeleteObjectsAsync(finalListDelete).ConfigureAwait(false);


                resultat = false;
            }
            return resultat;
        }
        #endregion

        #region Questionnaire Audit 

        /// <summary>
        /// Refreshes the order linked to an audit step in two independent phases. First it asks the
        /// order service to update the local order found through the step. Then, when the local
        /// model has a loading site, it fetches the order from the server, keeps one step per
        /// status and type and one copy of each defect, saves them as new step and defect rows, and
        /// stamps the refresh time on the sites. Each phase logs and swallows its own exceptions,
        /// and the method returns the step's local order or null.
        /// </summary>
        async Task<IBonEnlevement> UpdateBonEnlevement(string utilisateur, string password, IEtape etape)
        {
            IBonEnlevement result = null;
            // The null-conditional chain lets the start metric log NULL for a missing step or
            // order instead of throwing.
            MobileLogAccessor.LogMetric("Synchronisation.AuditBE.Start", 0, new Dictionary<string, string> { { @"idSite", etape?.Idsite.ToString() ?? "NULL" }, { @"idBE", etape?.BonembarquementBe?.ID.ToString() ?? "NULL" } });
            bool beFoundLocallyAndUpdated = false;
            int beID = 0;

            try
            {
                if (etape != null)
                {
                    if (etape.BonembarquementBe != null)
                    {
                        result = etape.BonembarquementBe;

                        // beID stays 0 when the step or its order is missing, and 0 is then the ID
                        // requested from the server below.
                        beID = result?.BeId ?? 0;
                        MobileLogAccessor.LogMetric("Synchronisation.AuditBE.ExistsLocally", 0, new Dictionary<string, string> { { @"idSite", etape?.Idsite.ToString() ?? "NULL" }, { @"idBE", beID.ToString() } });
                        // On synchronise les bons d'enlèvement mais pas l'entièreté de ses informations car ici peu utile.
                        IBonEnlevement beFound = await
                            BusinessServices.BonEnlevementService.UpdateBonEnlevementNonTerminesAsync(etape.Idsite, beID,
                                        utilisateur, password).ConfigureAwait(false);
                        // The service result only sets beFoundLocallyAndUpdated for logging.
                        // result keeps the order taken from the step.
                        if (null != beFound)
                        {
                            beFoundLocallyAndUpdated = true;
                            MobileLogAccessor.LogMetric("Synchronisation.AuditBE.ExistsLocallyUpdated", 0, new Dictionary<string, string> { { @"idSite", etape?.Idsite.ToString() ?? "NULL" }, { @"idBE", beID.ToString() } });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MobileLogAccessor.LogMessage("Synchronisation.AuditBE.UpdateLocalyKO");
                MobileLogAccessor.LogException(e);
            }

            // This second block runs even when the local update above failed, because that failure
            // is only logged.
            try
            {
                // On va essayer de re-synchroniser le BE qu'il soit localement ou pas.
                if (ModelBusiness.Current.LocalModel.SiteChargement != null)
                {
                    // This phase runs whether or not the order exists locally. beID is the remote
                    // order ID read from the step, or 0.
                    MobileLogAccessor.LogMetric("Synchronisation.AuditBE.Remote.Start", 0, new Dictionary<string, string> { { @"idBE", beID.ToString() } });
                    RemoteBonEnlevement rbe = await new BonEnlevementProxy().FindByIdAsync(beID, utilisateur, password).ConfigureAwait(false);

                    // When the server returns no order, only the loading site's refresh time is
                    // stamped and saved, and the method returns null.
                    if (rbe == null)
                    {
                        // With no remote order, only the current loading site's refresh time is
                        // saved. The site found through the order is not looked up.
                        ModelBusiness.Current.LocalModel.SiteChargement.RafraichissementLe = DateTime.Now;
                        await BusinessServices.SiteService.SaveAsync(ModelBusiness.Current.LocalModel.SiteChargement).ConfigureAwait(false);
                        MobileLogAccessor.LogMetric("Synchronisation.AuditBE.Sauvegarde.BE", 0, new Dictionary<string, string> { { @"idBE", beID.ToString() } });
                        return null;
                    }
                    // The site that owns the remote order is looked up by the order's ID and may
                    // be null. Its refresh time is saved at the end only when it is found.
                    BusinessObject.Interface.ISiteChargement site = BusinessServices.SiteService.GetSiteChargementByBonEnlevementId(rbe.IDBonEnlevement);
                    // The rebuilt order reads numBonEnleve from etape.BonembarquementBe, so this
                    // path expects the step and its order to be set.
                    BonEnlevement be = new BonEnlevement { ID = rbe.IDBonEnlevement, RefresLe = rbe.RefresLe, ChangementLe = DateTime.Now, numBonEnleve = etape.BonembarquementBe.numBonEnleve, SiteChargement = ModelBusiness.Current.LocalModel.SiteChargement };

                    // These steps and defects are new objects built from the remote data and
                    // linked to the new order object be. be itself is not passed to any save call
                    // here.
                    var listeEtapes = new List<Etape>();

                    // There are two copies of the remote steps: one walked by both loops, and one
                    // from which the superseded steps are removed.
                    List<RemoteEtape> validListRemoteEtape = new List<RemoteEtape>(rbe.Etapes);
                    List<RemoteEtape> duplicateListRemoteEtape = new List<RemoteEtape>(rbe.Etapes);

                    // Both loops walk a copy of the list, so removing items from
                    // duplicateListRemoteEtape does not change the list being enumerated.
                    foreach (RemoteEtape etapeDistante in validListRemoteEtape)
                    {
                        foreach (RemoteEtape etapeDist in validListRemoteEtape)
                        {
                            // When remote steps with different BonembarquementID share the same
                            // status and type, only the most recently modified one is kept. For
                            // example, two "loaded" steps modified at 10:00 and 11:00 leave only
                            // the 11:00 one.
                            if ((etapeDistante.BonembarquementID != etapeDist.BonembarquementID) && (etapeDistante.Statut == etapeDist.Statut) && (etapeDistante.Type == etapeDist.Type))
                            {
                                // The comparison is strict, so two matching steps with the same
                                // ModifieLe are both kept. With three matching steps at 9:00,
                                // 10:00 and 11:00, the 9:00 and 10:00 steps are removed.
                                if (etapeDistante.ModifieLe > (etapeDist.ModifieLe))
                                {
                                    duplicateListRemoteEtape.Remove(etapeDist);
                                }
                            }
                        }
                    }

                    // Each kept remote step becomes a new Etape on the current loading site, with
                    // its status and type mapped by the EtapeConverter helpers.
                    foreach (RemoteEtape etapeDist in duplicateListRemoteEtape)
                    {
                        // The rebuilt steps are marked Sent, carry the current time as ModifieLe,
                        // and are attached to the order rebuilt above.
                        Etape etape1 = new Etape { IDBdPorc = etapeDist.ID, Idsite = ModelBusiness.Current.LocalModel.SiteChargement.IDBdPorc, ModifieLe = DateTime.Now, SendStatus = ESendStatus.Sent, Statut = EtapeConverter.UpdateIOEtapeStatut(etapeDist.Statut), TypeEtape = EtapeConverter.UpdateIOEtapeType(etapeDist.Type), BonembarquementBe = be };
                        listeEtapes.Add(etape1);
                    }

                    // Défauts présents sur le BE
                    var listeDefauts = new List<Defaut>();
                    // The defects use the same two-copy pattern as the steps.
                    List<RemoteDefaut> validDefautList = new List<RemoteDefaut>(rbe.Defauts);
                    List<RemoteDefaut> duplicateDefautList = new List<RemoteDefaut>(rbe.Defauts);

                    foreach (RemoteDefaut defautDistant in validDefautList)
                    {
                        foreach (RemoteDefaut defautDist in validDefautList)
                        {
                            if ((defautDistant.BonembarquementID != defautDist.BonembarquementID) && (defautDistant.Code == defautDist.Code) && (defautDistant.Designation == defautDist.Designation) && (defautDistant.Lettre == defautDist.Lettre))
                            {
                                // When two remote defects from different orders share the same
                                // code, designation and letter, the copy flagged AFaireMaintenant
                                // is dropped in favour of the one that is not.
                                if (!defautDistant.AFaireMaintenant && defautDist.AFaireMaintenant)
                                {
                                    // For example, defect X from order 1 not flagged and X from
                                    // order 2 flagged leave only the order 1 copy. If both copies
                                    // are flagged, or neither is, both are kept.
                                    duplicateDefautList.Remove(defautDist);
                                }
                            }
                        }
                    }

                    foreach (RemoteDefaut defaut in duplicateDefautList)
                    {
                        // Each kept remote defect is copied field by field onto a new Defaut
                        // attached to the rebuilt order.
                        Defaut def = new Defaut { IDBdPorc = defaut.ID, Code = defaut.Code, Designation = defaut.Designation, Lettre = defaut.Lettre, RegleEtat = defaut.RegleEtat, AFaireMaintenant = defaut.AFaireMaintenant, BonembarquementBe = be };
                        listeDefauts.Add(def);
                    }

                    MobileLogAccessor.LogMetric("Synchronisation.AuditBE.Remote.AddedEtapes", 0, new Dictionary<string, string> { { @"beToUpdate", rbe.BeToUpdate.ToString() }, { @"beKo", rbe.BeKO.ToString() }, { @"idSite", site?.IDBdPorc.ToString() ?? "NULL" }, { @"idBE", beID.ToString() } });
                    // Sauvegarde des étapes du BE
                    await BusinessServices.EtapeService.SaveObjectsAsync(listeEtapes).ConfigureAwait(false);
                    MobileLogAccessor.LogMetric("Synchronisation.AuditBE.Remote.AddedDefauts", 0, new Dictionary<string, string> { { @"beToUpdate", rbe.BeToUpdate.ToString() }, { @"beKo", rbe.BeKO.ToString() }, { @"idSite", site?.IDBdPorc.ToString() ?? "NULL" }, { @"idBE", beID.ToString() } });
                    // Defects are saved after the steps. A failure here leaves the saved steps in
                    // place and skips the refresh stamps.
                    await BusinessServices.DefautService.SaveObjectsAsync(listeDefauts).ConfigureAwait(false);

                    // The current loading site is stamped only after both saves succeed.
                    ModelBusiness.Current.LocalModel.SiteChargement.RafraichissementLe = DateTime.Now;
                    await BusinessServices.SiteService.SaveAsync(ModelBusiness.Current.LocalModel.SiteChargement).ConfigureAwait(false);
                    // The site found through the order is stamped as well, in addition to the
                    // current loading site. The two may be different records.
                    if (site != null)
                    {
                        site.RafraichissementLe = DateTime.Now;
                        await BusinessServices.SiteService.SaveAsync(site).ConfigureAwait(false);
                    }
                    MobileLogAccessor.LogMetric("Synchronisation.AuditBE.Success", 0, new Dictionary<string, string> { { @"BEUpdated", result?.ID.ToString() ?? "NULL" }, { @"idSite", site?.IDBdPorc.ToString() ?? "NULL" }, { @"beToUpdate", rbe.BeToUpdate.ToString() }, { @"beKo", rbe.BeKO.ToString() }, { @"idSiteInRemote", rbe.IDSiteChargement.ToString() }, { @"idBE", beID.ToString() } });
                }
                else
                {
                    if (beFoundLocallyAndUpdated)
                    {
                        MobileLogAccessor.LogMetric("Synchronisation.AuditBE.UpdatedLocallyButNoSiteChargement", 0, new Dictionary<string, string> { { @"idSite", etape?.Idsite.ToString() ?? "NULL" }, { @"idBE", beID.ToString() } });
                    }
                    else
                    {
                        MobileLogAccessor.LogMetric("Synchronisation.AuditBE.KO.NoSiteChargementNOBeFound", 0, new Dictionary<string, string> { { @"idSite", etape?.Idsite.ToString() ?? "NULL" }, { @"idBE", beID.ToString() } });
                    }
                }
            }
            catch (Exception e)
            {
                MobileLogAccessor.LogMessage("Synchronisation.AuditBE.Remote.UpdateRemoteKO");
                MobileLogAccessor.LogException(e);
            }
            // The returned order is the one from the step, not the object rebuilt from the server.
            // It is null when the step or its order is missing, and the early return above also
            // gives null.
            return result;
        }



        #endregion

        #region ForceSynchronize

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
            // The site list comes from a fresh refresh with the caller's credentials. Only its
            // count decides whether the site is synchronised.
            IList<ISite> sites = await UpdateSites(utilisateur, password).ConfigureAwait(false);

            if (sites.Count == 1)
            {
                // Registered unconditionally here, so asyncTaskCaller must not be null.
                asyncTaskCaller.RegisterAsyncTask(this);

                return await SynchronizeSiteAsync(site, sites.FirstOrDefault(), utilisateur, password).ConfigureAwait(false);
            }

            return false;
        }
        #endregion
    }
}
