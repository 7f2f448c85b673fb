using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table Question, portant les méthodes de manipulation de données
    /// </summary>
    public interface IQuestionService : ITableService<IQuestion>
    {
        /// <summary>
        /// Retourne les questions d'une page d'après l'identifiant de la page passée en paramètre
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IList<IQuestion>> FindByIDPage(int id);

        /// <summary>
        /// Retourne les questions d'un questionnaire d'après le code de la question et l'id du questionnaire
        /// </summary>
        /// <param name="idQuestionnaire"></param>
        /// <param name="Code"></param>
        /// <returns></returns>
        Task<IList<IQuestion>> FindByCode(int idQuestionnaire, string Code);


        /// <summary>
        /// Retourne toutes les questions
        /// </summary>
        /// <returns></returns>
        Task<IList<IQuestion>> GetAll();

        /// <summary>
        /// Sauvegarde les questions ainsi que ses sous objets (page)
        /// </summary>
        /// <param name="questions"></param>
        /// <returns></returns>
        Task SaveWithChildDataAsync(IList<IQuestion> questions);

        /// <summary>
        /// Retourne la question parente d'une question via l'id de la question enfant
        /// </summary>
        /// <param name="IDBdPorc"></param>
        /// <returns></returns>
        Task<IList<IQuestion>> FindByIDParente(string IDBdPorc);
    }
}
