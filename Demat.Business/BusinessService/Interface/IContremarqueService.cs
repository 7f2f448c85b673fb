/*
 * Adds to the IContremarque table service a list lookup and a bulk delete, both keyed by the
 * integer ID of a bon d'enlèvement.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    public interface IContremarqueService : ITableService<BusinessObject.Interface.IContremarque>
    {
        Task<IList<BusinessObject.Interface.IContremarque>> FindByIDBonEnlevementAsync(int idBonEnlevement);

        Task DeleteByIDBonEnlevementAsync(int idBonEnlevement);
    }
}
