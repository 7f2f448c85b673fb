/*
 * Loads and deletes Webresult rows through the shared DataService.Instance, filtering on
 * QuestionId with a bound ? parameter and returning the rows as IWebresult lists.
 */
using System;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface.Audit;
using Valderel.Core.Dao;
using System.Linq;
using Demat.Business.BusinessObject.Implementation.Audit;

namespace Demat.Business.BusinessService.Implementation.Audit
{
    internal class WebresultService : TableServiceBase<IWebresult, Webresult>, IWebresultService
    {
        /// <summary>
        /// Declared with new, so a caller holding this object as TableServiceBase runs the base
        /// member instead of this query.
        /// </summary>
        public new async Task<System.Collections.Generic.IList<IWebresult>> FindByQuestionId(int QuestionId)
        {

            var lstitem = await DataService.Instance.QueryAsync<Webresult>("SELECT W.* FROM Webresult W WHERE W.QuestionId = ? ", QuestionId).ConfigureAwait(false);

            // Cast only retypes each Webresult as IWebresult, and the list is empty when no row
            // matches.
            return lstitem.Cast<IWebresult>().ToList();
        }

        public async new Task<System.Collections.Generic.IList<IWebresult>> FindAll()
        {
            var result = await DataService.Instance
                .QueryAsync<Webresult>("SELECT * FROM Webresult")
                .ConfigureAwait(false);


            return result.Cast<IWebresult>().ToList();
        }

        /// <summary>
        /// Deletes in two steps: it loads every row with a matching QuestionId, then passes that
        /// list to DeleteItemsAsync.
        /// </summary>
        public async Task DeleteByQuestionIdAsync(int idQuestion)
        {
            var tags = await DataService.Instance
                .QueryAsync<Webresult>("SELECT * FROM Webresult WHERE QuestionId = ?", idQuestion)
                .ConfigureAwait(false);

            await DataService.Instance.DeleteItemsAsync(tags);
           
            
        }
    }

}
