/*
 * Although the service is typed on ILieuAfficheeHistorique, both of its queries return lists of
 * the concrete LieuAfficheeHistorique class, which is why the Implementation namespace is
 * imported.
 */
using Demat.Business.BusinessObject.Implementation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    public interface ILieuAfficheeHistoriqueService : ITableService<BusinessObject.Interface.ILieuAfficheeHistorique>
    {
        Task<IList<LieuAfficheeHistorique>> FindByIDBdPorcAsync(string idBdPorc);
        Task<IList<LieuAfficheeHistorique>> FindAllByUser(string username);
    }
}
