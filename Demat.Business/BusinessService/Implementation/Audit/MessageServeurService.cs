/*
 * Reads server message rows from the local database through the shared DataService and returns
 * them as interface lists. The two filtered lookups join each message to Question on QuestionId =
 * IDBdPorc and to Audit on AuditId. FindAll reads the table alone.
 */
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface.Audit;
using Valderel.Core.Dao;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Implementation.Audit
{
    internal class MessageServeurService : TableServiceBase<IMessageServeur, MessageServeur>, IMessageServeurService
    {
        public async Task<IList<IMessageServeur>> FindByAuditId(int AuditId)
        {
            // The audit id is concatenated into the join condition. Because these are inner joins,
            // messages whose question or audit row is absent are dropped.
            var messagesServeur = await DataService.Instance.QueryAsync<MessageServeur>("SELECT R.* FROM MessageServeur R INNER JOIN Question Q ON  R.QuestionId = Q.IDBdPorc INNER JOIN Audit A ON  A.ID = R.AuditId" +
                " AND R.AuditId = " + AuditId.ToString() + " ").ConfigureAwait(false);

            return messagesServeur.Cast<IMessageServeur>().ToList();

        }

        public async Task<IList<IMessageServeur>> FindByQuestionId(int AuditId, string QuestionIdBdPorc)
        {
            // The question id is passed as a bound ? parameter, while the integer audit id is
            // inserted as text.
            var messagesServeur = await DataService.Instance.QueryAsync<MessageServeur>("SELECT R.* FROM MessageServeur R INNER JOIN Question Q ON  R.QuestionId = Q.IDBdPorc INNER JOIN Audit A ON  A.ID = R.AuditId WHERE Q.IDBdPorc = ?"
                 + " AND R.AuditId = " + AuditId.ToString() + " ", QuestionIdBdPorc).ConfigureAwait(false);

            return messagesServeur.Cast<IMessageServeur>().ToList();

        }
        public async Task<IList<IMessageServeur>> FindAll()
        {

            // There are no joins here, so messages without a matching question or audit are
            // included.
            var messagesServeur = await DataService.Instance.QueryAsync<MessageServeur>("SELECT * FROM MessageServeur").ConfigureAwait(false);
            return messagesServeur.Cast<IMessageServeur>().ToList();
        }


    }
}
