using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Interface.Audit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table Page, portant les méthodes de manipulation de données
    /// </summary>
    public interface IPageService : ITableService<IPage>
    {
        /// <summary>
        /// Retourne les pages d'un questionnaire d'après l'identifiant du questionnaire passée en paramètre
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IList<IPage>> FindByIDQuestionnaire(int id);

        /// <summary>
        /// Retourne toutes les pages
        /// </summary>
        /// <returns></returns>
        Task<IList<IPage>> GetAll();

        /// <summary>
        /// Sauvegarde une liste de page ainsi que leurs fils
        /// </summary>
        /// <param name="pages"></param>
        /// <returns></returns>
        Task SaveWithChildDataAsync(IList<IPage> pages);
    }
}
