/*
 * Adds lot queries to the ILot table service, keyed by one bon d'enlèvement, a list of them, or a
 * tournée.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface ILotService: ITableService<ILot>
    {
        Task<IList<ILot>> FindWithTypePorcByBonEnlevementAsync(int idBonEnlevement);
        Task<IList<ILot>> FindWithTypePorcByTourneeOrEtapeDechargementAsync(int idTournee, int idEtape);
        Task<IList<ILot>> FindByBonsEnlevementAsync(IList<int> idsBonEnlevement);
        /// <summary>
        /// Returns IReadOnlyLotRegroupe instead of ILot.
        /// </summary>
        Task<IList<IReadOnlyLotRegroupe>> FindLotsRegroupesByBonsEnlevementAsync(IList<int> idsBonEnlevement);
        /// <summary>
        /// estDecharge is a nullable bool defaulting to null, so callers can pass true, false or
        /// leave it null.
        /// </summary>
        Task<IList<ILot>> FindByTourneeAsync(int idTournee, bool? estDecharge = null);
    }
}
