/*
 * Extends the ICentreRassemblement table service with a single-record lookup by string BD PORC ID
 * and a list search taking one free-text criterion.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface ICentreRassemblementService : ITableService<ICentreRassemblement>
    {
        Task<ICentreRassemblement> FindByIDBdPorcAsync(string idBdPorc);
        Task<IList<ICentreRassemblement>> FindByNomCommuneNumeroDepartementAsync(string critereRecherche);
    }
}
