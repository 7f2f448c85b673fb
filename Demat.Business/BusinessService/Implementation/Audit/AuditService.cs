/*
 * Reads audits through DataService and attaches each one's questionnaire and audit settings. The
 * filtered GetAll overload limits rows to the identifier held by SettingsService. It can also
 * filter by questionnaire type and state. It then computes a completion percentage for each audit
 * by checking each question's display conditions against the audit's saved answers.
 * ChargerDonneesEnfantsAsync must run before that calculation, because it fills the Questionnaire
 * whose pages are walked. Deletion removes answers, server messages and settings rows before the
 * audit itself.
 */
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface.Audit;
using Valderel.Core.Dao;
using Valderel.Core.Navigation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Implementation.Audit
{
    using Audit = Demat.Business.BusinessObject.Implementation.Audit.Audit;

    internal class AuditService : TableServiceBase<IAudit, Audit>, IAuditService
    {
        /// <summary>
        /// Unlike the overload below, this applies no user filter and computes no progress; every
        /// Audit row is returned with its children loaded.
        /// </summary>
        public async Task<IList<IAudit>> GetAll()
        {
            var tmp = await DataService.Instance.GetItemsAsync<Audit, string>().ConfigureAwait(false);

            await ChargerDonneesEnfantsAsync(tmp);

            var cast = tmp.Cast<IAudit>().ToList();

            return cast;
        }
        //Récupère l'ensemble des audits de l'utilisateur en fonction du type de questionnaire et de l'état
        public async Task<IList<IAudit>> GetAll(string type = null, int nb = -1)
        {
            // The four queries differ only in which filters apply: an empty or null type drops the
            // join on Questionnaire, and nb equal to -1 drops the ETAT condition.
            IList<Audit> tmp = null;

            if (!string.IsNullOrEmpty(type))
            {
                if (nb != -1)
                    tmp = await DataService.Instance.QueryAsync<Audit>("SELECT A.* FROM Audit A, Questionnaire Q WHERE A.Utilisateur = ? AND A.IdQuestionnaire = Q.ID AND Q.TypeQuestionnaire = ? AND ETAT = ?", BusinessServices.SettingsService.Identifiant, type, nb).ConfigureAwait(false);
                else
                    tmp = await DataService.Instance.QueryAsync<Audit>("SELECT A.* FROM Audit A, Questionnaire Q WHERE A.Utilisateur = ? AND A.IdQuestionnaire = Q.ID AND Q.TypeQuestionnaire = ?", BusinessServices.SettingsService.Identifiant, type).ConfigureAwait(false);
            }
            else
            {
                if (nb != -1)
                    tmp = await DataService.Instance.QueryAsync<Audit>("SELECT * FROM Audit WHERE Utilisateur = ? AND ETAT = ?", BusinessServices.SettingsService.Identifiant, nb).ConfigureAwait(false);
                else
                    tmp = await DataService.Instance.QueryAsync<Audit>("SELECT * FROM Audit WHERE Utilisateur = ?", BusinessServices.SettingsService.Identifiant).ConfigureAwait(false);
            }

            // Children are loaded first so that audit.Questionnaire.ListePages is available to the
            // progress loop below.
            await ChargerDonneesEnfantsAsync(tmp);

            var cast = tmp.Cast<IAudit>().ToList();

            #region Avancement

            // If a DivideByZeroException occurs, the loop stops, an error message is shown and the
            // list is still returned, so audits after the failing one are left without computed
            // progress.
            try
            {
                foreach (var audit in cast)
                {
                    // Holds the IDBdPorc of every question judged visible in this audit; its size
                    // is the denominator of the percentage.
                    List<string> questionsAffichees = new List<string>();

                    var reponses = await BusinessServices.UtilisateurReponseService.FindByAudit(audit.ID);

                    foreach (var page in audit.Questionnaire.ListePages)
                    {
                        // Pages with IsAddon equal to 1 are skipped entirely, so their questions
                        // neither get Affichee updated nor count toward progress.
                        if (page.IsAddon != 1)
                        {
                            foreach (var question in page.ListeQuestions)
                            {
                                // A question with no Display rule is always visible.
                                if (string.IsNullOrEmpty(question.Display))
                                {
                                    question.Affichee = true;
                                }
                                else
                                {
                                    bool affichee = false;

                                    var resultsAffichageQuestion = new Dictionary<int, bool>();

                                    // Display holds JSON for a list of condition groups; the
                                    // question is shown when at least one group has all its
                                    // conditions satisfied, an OR of ANDs.
                                    var objetAffichageQuestion = JsonConvert.DeserializeObject<ObservableCollection<List<ConditionObject>>>(question.Display);

                                    if (objetAffichageQuestion.Count > 0)
                                    {
                                        foreach (var conditions in objetAffichageQuestion)
                                        {
                                            // A group starts as passing and fails on its first
                                            // condition that has no matching answer.
                                            bool test = true;

                                            foreach (var condition in conditions)
                                            {
                                                bool result = false;

                                                // A condition matches only when some saved answer
                                                // has both the same question ID and the same answer
                                                // ID; a different answer to that question does not
                                                // satisfy it.
                                                var rep = reponses.Where(i => i.QuestionId == condition.Question).ToList();

                                                if (rep != null && rep.Count > 0)
                                                {
                                                    foreach (var rep2 in rep)
                                                    {
                                                        if (condition.Question == rep2.QuestionId)
                                                        {
                                                            if (condition.Reponse == rep2.ReponseId)
                                                            {
                                                                result = true;
                                                            }
                                                        }
                                                    }
                                                }

                                                if (!result)
                                                {
                                                    test = false;
                                                    break;
                                                }
                                            }

                                            // Example: with groups [[q1=a], [q2=b, q3=c]] and
                                            // saved answers q2=b and q3=c, the first group fails
                                            // and the second passes, so the question is shown.
                                            if (test)
                                            {
                                                affichee = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An empty group list means no restriction, so the
                                        // question is shown.
                                        affichee = true;
                                    }

                                    question.Affichee = affichee;
                                }

                                // The Affichee value just computed is kept on the question object
                                // and also decides whether the question counts toward progress.
                                if (question.Affichee)
                                    questionsAffichees.Add(question.IDBdPorc);
                            }
                        }
                    }

                    //Calcul du % d'avancement
                    var reponseSave = await BusinessServices.UtilisateurReponseService.FindByAudit(audit.ID).ConfigureAwait(false);

                    // Answers are read again after the visibility pass; a visible question counts
                    // once, however many answers it has.
                    int nbReponses = 0;

                    foreach (var reponse in questionsAffichees)
                    {
                        // A question counts as answered if it has at least one saved answer,
                        // whatever its value. IDBdPorc must be numeric to match QuestionId.
                        if (reponseSave.Where(r => r.QuestionId == int.Parse(reponse)).Count() > 0)
                        {
                            nbReponses++;
                        }
                    }

                    int avancement = 0;
                    // Integer division truncates: 3 answered out of 7 visible gives 300 / 7 = 42.
                    // When no question is visible, the result stays 0 instead of dividing by zero.
                    if (questionsAffichees.Count > 0)
                        avancement = (nbReponses * 100) / questionsAffichees.Count;

                    decimal resultDecimal = new decimal();

                    // The three progress fields stay consistent: 42 yields "42%", 42 and 0.42,
                    // while zero yields "0%", 0 and 0.
                    if (avancement != 0)
                    {
                        audit.AvancementPourcentage = avancement.ToString() + "%";
                        audit.Avancement = avancement;
                        //Calcul decimal
                        resultDecimal = decimal.Divide(avancement, 100);
                    }
                    else
                    {
                        audit.AvancementPourcentage = "0%";
                        audit.Avancement = 0;
                    }

                    audit.AvancementDecimal = (float)resultDecimal;
                }
            }
            catch (DivideByZeroException)
            {
                await MessageService.Instance.DisplayErrorMessageAsync("Erreur lors du calcul de l'avancement... Réessayez plus tard");
            }

            #endregion

            return cast;
        }

        /// <summary>
        /// Filters by questionnaire code and current user but does not call
        /// ChargerDonneesEnfantsAsync, so Questionnaire and ParametrageAudit are not filled by this
        /// method.
        /// </summary>
        public async Task<IList<IAudit>> GetAuditByQuestionnaire(string CodeQuestionnaire)
        {
            var audits = await DataService.Instance.QueryAsync<Audit>("SELECT Audit.* FROM Audit, Questionnaire WHERE Audit.IdQuestionnaire = Questionnaire.ID AND Questionnaire.CodeQuestionnaire = ? AND Audit.Utilisateur = ?", CodeQuestionnaire, BusinessServices.SettingsService.Identifiant).ConfigureAwait(false);

            return audits.Cast<IAudit>().ToList();
        }

        /// <summary>
        /// Performs two lookups per audit, one for the questionnaire with its children and one for
        /// its audit settings, awaited one after the other.
        /// </summary>
        private async Task ChargerDonneesEnfantsAsync(IList<Audit> Audits)
        {
            foreach (Audit audit in Audits)
            {
                audit.Questionnaire = await BusinessServices.QuestionnaireService.GetByIDWithChildren(audit.IdQuestionnaire);
                audit.ParametrageAudit = await BusinessServices.ParametrageAuditService.GetAllByAuditIdAsync(audit.ID);
            }
        }

        /// <summary>
        /// Behaves like SaveAuditAsync: a null audit is ignored and only the audit itself is passed
        /// to SaveAsync.
        /// </summary>
        public async Task SaveWithChildDataAsync(IAudit audit)
        {
            if (audit != null)
                await SaveAsync(audit).ConfigureAwait(false);
        }

        public async Task SaveAuditAsync(IAudit audit)
        {
            if (audit != null)
                await SaveAsync(audit).ConfigureAwait(false);
        }

        /// <summary>
        /// Suppression avec prise en compte FK ****TOUTES (au cas où)
        /// </summary>
        public async Task DeleteWithChildrenAsync(IAudit audit)
        {
            // Precondition: audit is not null, since its ID is read directly.
            var utilisateurReponses = await BusinessServices.UtilisateurReponseService.FindByAudit(audit.ID);
            var messagesServeur = await BusinessServices.MessageServeurService.FindByAuditId(audit.ID);
            var parametrageAudit = await BusinessServices.ParametrageAuditService.GetAllByAuditIdAsync(audit.ID);

            // Each dependent set is deleted only when non-empty, and all of them before the audit
            // row, so no answer, message or setting keeps pointing to a removed audit.
            if (utilisateurReponses.Count > 0)
            {
                await BusinessServices.UtilisateurReponseService.DeleteAsync(utilisateurReponses);
            }
            if (messagesServeur.Count > 0)
            {
                await BusinessServices.MessageServeurService.DeleteAsync(messagesServeur);
            }
            if (parametrageAudit.Count > 0)
            {
                await BusinessServices.ParametrageAuditService.DeleteAsync(parametrageAudit);
            }

            // The parent row is removed last, by ID, through the AuditService registered in
            // BusinessServices.
            await BusinessServices.AuditService.DeleteByIDAsync(audit.ID);
        }
    }
}
