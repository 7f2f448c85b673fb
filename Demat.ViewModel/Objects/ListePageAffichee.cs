/*
 * Builds the read-only display of one audit, page by page. Init first decides which questions are
 * visible: it checks each question's JSON display conditions against the user's recorded answers
 * and writes the result into the question objects of the audit's questionnaire. It then turns each
 * visible question into a QuestionAffichee, filling in answer text, comment, action plan and label
 * data. A question whose answer attribute contains the search criterion is left out of the page.
 * The constructor only stores its inputs, so Init must be awaited before ListePage is read.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using static Demat.Business.BusinessService.BusinessServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.ViewModel.Objects
{
    /// <summary>
    /// Audit must be set before Init runs, because Init reads Audit.ID and Audit.Questionnaire with
    /// no null check.
    /// </summary>
    public class ListePageAffichee
    {
        public IAudit Audit { set; get; }
        /// <summary>
        /// Optional search text. It is compared against upper-cased answer attributes, so it only
        /// matches if it is given in upper case.
        /// </summary>
        public string Critere { set; get; }

        /// <summary>
        /// Stays null until Init reaches its second pass, and is then rebuilt from scratch on each
        /// call.
        /// </summary>
        public IList<PageAffichee> ListePage { set; get; }

        /// <summary>
        /// Null arguments leave the matching property at its default of null.
        /// </summary>
        public ListePageAffichee(IAudit Audit, string critere = null)
        {
            if (Audit != null)
            {
                this.Audit = Audit;
            }
            if (critere != null)
            {
                this.Critere = critere;
            }
        }

        /// <summary>
        /// Runs two passes over the same non-addon pages. The first sets question.Affichee, and the
        /// second reads that flag to build ListePage.
        /// </summary>
        public async Task Init()
        {

            var listeUtilisateurReponse = await UtilisateurReponseService.FindByAudit(Audit.ID);
            var listeQuestions = await QuestionService.GetAll();
            // Pages whose IsAddon equals 1 are excluded from both passes.
            var listePagesNonAddon = Audit.Questionnaire.ListePages.Where(page => page.IsAddon != 1).ToList();

            int nbQuestionAffichee = 0;

            //Pour chaque question, si :
            //Elle n'a pas de paramètre d'affichage
            //Elle a un paramètre d'affichage et répond aux critères de ce paramètre alors elle sera affichée. Dans le cas d'un paramètre d'affichage sans critères : elle sera affichée.
            foreach (var page in listePagesNonAddon)
            {
                foreach (var question in page.ListeQuestions)
                {
                    // A question with no display rule is always visible.
                    if (string.IsNullOrEmpty(question.Display))
                    {
                        //Cette question n'a pas de paramètres d'affichage
                        nbQuestionAffichee++;
                        question.Affichee = true;
                    }
                    else
                    {
                        bool isAffichee = false;
                        //Critères d'affichage pour chaque ensemble de "ET" (Séparé par un OU)
                        var listeParametreAffichage = JsonConvert.DeserializeObject<ObservableCollection<List<ConditionObject>>>(question.Display);
                        // An empty outer list means there is no rule to fail, so the question is
                        // visible.
                        if (listeParametreAffichage.Count > 0)
                        {
                            foreach (var condition in listeParametreAffichage)
                            {
                                bool isListeConditionValidee = true;
                                // Every condition in the group must hold. An empty inner group
                                // passes, which makes the question visible.
                                foreach (var condition2 in condition)
                                {
                                    bool isConditionValidee = false;
                                    // In this pass, user answers are matched by the numeric
                                    // question id held in the condition.
                                    var listeReponses = listeUtilisateurReponse.Where(i => i.QuestionId == condition2.Question).ToList();
                                    if (listeReponses != null && listeReponses.Count > 0)
                                    {
                                        foreach (var reponse in listeReponses)
                                        {
                                            if (condition2.Question == reponse.QuestionId && condition2.Reponse == reponse.ReponseId)
                                            {
                                                isConditionValidee = true;
                                            }
                                        }
                                    }
                                    // One unmet condition fails the whole group, so the remaining
                                    // conditions are not checked.
                                    if (!isConditionValidee)
                                    {
                                        isListeConditionValidee = false;
                                        break;
                                    }
                                }
                                // The first group that passes is enough, and later groups are
                                // skipped.
                                if (isListeConditionValidee)
                                {
                                    isAffichee = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            isAffichee = true;
                        }
                        if (isAffichee)
                        {
                            nbQuestionAffichee++;
                        }
                        // The flag is written on the shared question object, which is what the
                        // second pass reads.
                        question.Affichee = isAffichee;
                    }
                }
            }

            ListePage = new List<PageAffichee>();

            // Because of ConfigureAwait(false), the rest of Init may continue off the captured
            // synchronization context, so ListePage can be filled on a thread-pool thread.
            var listeReponses2 = await ReponseService.FindByAuditID(Audit.ID).ConfigureAwait(false);
            foreach (var page in listePagesNonAddon)
            {
                // Starts without a missing-plan flag. A single question lacking a required plan
                // sets the flag for the whole page.
                PageAffichee c = new PageAffichee();
                c.IsPlanActionManquant = false;
                c.ListeQuestion = new List<QuestionAffichee>();
                int qr = 0;
                // qr counts only the questions actually added to the page, not every visible
                // question.
                foreach (var question in page.ListeQuestions)
                {
                    if (question.Affichee)
                    {
                        bool bIsCritereR0 = false;
                        QuestionAffichee b = new QuestionAffichee();
                        b.IdQuestion = question.ID;
                        // The label is the question code and label joined by " : ", with "
                        // (obligatoire)" appended when Obligatoire is above zero.
                        b.LibelleQuestion = question.CodeQuestion + " : " + question.Libelle;
                        b.IsObject = false;
                        if (question.Obligatoire > 0)
                        {
                            b.LibelleQuestion += " (obligatoire)";
                        }
                        else
                        {
                            b.HasReponse = false;
                        }
                        //Cas des Checkbox : mise en forme des réponses 
                        if (question.Format.ToUpper() == "CHECKBOX")
                        {
                            // In this pass, user answers are linked through the question's
                            // IDBdPorc string rather than its numeric ID, and answer texts are
                            // linked through Reponse.IDBdPorc.
                            var listeReponsesRepo = listeUtilisateurReponse.Where(i => i.QuestionId.ToString() == question.IDBdPorc);
                            if (listeReponsesRepo.Count() > 0)
                            {
                                b.HasReponse = true;
                            }
                            // Each answer is written as " - text". Every answer after the first is
                            // preceded by a line break, so two answers A and B give " - A\n - B".
                            int nbReponse = 0;
                            foreach (var ur in listeReponsesRepo)
                            {
                                if (ur != null)
                                {
                                    var reponseC = listeReponses2.Where(i => i.IDBdPorc == ur.ReponseId.ToString()).FirstOrDefault();
                                    if (reponseC != null)
                                    {
                                        if (reponseC.Intitule != null)
                                        {
                                            if (nbReponse == 0)
                                            {
                                                b.Reponse = " - " + reponseC.Intitule;
                                            }
                                            else
                                            {
                                                b.Reponse += "\n" + " - " + reponseC.Intitule;
                                            }
                                        }
                                    }
                                    nbReponse++;
                                    // These are overwritten for each answer, so the comment and
                                    // plan of the last answer are kept.
                                    b.PlanAction = ur.PlanAction;
                                    b.Commentaire = ur.Commentaire;
                                }
                            }
                        }
                        else
                        {
                            // Non-checkbox formats use only the first matching user answer.
                            var ur = listeUtilisateurReponse.Where(i => i.QuestionId.ToString() == question.IDBdPorc).FirstOrDefault();
                            if (ur != null && question.Format != null)
                            {
                                var reponseK = listeReponses2.Where(i => i.IDBdPorc == ur.ReponseId.ToString()).FirstOrDefault();
                                // Free-entry formats display the stored Valeur rather than a
                                // predefined answer text.
                                if (question.Format.ToUpper() == "TEXT" || question.Format.ToUpper() == "SMALLTEXT" || question.Format.ToUpper() == "DATE" || question.Format.ToUpper() == "TIME" || question.Format.ToUpper() == "MASK" ||
                                    question.Format.ToUpper() == "OBJECT")
                                {
                                    b.Reponse = ur.Valeur;
                                    if (question.Format.ToUpper() == "OBJECT")
                                    {
                                        b.IsObject = true;
                                    }
                                }
                                else if (reponseK != null)
                                {
                                    if (reponseK.Intitule != null)
                                    {
                                        b.Reponse = reponseK.Intitule;
                                        // Contrainte, Il faut filtrer les réponses pour que les critères de recherche ne soient pas retenus pour chaque question ex : ' ' recherche B => Reponses : Réponse1 : 'BA', Réponse2 : 'C'
                                        if (!string.IsNullOrEmpty(reponseK.Attribut))
                                        {
                                            // When the answer attribute contains the criterion,
                                            // bIsCritereR0 removes the question from the page: it
                                            // is neither counted nor added.
                                            if (!string.IsNullOrEmpty(Critere) && reponseK.Attribut.ToUpper().Contains(Critere))
                                            {
                                                bIsCritereR0 = true;
                                            }
                                            if (!bIsCritereR0)
                                            {
                                                // Reads a shape such as
                                                // {"attributs":[{"etiquettes":[{"texte":"X","couleur":"Y"}]}]}.
                                                // Only the first label of each attribute is read,
                                                // and the last attribute with a non-empty text sets
                                                // Etiquette and ColorEtiquette.
                                                var attributsreponse = Newtonsoft.Json.Linq.JObject.Parse(reponseK.Attribut);
                                                if (attributsreponse != null && attributsreponse["attributs"] != null)
                                                {
                                                    var listeattribut = attributsreponse["attributs"].ToObject<List<Newtonsoft.Json.Linq.JObject>>();
                                                    foreach (var attribut in listeattribut)
                                                    {
                                                        if (!String.IsNullOrEmpty((string)attribut["etiquettes"][0]["texte"]))
                                                        {
                                                            b.Etiquette = (string)attribut["etiquettes"][0]["texte"];
                                                            b.ColorEtiquette = (string)attribut["etiquettes"][0]["couleur"];
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Comment, plan and the answered state are set only for questions
                                // that stay on the page.
                                if (!bIsCritereR0)
                                {
                                    b.PlanAction = ur.PlanAction;
                                    b.Commentaire = ur.Commentaire;

                                    b.HasReponse = true;
                                    b.IsPlanActionManquant = false;
                                    // A plan counts as missing when the chosen answer requires one
                                    // (HasPlanAction above zero) and the user left it empty. This
                                    // check runs only for non-checkbox formats.
                                    if (reponseK != null && reponseK.HasPlanAction > 0 && string.IsNullOrEmpty(ur.PlanAction))
                                    {
                                        b.IsPlanActionManquant = true;
                                        c.IsPlanActionManquant = true;
                                    }
                                }
                            }
                        }
                        // Skipped questions are left out of both the list and the count shown in
                        // the page label.
                        if (!bIsCritereR0)
                        {
                            qr++;
                            c.ListeQuestion.Add(b);
                        }
                    }

                    // This runs after every question, so the last run fixes the count. A page with
                    // 5 questions, 3 of them visible and 1 excluded by the criterion, gets "Name
                    // (2 questions)". A page with no questions keeps a null label.
                    c.LibellePage = page.NomPage + " (" + qr + " questions)";
                }
                // Page-level comment and plan are stored as a user answer with QuestionId 0 and
                // ReponseId 0. page.IDBdPorc must parse as an integer, otherwise int.Parse throws
                // a FormatException.
                var commentairePage = listeUtilisateurReponse.Where(i => i.QuestionId == 0 && i.ReponseId == 0 && i.PageId == int.Parse(page.IDBdPorc)).FirstOrDefault();
                if (commentairePage != null)
                {
                    c.CommentairePage = commentairePage.Commentaire;
                    c.PlanAction = commentairePage.PlanAction;

                }

                // Every non-addon page is added, even when none of its questions were kept.
                this.ListePage.Add(c);
            }
        }
    }
}
