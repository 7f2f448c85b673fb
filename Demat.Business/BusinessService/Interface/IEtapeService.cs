/*
 * Adds étape queries to the IEtape table service, all scoped by a tournée ID except the lookup by
 * bon d'enlèvement.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface IEtapeService : ITableService<BusinessObject.Interface.IEtape>
    {
        Task<IList<BusinessObject.Interface.IEtape>> FindByTourneeAsync(int idTournee);
        /// <summary>
        /// The only method here that returns IReadOnlyEtape instead of the writable IEtape.
        /// </summary>
        Task<IList<IReadOnlyEtape>> FindWithLotsRegroupesByTourneeAsync(int idTournee);
        Task<IList<BusinessObject.Interface.IEtape>> FindByTourneeAndTypeAsync(int idTournee, TypeEtape typeEtape);
        Task<BusinessObject.Interface.IEtape> FindEtapeChargementByBonEnlevementAsync(int idBonEnlevement);
        /// <summary>
        /// typeEtape is nullable and defaults to null, so callers may leave out the type filter.
        /// </summary>
        Task<IList<BusinessObject.Interface.IEtape>> FindByTourneeTypeAndSiteAsync(int idTournee, string idBdPorc, string nomSite, TypeEtape? typeEtape = null);
    }
}
