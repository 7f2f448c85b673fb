/*
 * Extends the IReponseQuestionICA table service with three list lookups, each taking a single
 * integer ID: of a bon d'enlèvement, of a loading étape or of an unloading étape.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface IReponseQuestionICAService : ITableService<IReponseQuestionICA>
    {
        Task<IList<IReponseQuestionICA>> FindReponseByIDBonEnlevementAsync(int idBonEnlevement);
        Task<IList<IReponseQuestionICA>> FindReponseByIDEtapeChargementAsync(int idetapeChargement);
        Task<IList<IReponseQuestionICA>> FindReponseByIDEtapeDechargementAsync(int idetapeDechargement);
    }
}
