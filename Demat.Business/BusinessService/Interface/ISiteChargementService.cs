/*
 * Adds to the ISiteChargement table service a lookup by string IDM and a parameterless
 * DeleteAllAsync.
 */
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface ISiteChargementService : ITableService<BusinessObject.Interface.ISiteChargement>
    {
        Task<ISiteChargement> GetByIDMAsync(string idm);

        Task DeleteAllAsync();
    }
}
