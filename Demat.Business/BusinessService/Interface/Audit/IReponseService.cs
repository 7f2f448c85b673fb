using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table Reponse, portant les méthodes de manipulation de données
    /// </summary>
    public interface IReponseService : ITableService<IReponse>
    {
        /// <summary>
        /// Retourne les réponses d'après l'identifiant de la question passée en paramètre
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IList<IReponse>> FindByIDQuestion(int id);

        /// <summary>
        /// Retourne la réponse d'après l'identifiant de la réponse passée en paramètre
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IReponse> FindByID(int id);


        /// <summary>
        /// Retourne les réponses d'après l'identifiant de l'audit passé en paramètre
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IList<IReponse>> FindByAuditID(int id);
    }
}
