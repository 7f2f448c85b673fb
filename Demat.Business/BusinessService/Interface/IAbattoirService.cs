using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Abattoirs, recherchés par nom, commune ou département, ou par identifiant BDPorc.
    /// </summary>
    public interface IAbattoirService : ITableService<IAbattoir>
    {
        Task<IList<IAbattoir>> FindByNomCommuneNumeroDepartementAsync(string critereRecherche);

        Task<IAbattoir> FindByIDBdPorcAsync(string idBdPorc);
    }
}
