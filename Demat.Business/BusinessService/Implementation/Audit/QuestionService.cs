/*
 * Reads audit questions from the database through several filters and writes them back with their
 * answers. Every finder runs one SQL query for Question rows, then calls
 * ChargerDonneesEnfantsAsync to attach each question's answer list before returning the rows as
 * IQuestion. SaveWithChildDataAsync goes the other way: it saves the questions first, then stamps
 * each answer with its question's ID and saves the answers question by question.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface.Audit;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation.Audit
{
    internal class QuestionService : TableServiceBase<IQuestion, Question>, IQuestionService
    {
        #region IQuestionService Members

        /// <summary>
        /// Returns the questions of one page in Ordre order; the page filter sits in the join
        /// condition and the id is appended to the SQL text rather than bound to a placeholder.
        /// </summary>
        public async Task<IList<IQuestion>> FindByIDPage(int id)
        {
            var entities = await DataService.Instance.QueryAsync<Question>(@"SELECT Q.* FROM Question Q INNER JOIN Page P ON Q.PageId = P.ID" +
                @" AND Q.PageId = " + id+" order by Ordre").ConfigureAwait(false);

            await ChargerDonneesEnfantsAsync(entities);

            return entities.Cast<IQuestion>().ToList();
        }


        /// <summary>
        /// The argument is bound to the ? placeholder and matched against QuestionParenteId, so
        /// this returns the child questions of one parent question, in Ordre order.
        /// </summary>
        public async Task<IList<IQuestion>> FindByIDParente(string IDBdPorc)
        {
            var entities = await DataService.Instance.QueryAsync<Question>(@"SELECT Q.* FROM Question Q Where Q.QuestionParenteId = ? order by Ordre", IDBdPorc).ConfigureAwait(false);

            await ChargerDonneesEnfantsAsync(entities);

            return entities.Cast<IQuestion>().ToList();
        }

        /// <summary>
        /// Code is passed as a parameter while idQuestionnaire is appended as text; the join to
        /// Page limits matches to pages belonging to that questionnaire.
        /// </summary>
        public async Task<IList<IQuestion>> FindByCode(int idQuestionnaire, string Code)
        {
            var entities = await DataService.Instance.QueryAsync<Question>(@"SELECT Q.* FROM Question Q INNER JOIN Page P ON Q.PageId = P.ID" +
              " WHERE Q.CodeQuestion = ? AND P.QuestionnaireId = " + idQuestionnaire.ToString() + " ORDER by Ordre", Code).ConfigureAwait(false);

            await ChargerDonneesEnfantsAsync(entities);

            return entities.Cast<IQuestion>().ToList();
        }

        public async Task<IList<IQuestion>> FindByIDBdPorc(string IDBdPorc)
        {
            // No ORDER BY here, unlike the other finders, so row order is left to the database.
            var entities = await DataService.Instance.QueryAsync<Question>(@"SELECT Q.* FROM Question Q Where Q.IDBdPorc = ?", IDBdPorc).ConfigureAwait(false);

            await ChargerDonneesEnfantsAsync(entities);

            return entities.Cast<IQuestion>().ToList();
        }

        /// <summary>
        /// Loads every question, and then runs one answer query per question.
        /// </summary>
        public async Task<IList<IQuestion>> GetAll()
        {
            var entities = await DataService.Instance.QueryAsync<Question>(@"SELECT * FROM Question").ConfigureAwait(false);

            await ChargerDonneesEnfantsAsync(entities);

            return entities.Cast<IQuestion>().ToList();
        }

        public async Task SaveWithChildDataAsync(IList<IQuestion> questions)
        {
            // A null list is ignored; an empty list still goes through the question save.
            if (questions != null)
            {
                // On sauvegarde les questions
                await BusinessServices.QuestionService.SaveAsync(questions).ConfigureAwait(false);
                // On regarde si les questions ont des réponses
                foreach (var question in questions)
                {
                    if (question.ListeReponses != null)
                    {
                        foreach (var reponse in question.ListeReponses)
                        {
                            // Done after the question save, so each answer takes the ID the
                            // question holds at that point.
                            reponse.QuestionId = question.ID;
                        }

                        Task tacheSauvegardeReponse = null;
                        tacheSauvegardeReponse = BusinessServices.ReponseService.SaveAsync(question.ListeReponses);
                        // The answer save is awaited only when a task is returned.
                        if (tacheSauvegardeReponse != null)
                        {
                            await tacheSauvegardeReponse.ConfigureAwait(false);
                        }
                    }
                }// fin foreach (var question in questions)
            } // fin if (questions != null)
        }

        /// <summary>
        /// Queries answers one question at a time, awaiting each in turn, so n questions cost n
        /// extra queries; an empty list issues none.
        /// </summary>
        private async Task ChargerDonneesEnfantsAsync(IList<Question> questions)
        {
            foreach (var question in questions)
            {
                question.ListeReponses = await BusinessServices.ReponseService.FindByIDQuestion(question.ID);
            }
        }

        #endregion
    }
}
