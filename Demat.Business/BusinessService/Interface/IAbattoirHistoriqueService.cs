using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Historique des abattoirs, recherché par l'id local de l'abattoir.
    /// </summary>
    public interface IAbattoirHistoriqueService : ITableService<IAbattoirHistorique>
    {
        Task<IAbattoirHistorique> FindByIDAbattoirAsync(int idAbattoir);
    }
}
