/*
 * Adds to the ITypePorc table service one list query filtered by a TypeMouvementPorcs value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface ITypePorcService : ITableService<ITypePorc>
    {
        Task<IList<ITypePorc>> GetByTypeBonEnlevementAsync(TypeMouvementPorcs typeMouvement);
    }
}
