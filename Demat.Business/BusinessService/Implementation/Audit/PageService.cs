/*
 * Reads pages from the Page table, either all or those of one questionnaire ordered by Ordre, and
 * fills each page's ListeQuestions through the question service before returning them as IPage.
 * Saving goes the other way: the whole page list is saved first, then each page's questions are
 * given that page's ID and saved with their own child data.
 */
using BusinessContract = Demat.Business.BusinessService.Interface.Audit;
using BusinessObjectEntity = Demat.Business.BusinessObject.Interface.Audit;
using DataAccessImpl = Demat.Business.BusinessObject.Implementation.Audit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessService.Implementation.Audit
{
	class PageService : TableServiceBase<BusinessObjectEntity.IPage, DataAccessImpl.Page>, BusinessContract.IPageService
	{
		public async Task<IList<BusinessObjectEntity.IPage>> FindByIDQuestionnaire(int id)
		{
			IList<DataAccessImpl.Page> Pages = await Valderel.Core.Dao.DataService.Instance.QueryAsync<DataAccessImpl.Page>("SELECT P.* FROM Page P INNER JOIN Questionnaire Q ON P.QuestionnaireId = Q.ID AND Q.ID = " + id + " order by Ordre").ConfigureAwait(false);
			await ChargerDonneesEnfantsAsync(Pages);

			return Pages.Cast<BusinessObjectEntity.IPage>().ToList();
		}

		public async Task<IList<BusinessObjectEntity.IPage>> GetAll()
		{
			IList<DataAccessImpl.Page> Pages = await Valderel.Core.Dao.DataService.Instance.QueryAsync<DataAccessImpl.Page>("SELECT P.* FROM Page P").ConfigureAwait(false);
			await ChargerDonneesEnfantsAsync(Pages);

			return Pages.Cast<BusinessObjectEntity.IPage>().ToList();
		}

		/// <summary>
		/// Runs one question query per page, awaited in turn, so N pages cost N extra queries; an
		/// empty list makes no calls.
		/// </summary>
		private async Task ChargerDonneesEnfantsAsync(IList<DataAccessImpl.Page> Pages)
		{
			foreach (BusinessObjectEntity.IPage page in Pages)
				page.ListeQuestions = await BusinessServices.QuestionService.FindByIDPage(page.ID);
		}

		public async Task SaveWithChildDataAsync(IList<BusinessObjectEntity.IPage> pages)
		{
			// A null list does nothing, but an empty list is still passed to SaveAsync.
			if (pages != null)
			{
				await BusinessServices.PageService.SaveAsync(pages).ConfigureAwait(false);

				foreach (BusinessObjectEntity.IPage page in pages)
				{
					// The task stays null when a page has no question list, so such pages are
					// skipped.
					Task task = null;
					if (page.ListeQuestions != null)
					{
						foreach (BusinessObjectEntity.IQuestion question in page.ListeQuestions)
							question.PageId = page.ID;

						task = BusinessServices.QuestionService.SaveWithChildDataAsync(page.ListeQuestions);
					}

					if (task != null)
						await task.ConfigureAwait(false);
				}
			}
		}
	}
}
