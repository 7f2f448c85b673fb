using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table MessageServeur, portant les méthodes de manipulation de données
    /// </summary>
    public interface IMessageServeurService: ITableService<IMessageServeur>
    {
        /// <summary>
        /// Retourne les messages associés à un audit
        /// </summary>
        /// <param name="AuditId"></param>
        /// <returns></returns>
        Task<IList<IMessageServeur>> FindByAuditId(int AuditId);


        /// <summary>
        /// Retourne les messages associés à un audit et une question
        /// </summary>
        /// <param name="AuditId"></param>
        /// <param name="QuestionIdBdPorc"></param>
        /// <returns></returns>
        Task<IList<IMessageServeur>> FindByQuestionId(int AuditId, string QuestionIdBdPorc);


        /// <summary>
        /// Retourne tous les messages Serveur
        /// </summary>
        /// <returns></returns>
        Task<IList<IMessageServeur>> FindAll();
    }
}
