/*
 * Looks up stored LieuAfficheeHistorique records through the shared DataService, either by
 * IDBdPorc or by user identifier. Both lookups skip the data call on a null, empty or whitespace
 * argument and return null instead of an empty list, so callers must check for null.
 */
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.Dao;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Implementation
{
    using Interface;
    class LieuAfficheeHistoriqueService : TableServiceBase<ILieuAfficheeHistorique, LieuAfficheeHistorique>, ILieuAfficheeHistoriqueService
    {
        public async Task<IList<LieuAfficheeHistorique>> FindByIDBdPorcAsync(string idBdPorc)
        {
            if (!string.IsNullOrWhiteSpace(idBdPorc))
            {
                // ConfigureAwait(false) resumes without the caller's synchronization context, and
                // ToList materializes the matches into the returned list.
                var result = (await DataService.Instance.GetItemsAsync<LieuAfficheeHistorique, string>(lieu => lieu.IDBdPorc == idBdPorc).ConfigureAwait(false)).ToList();
                return result;
            }

            return null;
        }

        public async Task<IList<LieuAfficheeHistorique>> FindAllByUser(string username)
        {
            if (!string.IsNullOrWhiteSpace(username))
            {
                // The username argument is matched against the IdUtilisateur field.
                var result = (await DataService.Instance.GetItemsAsync<LieuAfficheeHistorique, string>(lieu => lieu.IdUtilisateur == username).ConfigureAwait(false)).ToList();
                return result;
            }

            return null;
        }
    }
}
