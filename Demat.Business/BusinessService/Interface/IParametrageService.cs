using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Settings service that also holds the audit questionnaires.
    /// </summary>
    public interface IParametrageService : ITableService<IParametrage>
    {
        /// <summary>
        /// Initialise les questionnaires ICA de la BD locale si elle est vide
        /// </summary>
        /// <returns></returns>
        Task InitialiserQuestionnairesICAAsync();

        /// <summary>
        /// Récupère les questions ICA d'après le type de bon d'enlèvement passé en paramètre
        /// </summary>
        /// <param name="typeBonEnlevement"></param>
        /// <returns></returns>
        Task<IList<ICategorieQuestion>> GetQuestionsICAAsync(TypeBonEnlevement typeBonEnlevement);

        /// <summary>
        /// Looks up a single setting by its code.
        /// </summary>
        Task<IParametrage> FindByCodeAsync(string code);
    }
}
