/*
 * Rebuilds local audit questionnaires from the web service, matching each remote questionnaire to
 * a local one by position. It copies the header fields, then replaces the whole tree of pages,
 * questions and answers. Children are created through PageService, QuestionService and
 * ReponseService and filled from the remote data. Each child is linked to its parent by reading
 * the parent's ID right after the parent is built. Each level's list is assigned to its parent
 * only once all its children are filled, so the old pages, questions and answers are no longer
 * referenced from the rebuilt questionnaire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Demat.Business.BusinessObject.Interface.Audit;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.WebService.Object.Audit;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteQuestionnaireConverter : IRemoteObjectConverter<RemoteQuestionnaire, IQuestionnaire>
    {
        public void UpdateLocalObjects(IList<IQuestionnaire> localObjects, IList<RemoteQuestionnaire> remoteObjects)
        {
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                // localObjects must hold at least as many entries as remoteObjects. A null local
                // entry is skipped along with its whole remote tree.
                IQuestionnaire localObject = localObjects[i];

                if (localObject != null)
                {
                    RemoteQuestionnaire remoteObject = remoteObjects[i];

                    localObject.IDBdPorc = remoteObject.IDBdPorc;

                    localObject.CodeQuestionnaire = remoteObject.CodeQuestionnaire;
                    localObject.TypeQuestionnaire = remoteObject.TypeQuestionnaire;
                    localObject.DatePublication = remoteObject.DatePublication;

                    localObject.Titre = remoteObject.Nom;
                    localObject.Version = remoteObject.VersionQuestionnaire;
                    localObject.HasCommentaire = remoteObject.HasCommentaire;

                    localObject.Parametres = remoteObject.Parametres;
                    localObject.ParametresTypeQuestionnaire = remoteObject.ParametresTypeQuestionnaire;

                    // A fresh list is built for every questionnaire, so pages missing from the
                    // remote data disappear locally once the list is assigned at the end.
                    IList<IPage> localPages = new List<IPage>();
                    IList<IPage> localPagesExistantes = new List<IPage>();

                    // remoteObject.ListePages must not be null. An empty list leaves the
                    // questionnaire with no pages.
                    foreach (RemotePage remotePage in remoteObject.ListePages)
                    {
                        IPage page = (from l in localPagesExistantes where l.IDBdPorc == remotePage.IDBdPorc select l).FirstOrDefault();

                        if (page == null)
                        {
                            page = PageService.CreateObject();
                            localPages.Add(page);
                        }

                        page.IDBdPorc = remotePage.IDBdPorc;

                        page.NomPage = remotePage.NomPage;
                        page.Ordre = remotePage.Ordre;
                        // The page links to the questionnaire through its local ID rather than
                        // IDBdPorc, using whatever value localObject.ID holds at this moment.
                        page.QuestionnaireId = localObject.ID;

                        page.CodePage = remotePage.CodePage;
                        page.HasCommentaire = remotePage.HasCommentaire;
                        page.HasPlanAction = remotePage.HasPlanAction;
                        page.IsAddon = remotePage.IsAddon;

                        IList<IQuestion> localQuestions = new List<IQuestion>();
                        IList<IQuestion> localQuestionsExistantes = new List<IQuestion>();

                        // As with pages, remotePage.ListeQuestions must not be null.
                        foreach (RemoteQuestion remoteQuestion in remotePage.ListeQuestions)
                        {
                            IQuestion question = (from q in localQuestionsExistantes where q.IDBdPorc == remoteQuestion.IDBdPorc select q).FirstOrDefault();

                            if (question == null)
                            {
                                question = QuestionService.CreateObject();
                                localQuestions.Add(question);
                            }

                            question.IDBdPorc = remoteQuestion.IDBdPorc;

                            question.BulleAide = remoteQuestion.BulleAide;
                            question.AideWeb = remoteQuestion.AideWeb;
                            question.PlanActionDefault = remoteQuestion.PlanActionDefault;
                            question.Attribut = remoteQuestion.Attribut;
                            question.Autre = remoteQuestion.Autre;
                            question.CodeQuestion = remoteQuestion.CodeQuestion;
                            question.Libelle = remoteQuestion.Libelle;
                            question.Commentaire = remoteQuestion.Commentaire;
                            question.Display = remoteQuestion.Display;
                            question.Obligatoire = remoteQuestion.Obligatoire;
                            question.Ordre = remoteQuestion.Ordre;
                            question.Webhook = remoteQuestion.Webhook;
                            question.Mask = remoteQuestion.Mask;
                            question.Format = remoteQuestion.FormatReponse;
                            // PageId is read from the page built just above, so each question
                            // carries the ID of the page it is attached to.
                            question.PageId = page.ID;

                            // The image arrives as Base64 text. A null or empty string leaves
                            // BulleAideImg unassigned. A string that is not valid Base64 makes
                            // Convert.FromBase64String throw FormatException, which aborts the
                            // rest of the update.
                            if (!String.IsNullOrEmpty(remoteQuestion.BulleAideImage))
                            {
                                question.BulleAideImg = Convert.FromBase64String(remoteQuestion.BulleAideImage);
                            }

                            // Likewise, a null or empty template leaves JsonTemplate unassigned
                            // instead of clearing it.
                            if (!String.IsNullOrEmpty(remoteQuestion.JsonTemplate))
                            {
                                question.JsonTemplate = remoteQuestion.JsonTemplate;
                            }

                            IList<IReponse> localReponses = new List<IReponse>();
                            IList<IReponse> localReponsesExistantes = new List<IReponse>();

                            // Unlike pages and questions, a null ListeReponses is tolerated and
                            // gives the question an empty answer list.
                            if (remoteQuestion.ListeReponses != null)
                            {
                                foreach (RemoteReponse remoteReponse in remoteQuestion.ListeReponses)
                                {
                                    IReponse reponse = (from r in localReponsesExistantes where r.IDBdPorc == remoteQuestion.IDBdPorc select r).FirstOrDefault();

                                    if (reponse == null)
                                    {
                                        reponse = ReponseService.CreateObject();
                                        localReponses.Add(reponse);
                                    }

                                    reponse.IDBdPorc = remoteReponse.IDBdPorc;

                                    reponse.Intitule = remoteReponse.Intitule;
                                    reponse.Ordre = remoteReponse.Ordre;
                                    reponse.Poids = remoteReponse.Poids;
                                    reponse.Valeur = remoteReponse.Valeur;
                                    // QuestionId is taken from the question being filled, which
                                    // links each answer to it.
                                    reponse.QuestionId = question.ID;
                                    reponse.HasPlanAction = remoteReponse.HasPlanAction;
                                    reponse.Attribut = remoteReponse.Attribut;
                                    reponse.IsSelected = remoteReponse.IsSelected;
                                }
                            }

                            question.ListeReponses = localReponses;
                        }

                        // The question list is attached after the loop. A page whose remote
                        // ListeQuestions is empty therefore ends up with an empty list rather than
                        // keeping earlier questions.
                        page.ListeQuestions = localQuestions;
                    }

                    localObject.ListePages = localPages;
                }
            }
        }
    }
}
