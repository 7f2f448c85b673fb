using System.Collections.Generic;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Contract for reading the counts of a transport round; each lookup returns a list, possibly
    /// empty, never filtered after the query.
    /// Service for pig counts per slip.
    /// </summary>
    public interface INombreService : ITableService<INombre>
    {
        Task<IList<INombre>> FindByIdBonEnlevementAsync(int idBonEnlevement);

        Task<IList<INombre>> FindByEtapeIdBonEnlevementAsync(int idBonEnlevement);

        Task<IList<INombre>> FindByIdsBonsEnlevementAsync(IList<int> idsBonEnlevement);

        /// <summary>
        /// A count is matched when it belongs to the route or to the given unloading stage.
        /// </summary>
        Task<IList<INombre>> FindByIdTourneeOrIdEtapeDechargementAsync(int idTournee, int idEtape);

        /// <summary>
        /// A null filter keeps every slip of the round, whether unloaded or not.
        /// </summary>
        Task<IList<INombre>> FindByIdTourneeAsync(int idTournee, bool? estDecharge = null);

        /// <summary>
        /// Deletes the stage counts of the given slip.
        /// </summary>
        Task SupprimerNombresEtapeAsync(int idBonEnlevement);
    }
}
