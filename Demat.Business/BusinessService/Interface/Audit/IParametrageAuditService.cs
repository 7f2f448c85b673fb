using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table ParametrageAudit, portant les méthodes de manipulation de données
    /// </summary>
    public interface IParametrageAuditService : ITableService<IParametrageAudit>
    {

        /// <summary>
        /// Retourne les parametres
        /// </summary>
        /// <returns></returns>
        Task<IList<IParametrageAudit>> GetAllAsync();

        /// <summary>
        /// Retourne les parametres associés à un audit
        /// </summary>
        /// <returns></returns>
        Task<IList<IParametrageAudit>> GetAllByAuditIdAsync(int AuditId);

        /// <summary>
        /// Update / Création d'un paramètre
        /// </summary>
        /// <returns></returns>
        Task UpsertParametrage(IParametrageAudit parametrageAudit);
    }
}
