/*
 * Extends the IGroupement table service with single-record lookups by name and by string BD PORC
 * ID, a find-or-add by name, a commune search and a full listing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface IGroupementService : ITableService<IGroupement>
    {
        Task<IGroupement> FindByNomAsync(string nom);
        Task<IGroupement> FindOrAddByNomAsync(string nom);
        Task<IList<IGroupement>> FindByNomCommuneAsync(string critereRecherche);
        Task<IList<IGroupement>> FindAllAsync();
        Task<IGroupement> GetByIDBdPorcAsync(string idBdPorc);
    }
}
