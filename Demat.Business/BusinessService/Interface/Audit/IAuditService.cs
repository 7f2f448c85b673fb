using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Interface.Audit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table Audit, portant les méthodes de manipulation de données
    /// </summary>
    public interface IAuditService : ITableService<IAudit>
    {
        /// <summary>
        /// Retourne tous les objets sans fils
        /// </summary>
        /// <returns></returns>
        Task<IList<IAudit>> GetAll();

        /// <summary>
        /// Retourne tous les objets sans fils
        /// </summary>
        /// <param name="type"></param>
        /// <param name="nb"></param>
        /// <returns></returns>
        Task<IList<IAudit>> GetAll(string type = null, int nb = -1);


        /// <summary>
        /// Sauvegarde un audit et tous les objets de sont ses fils
        /// </summary>
        /// <param name="audit"></param>
        /// <returns></returns>
        Task SaveWithChildDataAsync(IAudit audit);

        /// <summary>
        /// Recupère les audits en fonction du questionnaire
        /// </summary>
        /// <param name="CodeQuestionnaire">Code du questionnaire</param>
        /// <returns></returns>
        Task<IList<IAudit>> GetAuditByQuestionnaire(
            string CodeQuestionnaire
            );

        /// <summary>
        /// Supprime l'intégralité d'un audit
        /// </summary>
        /// <param name="audit"></param>
        /// <returns></returns>
        Task DeleteWithChildrenAsync(
            IAudit audit
            );
    }
}
