/*
 * Both queries on the ISiteHistorique table service are scoped by a TypeSiteHistorique; one
 * returns a single record matched on IDM or name, the other a recent list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    public interface ISiteHistoriqueService : ITableService<BusinessObject.Interface.ISiteHistorique>
    {
        Task<BusinessObject.Interface.ISiteHistorique> FindByIDMOrNomAsync(string idm, string nom, BusinessObject.Interface.TypeSiteHistorique typeSite);
        Task<IList<BusinessObject.Interface.ISiteHistorique>> GetRecentsSiteHistoriqueAsync(BusinessObject.Interface.TypeSiteHistorique typeSite);
    }
}
