/*
 * Starts or resumes a local audit for a questionnaire from server data. SaveAudit sends the
 * questionnaire identifiers and the user's parameter values through CheckUtils and reads the JSON
 * answer. Depending on its "encours", "cv", "acces_preaudit" and "histo" sections, it asks the
 * user questions and calls GetCvAudit, GetPreAudit or GetAudit to download an audit, or creates a
 * blank audit when none of them applies. Each download helper logs in with the stored identifier
 * and the decrypted password, then saves the audit before its child rows so those rows can take
 * its ID. The other methods stand apart: a parameter search, a fixed deletion of responses, and
 * de-duplication of questionnaires by code and version.
 */
using Demat.Business.BusinessObject;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface.Audit;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Messaging;
using Valderel.Core.Async;
using Valderel.Core.Navigation;
using Newtonsoft.Json.Linq;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.ViewModel.Utils
{
    public static class StartAuditUtils
    {
        /// <summary>
        /// Reads the stored identifier and password from settings and decrypts the password, then
        /// passes both to the parameter search web service with the URL and the search criterion.
        /// The service result is returned unchanged, with no checking or error handling here, so
        /// any exception reaches the caller.
        /// </summary>
        public static async Task<IList<Business.BusinessObject.Interface.Audit.IResultParameter>> SearchSomethingAsync(string url, string critere, IAsyncTaskCaller asyncTaskCaller = null)
        {
            String login = BusinessServices.SettingsService.Identifiant;
            String password = BusinessServices.SettingsService.Password;


            // Appel du web Service
            var retour = await WebServices.CheckParametersWebService.SearchParameters(url,
                                                                                  login,
                                                                                  CryptographyUtils.Decrypt(password),
                                                                                  critere,
                                                                                  asyncTaskCaller);
            return retour;
        }



        /// <summary>
        /// Returns true when an audit was created or downloaded. Returns false when a download
        /// helper reported a failure, when the check gave nothing usable, or when an exception was
        /// caught. Any exception inside the try block, including a malformed server answer, is
        /// shown to the user with its message and turned into false.
        /// </summary>
        public static async Task<bool> SaveAudit(Business.BusinessObject.Interface.Audit.IQuestionnaire QuestionnaireItem, ObservableCollection<Parameter> ListeParameters, bool escape_popup = false, IAsyncTaskCaller asyncTaskCaller = null)
        {
            // Stays true unless a download helper returns false; later steps still run after such
            // a failure, so the method can return false even though other steps saved data.
            bool success = true;
            // These flags record which branch has already handled the audit. Any of them being
            // true suppresses the creation of a blank audit at the end.
            bool IsPreAudit = false;
            bool IsResponse = false;
            bool IsReprise = false;
            bool isContreVisite = false;
            bool isOldVersion = false;
            string json = "";
            string idAudit = null;
            string note = null;

            try
            {
                // The dictionary is both the request payload and the list of keys later looked up
                // in the answer. Dictionary.Add throws on a duplicate key, so a parameter whose
                // Nom equals "IdQuestionnaire", "CodeQuestionnaire", "SaveState" or another
                // parameter's name ends in the catch block. A null Value fails on Trim the same
                // way.
                var degreAutorise = new Dictionary<string, string>();
                degreAutorise.Add("IdQuestionnaire", QuestionnaireItem.IDBdPorc);
                degreAutorise.Add("CodeQuestionnaire", QuestionnaireItem.CodeQuestionnaire);
                degreAutorise.Add("SaveState", "true");

                foreach (var item in ListeParameters)
                {
                    degreAutorise.Add(item.Nom, item.Value.Trim());
                }

                var jsonString = await CheckUtils.CheckParametersAsync(degreAutorise, asyncTaskCaller);

                // JObject.Parse throws on anything other than a JSON object, including an empty
                // string, and the catch block then reports it.
                var jsonObject = JObject.Parse(jsonString);

                JObject o2 = jsonObject.ToObject<JObject>();

                string libelle_degre = null;
                // For every request key that also appears in the answer, the first array entry is
                // checked for a true "param_principal_audit". When several keys qualify, the one
                // visited last sets the label and json. The (bool) cast throws if that property is
                // missing. Example: an entry with param_principal "12" and param_libelle "North"
                // flagged true gives libelle_degre "12 - North" and json "12".
                foreach (var item in degreAutorise)
                {
                    if (o2[item.Key] != null && (bool)o2[item.Key][0]["param_principal_audit"]
                        )
                    {
                        libelle_degre = o2[item.Key][0]["param_principal"]?.ToString() + " - " + o2[item.Key][0]["param_libelle"]?.ToString();
                        json = (string)o2[item.Key][0]["param_principal"];
                    }
                }

                string idAudit_degre_interdit = null;
                // When present, this id replaces the default IDBdPorc of "0" on the blank, cv or
                // pre-audit audit; GetAudit overwrites its own value only when this is non-empty.
                if (o2["Audit"] != null && o2["Audit"]["Id"] != null)
                {
                    idAudit_degre_interdit = (String)o2["Audit"]["Id"];
                }


                //En cours
                if (o2["encours"] != null && !String.IsNullOrEmpty((string)o2["encours"][0]["Date"]) && !String.IsNullOrEmpty((string)o2["encours"][0]["IdUtilisateur"]))
                {
                    var date = (string)o2["encours"][0]["Date"];
                    var iduser = (string)o2["encours"][0]["IdUtilisateur"];

                    var resultQuestion = await MessageService.Instance.AskQuestionAsync(QuestionType.OKCancel, string.Format(ViewModel.Properties.Resources.InfoAuditSimultane, date, iduser));

                    // Either OK or Cancel sets IsReprise, which then skips the "histo" step and
                    // the creation of a blank audit.
                    if (resultQuestion == QuestionResult.OK || resultQuestion == QuestionResult.Cancel)
                    {
                        IsReprise = true;
                    }
                }

                //CV
                if (o2["cv"] != null)
                {
                    var date = (string)null;
                    var idAuditToRecup = (string)null;

                    if (!String.IsNullOrEmpty((string)o2["cv"][0]["Date"]))
                    {
                        date = (string)o2["cv"][0]["Date"];
                    }

                    if (!String.IsNullOrEmpty((string)o2["cv"][0]["IdAudit"]))
                    {
                        idAuditToRecup = (string)o2["cv"][0]["IdAudit"];
                    }


                    var resultQuestion = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, string.Format(Resources.InfoAccesCv, date));
                    // Yes downloads the audit through GetCvAudit and sets IsResponse, which also
                    // skips the pre-audit step. No leaves every flag unchanged, so later sections
                    // are still considered. Any other answer sets IsReprise, which suppresses the
                    // "histo" step and the blank creation.
                    if (resultQuestion == QuestionResult.Yes)
                    {
                        IsResponse = true;
                        var result = await GetCvAudit(QuestionnaireItem, idm: json, idQuestionnaire: QuestionnaireItem.IDBdPorc, parametres: jsonString, idBdPorcAudit: idAudit_degre_interdit, IdAuditToRecup: idAuditToRecup, nom: libelle_degre, asyncTaskCaller: asyncTaskCaller);
                        if (!result) success = false;
                    }
                    else if (resultQuestion != QuestionResult.No)
                    {
                        IsReprise = true;
                    }

                    idAuditToRecup = null;
                }

                //Pré audit
                if (!IsResponse && o2["acces_preaudit"] != null && (bool)o2["acces_preaudit"])
                {

                    var resultQuestion = QuestionResult.Yes;
                    // With escape_popup the question is not asked and the result stays Yes, so the
                    // pre-audit is downloaded directly.
                    if (!escape_popup)
                    {
                        resultQuestion = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, String.Format(Resources.InfoAccesPreAudit));
                    }

                    if (resultQuestion == QuestionResult.Yes || escape_popup)
                    {
                        IsPreAudit = true;
                        var result = await GetPreAudit(QuestionnaireItem, idm: json, idQuestionnaire: QuestionnaireItem.IDBdPorc, parametres: jsonString, idBdPorcAudit: idAudit_degre_interdit, nom: libelle_degre, asyncTaskCaller: null);
                        if (!result) success = false;
                    }
                    else if (resultQuestion != QuestionResult.No)
                    {
                        IsReprise = true;
                    }
                }

                //Audit en cours
                if (!IsReprise && o2["histo"] != null && !String.IsNullOrEmpty((string)o2["histo"][0]["IdAudit"]))
                {

                    var date = (string)o2["histo"][0]["Date"];
                    idAudit = (String)o2["histo"][0]["IdAudit"];
                    var iduser = (string)o2["histo"][0]["IdUtilisateur"];
                    if (!String.IsNullOrEmpty((string)o2["histo"][0]["Note"]))
                        note = (String)o2["histo"][0]["Note"];
                    var messageConfirmationRep = string.Format(Resources.RecuperationInfoAudit, date, iduser);

                    // The string check guards the (bool) cast against a missing or empty
                    // "OldVersion". When it is true, the alternative message is shown and the
                    // questionnaire's IDBdPorc is sent to GetAudit as the new questionnaire;
                    // otherwise null is sent.
                    if (!String.IsNullOrEmpty((string)o2["histo"][0]["OldVersion"]) && (bool)o2["histo"][0]["OldVersion"]
                    )
                    {
                        isOldVersion = true;
                        messageConfirmationRep = string.Format(Resources.RecuperationInfoOldAudit, date, iduser);
                    }


                    var reprendreAudit = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, messageConfirmationRep);

                    // Only Yes downloads. Any other answer leaves IsReprise false, so a blank
                    // audit is created below unless another flag is set.
                    if (reprendreAudit == QuestionResult.Yes)
                    {
                        IsReprise = true;
                        var idBdPorc = (string)null;
                        if (isOldVersion)
                        {
                            idBdPorc = QuestionnaireItem.IDBdPorc;
                        }

                        var result = await GetAudit(QuestionnaireItem, idAudit: idAudit, json_parametres_local: jsonString, job: o2, newQuestionnaire: idBdPorc, note: note, newAuditId: idAudit_degre_interdit, asyncTaskCaller: null);
                        if (!result) success = false;
                    }
                }
                // A blank audit is created only when the check returned text and no branch above
                // handled the audit. It starts in progress (EnCours 1) at 0% progress, owned by
                // the current identifier, and keeps the raw check JSON as its parameters.
                if (!String.IsNullOrEmpty(jsonString) && !IsReprise && !IsResponse && !IsPreAudit && !isContreVisite)
                {
                    var newAudit = BusinessServices.AuditService.CreateObject();

                    newAudit.DateCreation = DateTime.Now;
                    // "0" is kept unless the answer's "Audit" section gave an id.
                    newAudit.IDBdPorc = "0";
                    newAudit.IdQuestionnaire = QuestionnaireItem.ID;
                    newAudit.Parametres = jsonString;
                    newAudit.EnCours = 1;
                    newAudit.Utilisateur = BusinessServices.SettingsService.Identifiant;
                    newAudit.AvancementPourcentage = "0%";
                    newAudit.Avancement = 0;
                    newAudit.IsPlanActionByQuestion = 1;
                    newAudit.HideBackgroundRecap = 0;
                    newAudit.Nom = libelle_degre;
                    newAudit.DateRecuperation = null;

                    if (!String.IsNullOrEmpty(idAudit_degre_interdit))
                    {
                        newAudit.IDBdPorc = idAudit_degre_interdit;
                    }

                    await BusinessServices.AuditService.SaveAsync(newAudit);
                }

                else if (isContreVisite || IsReprise || IsPreAudit || IsResponse)
                {

                }
                else
                {
                    // Reached only with an empty jsonString and no branch taken; the user is told
                    // the audit could not be created.
                    await MessageService.Instance.DisplayErrorMessageAsync(Resources.ImpossibleCreerAudit, Resources.Erreur);
                    return false;
                }
                // When a branch handled the audit, nothing more is done here, and success carries
                // any download failure.
                return success;
            }
            catch (Exception e)
            {
                await MessageService.Instance.DisplayErrorMessageAsync(e.Message, Resources.Erreur);
                return false;
            }
        }

        /// <summary>
        /// Downloads the audit identified by IdAuditToRecup for the given questionnaire and stores
        /// it as a new local audit at the "CONTRE_VISITE" step, linked to that audit as its parent.
        /// A null result, or one without any UtilisateurReponses, shows the import error and
        /// returns false without saving anything.
        /// </summary>
        public static async Task<bool> GetCvAudit(Business.BusinessObject.Interface.Audit.IQuestionnaire QuestionnaireItem, String idm, string idQuestionnaire = null, string parametres = null, string idBdPorcAudit = null, string IdAuditToRecup = null, string nom = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            String login = BusinessServices.SettingsService.Identifiant;
            String password = BusinessServices.SettingsService.Password;

            var resultat = await WebServices.AuditWebService.GetCvAuditAsync(login,
                                                                                                       CryptographyUtils.Decrypt(password),
                                                                                                       IdAuditToRecup,
                                                                                                       idQuestionnaire,
                                                                                                       asyncTaskCaller);
            if (resultat == null || (resultat.UtilisateurReponses.Count <= 0))
            {
                await MessageService.Instance.DisplayErrorMessageAsync(ViewModel.Properties.Resources.ErreurImportation, ViewModel.Properties.Resources.Erreur);
                return false;
            }
            else
            {
                resultat.DateCreation = DateTime.Now;
                // Same default as a blank audit: "0" unless SaveAudit found an id in the answer's
                // "Audit" section.
                if (string.IsNullOrEmpty(idBdPorcAudit))
                {
                    resultat.IDBdPorc = "0";
                }
                else
                {
                    resultat.IDBdPorc = idBdPorcAudit;
                }

                resultat.IdQuestionnaire = QuestionnaireItem.ID;
                resultat.Parametres = parametres;
                resultat.EnCours = 1;
                resultat.Etape = "CONTRE_VISITE";
                resultat.Utilisateur = BusinessServices.SettingsService.Identifiant;
                resultat.AvancementPourcentage = "0%";
                resultat.Avancement = 0;
                resultat.IsPlanActionByQuestion = 1;
                resultat.HideBackgroundRecap = 0;
                resultat.Nom = nom;

                // An empty IdAuditToRecup is normalised to null for the parent link.
                if (string.IsNullOrEmpty(IdAuditToRecup))
                {
                    resultat.IDBdPorcAuditParent = null;
                }
                else
                {
                    resultat.IDBdPorcAuditParent = IdAuditToRecup;
                }
                resultat.DateRecuperation = null;

                // The audit is saved before its responses because each response takes resultat.ID
                // as its AuditId. Reversing the order would link them with whatever ID the object
                // held before the save.
                await BusinessServices.AuditService.SaveAsync(resultat);
                foreach (var utilisateurReponse in resultat.UtilisateurReponses)
                {
                    utilisateurReponse.AuditId = resultat.ID;

                    await BusinessServices.UtilisateurReponseService.SaveAsync(utilisateurReponse);

                }

                return true;
            }
        }

        /// <summary>
        /// Downloads the pre-audit for idm and the questionnaire and stores it like a newly started
        /// audit. Unlike GetCvAudit, it accepts a result with no responses as long as it carries at
        /// least one server message. Only a null result, or one with neither, is rejected with the
        /// import error.
        /// </summary>
        public static async Task<bool> GetPreAudit(Business.BusinessObject.Interface.Audit.IQuestionnaire QuestionnaireItem, String idm, string idQuestionnaire = null, string parametres = null, string idBdPorcAudit = null, string nom = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            String login = BusinessServices.SettingsService.Identifiant;
            String password = BusinessServices.SettingsService.Password;

            var resultat = await WebServices.AuditWebService.GetPreAuditAsync(login,
                                                                                                       CryptographyUtils.Decrypt(password),
                                                                                                       idm,
                                                                                                       idQuestionnaire,
                                                                                                       asyncTaskCaller);
            if (resultat == null || (resultat.UtilisateurReponses.Count <= 0 && resultat.MessageServeurs.Count <= 0))
            {
                await MessageService.Instance.DisplayErrorMessageAsync(ViewModel.Properties.Resources.ErreurImportation, ViewModel.Properties.Resources.Erreur);
                return false;
            }
            else
            {
                resultat.DateCreation = DateTime.Now;
                if (string.IsNullOrEmpty(idBdPorcAudit))
                {
                    resultat.IDBdPorc = "0";
                }
                else
                {
                    resultat.IDBdPorc = idBdPorcAudit;
                }

                resultat.IdQuestionnaire = QuestionnaireItem.ID;
                resultat.Parametres = parametres;
                resultat.EnCours = 1;
                resultat.Utilisateur = BusinessServices.SettingsService.Identifiant;
                resultat.AvancementPourcentage = "0%";
                resultat.Avancement = 0;
                resultat.IsPlanActionByQuestion = 1;
                resultat.HideBackgroundRecap = 0;
                resultat.Nom = nom;
                resultat.DateRecuperation = null;


                // Saving the audit first makes its ID available to both child lists. Responses and
                // server messages are then saved one by one, so a failure part-way leaves the
                // audit and the earlier rows stored.
                await BusinessServices.AuditService.SaveAsync(resultat);
                foreach (var utilisateurReponse in resultat.UtilisateurReponses)
                {
                    utilisateurReponse.AuditId = resultat.ID;

                    await BusinessServices.UtilisateurReponseService.SaveAsync(utilisateurReponse);

                }
                foreach (var messageServeur in resultat.MessageServeurs)
                {
                    messageServeur.AuditId = resultat.ID;

                    await BusinessServices.MessageServeurService.SaveAsync(messageServeur);

                }

                return true;
            }
        }

        /// <summary>
        /// Downloads an existing audit by idAudit and stores it locally with the current login, the
        /// previous note and the locally checked parameters. newQuestionnaire is null unless
        /// SaveAudit found an old version. Unlike the other two helpers, this one keeps the
        /// server's creation date, progress and state.
        /// </summary>
        public static async Task<bool> GetAudit(Business.BusinessObject.Interface.Audit.IQuestionnaire QuestionnaireItem, String idAudit, String json_parametres_local, JObject job, string newQuestionnaire = null, string note = null, string newAuditId = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            string login = BusinessServices.SettingsService.Identifiant;
            string password = BusinessServices.SettingsService.Password;

            var resultat = await WebServices.AuditWebService.GetAuditAsync(login,
                                                                                                     CryptographyUtils.Decrypt(password),
                                                                                                     idAudit,
                                                                                                     newQuestionnaire,
                                                                                                     asyncTaskCaller);

            // A null result, or one with no responses, shows the import error and returns false;
            // nothing is saved in that case.
            if (resultat != null && resultat.UtilisateurReponses.Count > 0)
            {
                resultat.Utilisateur = login;
                resultat.AncienneNote = note;
                resultat.Parametres = json_parametres_local;
                // The server's IDBdPorc is kept unless SaveAudit found an id in the "Audit"
                // section.
                if (!String.IsNullOrEmpty(newAuditId))
                {
                    resultat.IDBdPorc = newAuditId;
                }

                await BusinessServices.AuditService.SaveAsync(resultat);

                foreach (var utilisateurReponse in resultat.UtilisateurReponses)
                {
                    utilisateurReponse.AuditId = resultat.ID;
                    await BusinessServices.UtilisateurReponseService.SaveAsync(utilisateurReponse);
                }
            }
            else
            {
                await MessageService.Instance.DisplayErrorMessageAsync(ViewModel.Properties.Resources.ErreurImportation, ViewModel.Properties.Resources.Erreur);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes, for the audit with this local id, the responses to a fixed set of 14 question
        /// codes: FE2-1 to FE2-9, FE4-1, FE4-2 and FE5-1 to FE5-3. Each code is looked up and
        /// deleted in turn. A SQLiteException stops the sequence at that code and returns false,
        /// leaving the remaining codes unprocessed. Exceptions of any other type reach the caller.
        /// </summary>
        public static async Task<bool> DeleteReponseFeuilleEngagement(int idAudit, IAsyncTaskCaller asyncTaskCaller = null)
        {
            try
            {
                var feq21 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-1");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq21);

                var feq22 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-2");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq22);

                var feq23 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-3");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq23);

                var feq24 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-4");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq24);

                var feq25 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-5");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq25);

                var feq26 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-6");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq26);

                var feq27 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-7");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq27);

                var feq28 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-8");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq28);

                var feq29 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE2-9");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq29);

                var feq41 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE4-1");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq41);

                var feq42 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE4-2");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq42);

                var feq51 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE5-1");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq51);

                var feq52 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE5-2");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq52);

                var feq53 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(idAudit, "FE5-3");
                await BusinessServices.UtilisateurReponseService.DeleteAsync(feq53);
                return true;
            }
            catch (SQLiteException e)
            {
                return false;
            }

        }

        /// <summary>
        /// Keeps ListeQuestionnaireUnique to one questionnaire per CodeQuestionnaire and returns
        /// the same collection after changing it in place. A new code is always added. For a known
        /// code, the incoming questionnaire replaces the stored one when its Version is equal or
        /// higher; otherwise the list is left as is. Example: with code A at version 2 stored, A
        /// version 3 removes it and is added with " (v3)" appended, while A version 1 changes
        /// nothing.
        /// </summary>
        public static ObservableCollection<Business.BusinessObject.Interface.Audit.IQuestionnaire> InsertIfNotExist(Business.BusinessObject.Interface.Audit.IQuestionnaire questionnaire, ObservableCollection<Business.BusinessObject.Interface.Audit.IQuestionnaire> ListeQuestionnaireUnique)
        {
            bool inserer = false;
            Business.BusinessObject.Interface.Audit.IQuestionnaire savedQuestionnaire = null;

            foreach (Business.BusinessObject.Interface.Audit.IQuestionnaire item in ListeQuestionnaireUnique)
            {
                if (item.CodeQuestionnaire == questionnaire.CodeQuestionnaire)
                {
                    inserer = true;
                    // If several stored entries share the code, the last one with a lower or equal
                    // version is the one removed.
                    if (questionnaire.Version >= item.Version)
                    {
                        savedQuestionnaire = item;
                    }
                }
            }

            if (!inserer)
            {
                // The version suffix is appended to the incoming object's own Titre, and only when
                // it is added; adding the same object again would append a second suffix.
                questionnaire.Titre = questionnaire.Titre + " (v" + questionnaire.Version + ")";
                ListeQuestionnaireUnique.Add(questionnaire);
            }
            else
            {
                if (savedQuestionnaire != null)
                {
                    ListeQuestionnaireUnique.Remove(savedQuestionnaire); // Retirer l'ancien qu'on a sauvegardé juste avant pour le remplacer par le nouveau va suivre
                    questionnaire.Titre = questionnaire.Titre + " (v" + questionnaire.Version + ")";
                    ListeQuestionnaireUnique.Add(questionnaire);
                }
            }
            return ListeQuestionnaireUnique;
        }
    }
}
