using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Démarches qualité d'un bon d'enlèvement.
    /// </summary>
    public interface IBonEnlevementDemarcheQualiteService : ITableService<IBonEnlevementDemarcheQualite>
    {
        Task<IList<IBonEnlevementDemarcheQualite>> FindByIdBonEnlevementAsync(int idBonEnlevement);

        Task<IList<IBonEnlevementDemarcheQualite>> FindAllByBonEnlevementAndSiteAsync(int idBonEnlevement, int idSiteChargement);

        /// <summary>
        /// Indique si une des démarches qualité autorise la saisie de contremarques supplémentaires
        /// </summary>
        bool AutoriserSaisieContremarques(IList<string> libellesDemarchesQualite);
    }
}
