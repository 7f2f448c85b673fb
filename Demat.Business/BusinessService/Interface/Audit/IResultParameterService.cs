using Demat.Business.BusinessObject.Interface.Audit;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de création des objets ResultParameter
    /// </summary>
    public interface IResultParameterService
    {
        /// <summary>
        /// Création d'un objet IResultParameter
        /// </summary>
        /// <returns></returns>
        IResultParameter CreateResultParameter();
    }
}
