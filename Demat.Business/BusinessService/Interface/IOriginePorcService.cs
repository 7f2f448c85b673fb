/*
 * Typed on INotification: the table service and both of its queries, one by étape ID and one by
 * étape plus type-porc ID, work on INotification records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface IOriginePorcService : ITableService<INotification>
    {
        Task<IList<INotification>> FindByIDEtapeAsync(int idEtape);
        Task<IList<INotification>> FindByEtapeAndTypePorcAsync(int idEtape, int idTypePorc);
    }
}
