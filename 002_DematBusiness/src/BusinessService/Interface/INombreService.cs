using System.Collections.Generic;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Contract for reading the counts of a transport round; each lookup returns a list, possibly
    /// empty, never filtered after the query.
    /// </summary>
    internal interface INombreService : ITableService<INombre>
    {
        Task<IList<INombre>> FindByIdBonEnlevementAsync(int idBonEnlevement);

        Task<IList<INombre>> FindByEtapeIdBonEnlevementAsync(int idBonEnlevement);

        Task<IList<INombre>> FindByIdsBonsEnlevementAsync(IList<int> idsBonEnlevement);

        Task<IList<INombre>> FindByIdTourneeOrIdEtapeDechargementAsync(int idTournee, int idEtape);

        /// <summary>
        /// A null filter keeps every slip of the round, whether unloaded or not.
        /// </summary>
        Task<IList<INombre>> FindByIdTourneeAsync(int idTournee, bool? estDecharge = null);

        Task SupprimerNombresEtapeAsync(int idBonEnlevement);
    }
}
