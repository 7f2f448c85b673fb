/*
 * Reads answers from the Reponse table through three queries, each mapping rows to IReponse.
 * Answers of one question come back ordered by Ordre; answers of an audit are found through
 * UtilisateurReponse rows.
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
	class ReponseService : TableServiceBase<BusinessObjectEntity.IReponse, DataAccessImpl.Reponse>, BusinessContract.IReponseService
	{
		public async Task<IList<BusinessObjectEntity.IReponse>> FindByIDQuestion(int id)
		{
			return (from q in await Valderel.Core.Dao.DataService.Instance.QueryAsync<DataAccessImpl.Reponse>("SELECT R.* FROM Reponse R INNER JOIN Question Q ON R.QuestionId = Q.ID AND Q.ID = " + id + " order by Ordre").ConfigureAwait(false)
					select q as BusinessObjectEntity.IReponse).ToList();
		}
		/// <summary>
		/// Matches on the IDBdPorc column, not ID, and returns the first matching row, or null when
		/// none matches.
		/// </summary>
		public async Task<BusinessObjectEntity.IReponse> FindByID(int id)
		{
			return (from q in await Valderel.Core.Dao.DataService.Instance.QueryAsync<DataAccessImpl.Reponse>("SELECT R.* FROM Reponse R WHERE R.IDBdPorc = " + id).ConfigureAwait(false)
					select q as BusinessObjectEntity.IReponse).ToList().FirstOrDefault();
		}
		/// <summary>
		/// Joins Reponse.IDBdPorc to UtilisateurReponse.ReponseId, so an answer linked to the audit
		/// by several UtilisateurReponse rows appears once per row.
		/// </summary>
		public async Task<IList<BusinessObjectEntity.IReponse>> FindByAuditID(int id)
		{
			return (from q in await Valderel.Core.Dao.DataService.Instance.QueryAsync<DataAccessImpl.Reponse>("SELECT R.* FROM Reponse R, UtilisateurReponse U, Audit A WHERE R.IDBdPorc = U.ReponseId AND U.AuditId = A.ID AND U.AuditId = " + id).ConfigureAwait(false)
					select q as BusinessObjectEntity.IReponse).ToList();
		}
	}
}
