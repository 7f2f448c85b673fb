/*
 * Loads questionnaires from the Questionnaire table and attaches their pages, and saves or deletes
 * questionnaires together with their dependent records. Reads use either a raw DataService query
 * or the inherited GetByIDAsync, and pages are attached per questionnaire through the page
 * service's FindByIDQuestionnaire lookup. Saving writes the questionnaires first, then copies each
 * one's ID onto its pages before handing those pages to the page service. Deletion runs bottom-up:
 * answers, then questions, then pages, and the questionnaires last.
 */
namespace Demat.Business.BusinessService.Implementation.Audit
{
    using Valderel.Core;
    using Valderel.Core.BusinessObject;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Valderel.Core.Dao;

    using Demat.Business.BusinessObject.Interface.Audit;

    using Demat.Business.BusinessObject.Implementation.Audit;
    using BusinessService.Interface.Audit;

    internal class QuestionnaireService : TableServiceBase<IQuestionnaire, Questionnaire>, IQuestionnaireService
    {
       
        Task<IQuestionnaire> IQuestionnaireService.GetByCodeQuestionnaire(string code)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fetches the single row through the base service, then fills its ListePages with the
        /// helper below.
        /// </summary>
        async Task<IQuestionnaire> IQuestionnaireService.GetByIDWithChildren(int id)
        {
            IQuestionnaire Questionnaire = await GetByIDAsync(id);

            await ChargerDonneesEnfantsAsync(Questionnaire);

            return Questionnaire;
        }

        /// <summary>
        /// Returns every row with ListePages left as the query produced it, because no page lookup
        /// is made here.
        /// </summary>
        async Task<List<IQuestionnaire>> IQuestionnaireService.GetAll() {
            return  (
                await DataService.Instance.QueryAsync<Questionnaire>(@"SELECT * FROM Questionnaire").ConfigureAwait(false)
                ).Cast<IQuestionnaire>().ToList();
        }

        /// <summary>
        /// Issues one page query per questionnaire, awaited one after another, so the number of
        /// round trips grows with the row count.
        /// </summary>
        async Task<List<IQuestionnaire>> IQuestionnaireService.GetAllWithChildren()
        {
            IList<Questionnaire> QuestionnaireColl = (
              await DataService.Instance.QueryAsync<Questionnaire>(@"SELECT * FROM Questionnaire").ConfigureAwait(false)
              );

            foreach (var Questionnaire in QuestionnaireColl)
            {
                await ChargerDonneesEnfantsAsync(Questionnaire);
            }

            return QuestionnaireColl.Cast<IQuestionnaire>().ToList();
        }

        public async Task SaveWithChildDataAsync(IList<IQuestionnaire> questionnaires) {
            // A null list does nothing; otherwise the whole list is saved in one call before any
            // page is touched.
            if(questionnaires != null) {
                await BusinessServices.QuestionnaireService.SaveAsync(questionnaires).ConfigureAwait(false);
                foreach(IQuestionnaire questionnaire in questionnaires) {

                        // Stays null for a questionnaire without pages, so the await below is
                        // skipped for it.
                        Task task = null;

                        if (questionnaire.ListePages != null)
                        {
                            foreach (IPage Page in questionnaire.ListePages)
                            {
                                // Each page takes the ID of its parent as read after the save
                                // above.
                                Page.QuestionnaireId = questionnaire.ID;
                            }
                            task = BusinessServices.PageService.SaveWithChildDataAsync(questionnaire.ListePages);
                        }

                        if (task != null) await task.ConfigureAwait(false);
                }
            }
        }

        public async Task DeleteWithChildrenAsync(IList<IQuestionnaire> questionnaires)
        {
                // Children are deleted before their parent at every level: each question's
                // answers, then the page's questions, then the pages.
                foreach (IQuestionnaire questionnaire in questionnaires)
                {
                    IList<IPage> ListePages = (await BusinessServices.PageService.FindByIDQuestionnaire(questionnaire.ID));

                    foreach (IPage Page in ListePages)
                    {
                        foreach (IQuestion question in Page.ListeQuestions)
                        {
                            await BusinessServices.ReponseService.DeleteAsync(question.ListeReponses);
                        }
                        await BusinessServices.QuestionService.DeleteAsync(Page.ListeQuestions);

                    }

                    await BusinessServices.PageService.DeleteAsync(ListePages);

                }

            // The questionnaires themselves are removed only after all their pages are gone.
            await BusinessServices.QuestionnaireService.DeleteAsync(questionnaires);
        }

        
        private async Task ChargerDonneesEnfantsAsync(IQuestionnaire Questionnaire) {

                IList<IPage> ListePages = (await BusinessServices.PageService.FindByIDQuestionnaire(Questionnaire.ID));


                // Replaces whatever page list the questionnaire held with the freshly queried one.
                Questionnaire.ListePages = ListePages;
        }
    }
}
