/*
 * Adds to the IGroupementHistorique table service a single-record lookup by integer groupement ID.
 */
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface IGroupementHistoriqueService : ITableService<IGroupementHistorique>
    {
        Task<IGroupementHistorique> FindByIDGroupementAsync(int idGroupement);
    }
}
