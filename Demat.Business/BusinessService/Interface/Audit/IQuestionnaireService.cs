using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Interface.Audit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table Questionnaire, portant les méthodes de manipulation de données
    /// </summary>
    public interface IQuestionnaireService: ITableService<IQuestionnaire>
    {
        /// <summary>
        /// Retourne un questionnaire et tous les objets de ses fils d'après son identifiant passé en paramètre
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IQuestionnaire> GetByIDWithChildren(int id);

        /// <summary>
        /// Retourne un questionnaire d'après le code du questionnaire passé en paramètre
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        Task<IQuestionnaire> GetByCodeQuestionnaire(string code);

        /// <summary>
        /// Retourne tous les questionnaires avec tous leurs objets fils
        /// </summary>
        /// <returns></returns>
        Task<List<IQuestionnaire>> GetAllWithChildren();


        /// <summary>
        /// Retourne tous les questionnaires sans leurs objets fils
        /// </summary>
        /// <returns></returns>
        Task<List<IQuestionnaire>> GetAll();

        /// <summary>
        /// Enregistre un questionnaire avec leurs objets fils
        /// </summary>
        /// <param name="questionnaires"></param>
        /// <returns></returns>
        Task SaveWithChildDataAsync(IList<IQuestionnaire> questionnaires);

        /// <summary>
        /// Supprime en cascade un questionnaire et toutes ses données associées
        /// </summary>
        /// <param name="questionnaire"></param>
        /// <returns></returns>
        Task DeleteWithChildrenAsync(IList<IQuestionnaire> questionnaire);

    }
}
