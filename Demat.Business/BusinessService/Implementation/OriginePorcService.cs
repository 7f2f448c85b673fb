/*
 * Looks up OriginePorc records through the shared DataService and returns them typed as
 * INotification. Each finder filters by step, optionally also by pig type, and copies the matches
 * into a new list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Dao;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;

namespace Demat.Business.BusinessService.Implementation
{
    internal class OriginePorcService : TableServiceBase<INotification, OriginePorc>, IOriginePorcService
    {
        public async Task<IList<INotification>> FindByIDEtapeAsync(int idEtape)
        {
            // The predicate runs in the data layer; the matching OriginePorc items are cast to
            // INotification, so an empty match gives an empty list rather than null.
            return (await DataService.Instance.GetItemsAsync<OriginePorc, string>(o => o.IDEtape == idEtape).ConfigureAwait(false)).Cast<INotification>().ToList();
        }

        public async Task<IList<INotification>> FindByEtapeAndTypePorcAsync(int idEtape, int idTypePorc)
            {
            // Both conditions must hold, so only origins of this step and this pig type are
            // returned.
            return (await DataService.Instance.GetItemsAsync<OriginePorc, string>(o => o.IDEtape == idEtape && o.IDTypePorc == idTypePorc).ConfigureAwait(false)).Cast<INotification>().ToList();
        }
    }
}
