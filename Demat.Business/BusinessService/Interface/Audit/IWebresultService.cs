using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table Webresult, portant les méthodes de manipulation de données
    /// </summary>
    public interface IWebresultService: ITableService<IWebresult>
    {
        /// <summary>
        /// Retourne les Webresults associés à une question
        /// </summary>
        /// <param name="QuestionID"></param>
        /// <returns></returns>
        Task<IList<IWebresult>> FindByQuestionId(int QuestionID);


        /// <summary>
        /// Retourne tous les webresults
        /// </summary>
        /// <returns></returns>
        Task<IList<IWebresult>> FindAll();

        /// <summary>
        /// Supprime les web results liées à une question à partir de l'id BD PORC de cette dernière.
        /// </summary>
        /// <param name="idQuestion">Identifiant BD PORC de l'entité.</param>
        /// <returns>Tâche à exécuter.</returns>
        Task DeleteByQuestionIdAsync(int idQuestion);
    }
}
