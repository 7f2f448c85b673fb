/*
 * Checks and publishes audits. VerificationReponses walks the non-addon pages, works out which
 * questions are shown from their display conditions and the audit's saved answers, and returns the
 * code of a shown, required question that has no answer, or an empty string. UpdateResultat runs
 * only in the DematVerrat module; it reuses that check, reads a few coded answers to set
 * isFicheDeclassee, and stores the outcome as FicheVisible and FicheValidated settings.
 * PublishAuditAsync asks for confirmation, runs the same check, serializes the audit with its
 * answers and sends it. Its finally block then saves the audit through EnregistrerAuditAsync and
 * navigates according to the three-state Envoye flag.
 */
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ViewModels.Audit;
using GalaSoft.MvvmLight.Ioc;
using Valderel.Core.Navigation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.ViewModel.Utils
{
    /// <summary>
    /// Stateless helpers; every piece of data comes from the IAudit or view model passed in and
    /// from the BusinessServices and WebServices singletons.
    /// </summary>
    public static class AuditUtils
    {
        #region Methodes Statiques
        #region Public Methodes
        /// <summary>
        /// Returns an empty string when nothing required is missing. The loop writes each
        /// question's Affichee flag as it goes, so calling this also refreshes visibility on the
        /// questionnaire objects.
        /// </summary>
        public static async Task<string> VerificationReponses(IAudit Audit)
        {
            string message = "";

            // With no audit, questionnaire or page list there is nothing to check, and the empty
            // message is returned.
            if (Audit != null && Audit.Questionnaire != null && Audit.Questionnaire.ListePages != null)
            {
                // All saved answers for the audit are loaded once, and every visibility and
                // required-answer test below filters this in-memory list.
                var reponses = await Demat.Business.BusinessService.BusinessServices.UtilisateurReponseService.FindByAudit(Audit.ID);
                await BusinessServices.QuestionService.GetAll();

                // Addon pages are dropped before the loop, so their questions are never checked or
                // made visible here.
                var pages = Audit.Questionnaire.ListePages.Where(page => page.IsAddon != 1).ToList();
                foreach (var page in pages)
                {
                    if (page.IsAddon != 1)
                    {
                        foreach (var q in page.ListeQuestions)
                        {
                            // A question with no display rule is always shown, so only its
                            // required flag matters.
                            if (string.IsNullOrEmpty(q.Display))
                            {
                                q.Affichee = true;

                                // A question counts as answered when any saved answer's
                                // QuestionId, turned to a string, equals the question's IDBdPorc.
                                // Obligatoire of 0 or less means the question is optional.
                                if (q.Affichee && q.Obligatoire > 0 && reponses.Where(r => r.QuestionId.ToString() == q.IDBdPorc).FirstOrDefault() == null)
                                {
                                    message = q.CodeQuestion;
                                    // This break leaves only the loop over questions, and the loop
                                    // over pages goes on. A later page with its own gap will
                                    // overwrite message, so the returned code comes from the last
                                    // page that has a missing answer, and within that page it is
                                    // the first such question.
                                    break;
                                }
                            }
                            else
                            {
                                bool estAffichee = false;
                                // Display holds JSON for a list of groups, each group being a list
                                // of conditions. The question is shown when every condition in at
                                // least one group is met, so the groups combine by OR and the
                                // conditions inside a group by AND.
                                var conditions = JsonConvert.DeserializeObject<ObservableCollection<List<ConditionObject>>>(q.Display);
                                if (conditions.Count > 0)
                                {
                                    // Example: with groups [A, B] and [C], the question is shown
                                    // if A and B both hold, or if C alone holds. Evaluation stops
                                    // at the first group that passes.
                                    foreach (var condition in conditions)
                                    {
                                        bool estValide = true;
                                        // An empty group never clears estValide, so it counts as
                                        // passing and the question is shown.
                                        foreach (var condition2 in condition)
                                        {
                                            bool conditionValide = false;
                                            // A condition is met when the audit has a saved answer
                                            // to condition2.Question whose ReponseId equals
                                            // condition2.Reponse. For a multi-answer question, any
                                            // one matching answer is enough.
                                            var reponsesQuestion = reponses.Where(i => i.QuestionId == condition2.Question).ToList();
                                            if (reponsesQuestion != null && reponsesQuestion.Count > 0)
                                            {
                                                foreach (var reponseAudit in reponsesQuestion)
                                                {
                                                    if (condition2.Question == reponseAudit.QuestionId && condition2.Reponse == reponseAudit.ReponseId)
                                                    {
                                                        conditionValide = true;
                                                    }
                                                }
                                            }

                                            // The first failed condition rejects the whole group,
                                            // and the remaining conditions in it are not checked.
                                            if (!conditionValide)
                                            {
                                                estValide = false;
                                                break;
                                            }
                                        }

                                        if (estValide)
                                        {
                                            estAffichee = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty condition list, such as an empty JSON array, means
                                    // the question has no restriction and is shown.
                                    estAffichee = true;
                                }

                                q.Affichee = estAffichee;
                                // Same required-answer test as for questions without a rule, but
                                // applied to the visibility just worked out. A required question
                                // that is hidden is never reported.
                                if (q.Affichee && q.Obligatoire > 0 && reponses.Where(r => r.QuestionId.ToString() == q.IDBdPorc).FirstOrDefault() == null)
                                {
                                    message = q.CodeQuestion;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Holds either an empty string or one CodeQuestion, which callers show to the user or
            // use to block publishing.
            return message;
        }

        /// <summary>
        /// Returns true when isFicheDeclassee ends up set. In every other module it returns false
        /// and writes nothing.
        /// </summary>
        public static async Task<bool> UpdateResultat(IAudit Audit)
        {
            // Everything below, including the settings writes, depends on this module check.
            if (BusinessServices.SettingsService.ModuleCourant == Module.DematVerrat)
            {
                bool isFicheDeclassee = false;
                try
                {
                    if (Audit != null && Audit.Questionnaire != null && Audit.Questionnaire.ListePages != null)
                    {
                        // The coded answers are read only when no required answer is missing. If
                        // one is missing, the flag stays false, and the else branch at the end
                        // resets the sheet settings.
                        string codeQuestion = await AuditUtils.VerificationReponses(Audit);
                        if (string.IsNullOrEmpty(codeQuestion))
                        {
                            // Only the first saved answer to question code B-1 is used. Its
                            // ReponseId is resolved to the IReponse so that its Valeur can be
                            // compared.
                            var reponsesPorc = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(Audit.ID, "B-1");
                            IReponse reponsePorc = null;
                            if (reponsesPorc != null && reponsesPorc.Count() > 0)
                            {
                                // If B-1 has no answer, reponsePorc stays null and the whole
                                // classification block is skipped.
                                var reponse = await BusinessServices.ReponseService.FindByID(reponsesPorc.First().ReponseId);
                                reponsePorc = reponse;
                            }

                            var reponsesActivite = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(Audit.ID, "B-2");
                            List<string> codesAlerteActivite = new List<string>();
                            // Every answer to B-2 adds its Valeur to the list, so several activity
                            // codes can hold at once. Answers whose ReponseId no longer resolves
                            // are skipped.
                            foreach (IUtilisateurReponse rep in reponsesActivite)
                            {
                                var reponse = await BusinessServices.ReponseService.FindByID(rep.ReponseId);
                                if (reponse != null)
                                {
                                    codesAlerteActivite.Add(reponse.Valeur);
                                }
                            }

                            // The comparison ignores case because Valeur is upper-cased first. A
                            // null Valeur would throw here, and the catch below would absorb it.
                            if (reponsePorc != null && reponsePorc.Valeur.ToUpper() == "OUI")
                            {
                                // For each activity code present (P, V, T), the audit must have at
                                // least one answer returned by FindByQuestionType for the matching
                                // type. No answers for any one of them sets the flag.
                                if (codesAlerteActivite.Contains("P"))
                                {
                                    var reponsesClassePorc = await BusinessServices.UtilisateurReponseService.FindByQuestionType(Audit.ID, "TYPE_PORC", 1);
                                    if (reponsesClassePorc != null && reponsesClassePorc.Count() == 0)
                                    {
                                        isFicheDeclassee = true;
                                    }
                                }

                                // The later checks run only while the flag is still false, so once
                                // one code has set it the remaining queries are skipped.
                                if (codesAlerteActivite.Contains("V") && !isFicheDeclassee)
                                {
                                    var reponsesClasseVerrat = await BusinessServices.UtilisateurReponseService.FindByQuestionType(Audit.ID, "TYPE_VERRAT", 1);
                                    if (reponsesClasseVerrat != null && reponsesClasseVerrat.Count() == 0)
                                    {
                                        isFicheDeclassee = true;
                                    }
                                }

                                if (codesAlerteActivite.Contains("T") && !isFicheDeclassee)
                                {
                                    var reponsesClasseTruie = await BusinessServices.UtilisateurReponseService.FindByQuestionType(Audit.ID, "TYPE_TRUIE", 1);
                                    if (reponsesClasseTruie != null && reponsesClasseTruie.Count() == 0)
                                    {
                                        isFicheDeclassee = true;
                                    }
                                }
                            }
                        }
                    }

                    // When the flag is not set, any answers to FE5-3 are deleted and
                    // FicheValidated is reset to "false". This also happens when a required answer
                    // was missing.
                    if (!isFicheDeclassee)
                    {
                        // The Count property is checked so that DeleteAsync is only called with a
                        // non-empty set.
                        var reponsesFiche = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(Audit.ID, "FE5-3");
                        if (reponsesFiche != null && reponsesFiche.Count > 0)
                        {
                            await BusinessServices.UtilisateurReponseService.DeleteAsync(reponsesFiche);
                        }

                        // UpsertParametrage takes the AuditId and Cle pair, so repeated calls
                        // overwrite one setting rather than adding copies.
                        var parametrageFicheValidee = new ParametrageAudit()
                        {
                            AuditId = Audit.ID,
                            Cle = "FicheValidated",
                            Valeur = "false"
                        };
                        await BusinessServices.ParametrageAuditService.UpsertParametrage(parametrageFicheValidee);
                    }
                }
                catch (Exception) { }

                // This write sits outside the try, so FicheVisible is stored even if a lookup
                // above threw and was swallowed. In that case the flag keeps whatever value it had
                // reached.
                if (isFicheDeclassee)
                {
                    var parametrage = new ParametrageAudit()
                    {
                        AuditId = Audit.ID,
                        Cle = "FicheVisible",
                        Valeur = "true"
                    };
                    await BusinessServices.ParametrageAuditService.UpsertParametrage(parametrage);
                }
                else
                {
                    var parametrage = new ParametrageAudit()
                    {
                        AuditId = Audit.ID,
                        Cle = "FicheVisible",
                        Valeur = "false"
                    };
                    await BusinessServices.ParametrageAuditService.UpsertParametrage(parametrage);
                }

                return isFicheDeclassee;
            }
            else
            {
                // Other modules skip classification and leave the audit's settings untouched.
                return false;
            }
        }

        /// <summary>
        /// Envoye ends as null when nothing was sent (cancel, missing signature, missing answer, or
        /// some web-service errors), true when the server returned a non-empty body, and false on
        /// failure. The finally block saves and navigates based on this value and on errorOccured.
        /// </summary>
        public static async Task PublishAuditAsync(DematSendViewModelBase viewModel, bool goBackIfSuccess = true)
        {
            // Envoye is cleared first so that a result from an earlier attempt cannot steer this
            // run's save or navigation.
            viewModel.Envoye = null;
            bool errorOccured = false;
            viewModel.EnvoiEnCours = true;
            bool needSaveAudit = false;
            try
            {
                try
                {
                    string message = Resources.MessageAvantPublication;
                    // Only the confirmation text depends on the module; the flow is the same for
                    // all.
                    if (BusinessServices.SettingsService.ModuleCourant == Module.MOD_BIOSEC_LAV)
                    {
                        message = Resources.MessageAvantPublicationStationLavage;
                    }

                    // Choosing anything but OK leaves Envoye null. The finally block then saves
                    // nothing and stays on the page.
                    var response = await MessageService.Instance.AskQuestionAsync(QuestionType.OKCancel, message);
                    if (response == QuestionResult.OK)
                    {
                        // LPF questionnaires need the main signature before sending. Without it,
                        // an error is shown and needSaveAudit blocks the rest of the send.
                        if (viewModel.Audit.Questionnaire.TypeQuestionnaire.ToUpper() == "LPF" && viewModel.Audit.Signature == null)
                        {
                            needSaveAudit = true;
                            await MessageService.Instance.DisplayErrorMessageAsync(Resources.OubliSignature);
                        }

                        if (!needSaveAudit)
                        {
                            // The same required-answer check used by UpdateResultat; a returned
                            // code stops the send and is shown to the user.
                            string codeQuestion = await AuditUtils.VerificationReponses(viewModel.Audit);
                            if (string.IsNullOrEmpty(codeQuestion))
                            {
                                AuditAnswerForJson auditAnswerForJson = new AuditAnswerForJson();
                                auditAnswerForJson.IDBdPorc = viewModel.Audit.IDBdPorc;
                                auditAnswerForJson.Parametres = viewModel.Audit.Parametres;
                                auditAnswerForJson.DateCreation = viewModel.Audit.DateCreation;
                                auditAnswerForJson.Nom = viewModel.Audit.Nom;
                                // An empty parent id is sent as null rather than as an empty
                                // string.
                                if (!string.IsNullOrEmpty(viewModel.Audit.IDBdPorcAuditParent))
                                {
                                    auditAnswerForJson.IDBdPorcAuditParent = viewModel.Audit.IDBdPorcAuditParent;
                                }
                                else
                                {
                                    auditAnswerForJson.IDBdPorcAuditParent = null;
                                }
                                auditAnswerForJson.Type = viewModel.Audit.Etape;
                                auditAnswerForJson.Status = "PUBLIE";
                                // int.Parse throws FormatException on a non-numeric questionnaire
                                // id. That exception is handled by the first catch below.
                                auditAnswerForJson.IdQuestionnaire = int.Parse(viewModel.Audit.Questionnaire.IDBdPorc);
                                auditAnswerForJson.Reponses = new List<IUtilisateurReponse>();
                                // Each signature is sent as Base64 text, and only when it holds
                                // bytes; otherwise the field keeps its default.
                                if (viewModel.Audit.Signature != null && viewModel.Audit.Signature.Length > 0)
                                {
                                    auditAnswerForJson.Signature = Convert.ToBase64String(viewModel.Audit.Signature);
                                }
                                if (viewModel.Audit.Signature1 != null && viewModel.Audit.Signature1.Length > 0)
                                {
                                    auditAnswerForJson.Signature1 = Convert.ToBase64String(viewModel.Audit.Signature1);
                                }
                                if (viewModel.Audit.Signature2 != null && viewModel.Audit.Signature2.Length > 0)
                                {
                                    auditAnswerForJson.Signature2 = Convert.ToBase64String(viewModel.Audit.Signature2);
                                }
                                // The answers sent are whatever is saved for the audit at this
                                // moment. A null result sends an empty list.
                                var reponses = await Demat.Business.BusinessService.BusinessServices.UtilisateurReponseService.FindByAudit(viewModel.Audit.ID);
                                if (reponses != null)
                                {
                                    foreach (var reponse in reponses)
                                    {
                                        auditAnswerForJson.Reponses.Add(reponse);
                                    }
                                }

                                string json = JsonConvert.SerializeObject(auditAnswerForJson);
                                var login = BusinessServices.SettingsService.Identifiant;
                                var password = BusinessServices.SettingsService.Password;
                                // The stored password is decrypted only for the duration of this
                                // call and is passed to SendAuditAsync together with the login.
                                password = CryptographyUtils.Decrypt(password);

                                string resultAuditResponse = null;
                                resultAuditResponse = await WebServices.AuditWebService.SendAuditAsync(login, password, json, null, viewModel);
                                // Envoye is reset after the call and becomes true only when the
                                // response body is non-empty. An empty body leaves it null, so
                                // nothing is saved and no navigation happens.
                                viewModel.Envoye = null;
                                JObject auditResponse = null;
                                if (!string.IsNullOrEmpty(resultAuditResponse))
                                {
                                    viewModel.Envoye = true;
                                    auditResponse = JObject.Parse(resultAuditResponse);
                                }
                                if (auditResponse != null)
                                {
                                    // For questionnaire types other than LPF and DA, a score
                                    // message is shown only when the response has both a score and
                                    // a date. LPF and DA only need a date.
                                    if (viewModel.Audit.Questionnaire.TypeQuestionnaire.ToUpper() != "LPF" && viewModel.Audit.Questionnaire.TypeQuestionnaire.ToUpper() != "DA")
                                    {
                                        if (!string.IsNullOrEmpty((string)auditResponse["score"]) && !string.IsNullOrEmpty((string)auditResponse["date"]))
                                        {
                                            await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Resources.MessageApresPublicationBiosec, (string)auditResponse["score"]), Resources.Informations);
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty((string)auditResponse["date"]))
                                        {
                                            await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Resources.MessageApresPublication), Resources.Informations);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Shows the code of the first unanswered required question found,
                                // so the user knows which question to complete.
                                await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Resources.InfoQuestionManquante, codeQuestion), Resources.Erreur);
                            }
                        }
                    }
                }
                catch (FormatException)
                {
                    // Setting errorOccured makes the finally block skip both saving and
                    // navigation.
                    viewModel.Envoye = false;
                    errorOccured = true;
                    await MessageService.Instance.DisplayInfoMessageAsync("Une erreur est survenue.\nLa signature peut-être l'origine du problème. Veuillez la supprimer et réessayer.", Resources.Erreur);
                }
                catch (WebServiceException ex)
                {
                    // Si l'erreur est une erreur fonctionnelle, remettre à jour l'envoyé
                    if (ex.TypeErreur == TypeErreurWebService.Autre)
                    {
                        // errorOccured is not set here, so the finally block still runs. With
                        // TypeErreur Autre, Envoye becomes false and the audit is saved as
                        // EnAttenteEnvoi; for other error types Envoye stays null and nothing is
                        // saved.
                        viewModel.Envoye = false;
                    }
                    await MessageService.Instance.DisplayInfoMessageAsync(Resources.ErreurPublication, Resources.Erreur);
                }
                catch (Exception)
                {
                    // Any other failure is treated like FormatException: marked failed, not saved,
                    // no navigation. These general catch clauses must stay after the more specific
                    // ones.
                    viewModel.Envoye = false;
                    errorOccured = true;
                    await MessageService.Instance.DisplayInfoMessageAsync("Une erreur est survenue.\nVérifier votre connexion internet et réessayer ultérieurement.", Resources.Erreur);
                }
            }
            finally
            {
                // The busy flag is cleared on every path, including cancel and errors.
                viewModel.EnvoiEnCours = false;

                // Only runs for paths without a caught general or format error: success, cancel,
                // validation stops and WebServiceException.
                if (!errorOccured)
                {
                    await EnregistrerAuditAsync(viewModel);
                    // After a successful send, goBackIfSuccess chooses between going back one page
                    // and opening the audit list view.
                    if (viewModel.Envoye != null && (bool)viewModel.Envoye == true)
                    {
                        if (goBackIfSuccess)
                        {
                            viewModel.NavigationService.GoBack();
                        }
                        else
                        {
                            viewModel.NavigationService.Navigate(typeof(IAuditListView));
                        }
                    }
                    else if (viewModel.Envoye != null && viewModel.Envoye == false)
                    {
                        // After a failed send, only DA questionnaires start the background service
                        // and leave the page; other types stay on the page.
                        if (viewModel.Audit.Questionnaire.TypeQuestionnaire.ToUpper() == "DA")
                        {
                            BusinessServices.BackgroundService.Start();
                            viewModel.NavigationService.GoBack();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while Envoye is null, so cancelled or blocked sends leave the stored audit
        /// as it was.
        /// </summary>
        private static async Task EnregistrerAuditAsync(DematSendViewModelBase viewModel)
        {
            if (viewModel.Envoye != null)
            {
                if ((bool)viewModel.Envoye == true)
                {
                    viewModel.Audit.Etat = EtatAudit.PUBLIE;
                    viewModel.Audit.EnCours = 0;

                    // On success, the audit is marked PUBLIE, its EnCours is cleared and it is
                    // deleted along with its children. SaveAsync below then writes the audit
                    // record back with that state.
                    await BusinessServices.AuditService.DeleteWithChildrenAsync(viewModel.Audit);
                }
                else
                {
                    // A failed send keeps the audit and marks it EnAttenteEnvoi.
                    viewModel.Audit.Etat = EtatAudit.EnAttenteEnvoi;
                }

                await BusinessServices.AuditService.SaveAsync(viewModel.Audit);
            }
        }

        /// <summary>
        /// Returns how many answers FindByQuestionType gives back for this audit with these
        /// arguments.
        /// </summary>
        public static async Task<int> CountNc(IAudit Audit)
        {
            // Unlike UpdateResultat, which passes a named type, this call passes an empty type
            // string with the same third argument of 1.
            var reponses = await Demat.Business.BusinessService.BusinessServices.UtilisateurReponseService.FindByQuestionType(Audit.ID, "", 1);
            return reponses.Count();
        }
        #endregion
        #endregion
    }
}
