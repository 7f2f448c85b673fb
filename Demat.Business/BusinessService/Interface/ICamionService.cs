/*
 * Adds to the ICamion table service two synchronous immatriculation helpers, one returning a
 * string and one a bool, and two lookups keyed by chauffeur ID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    public interface ICamionService: ITableService<BusinessObject.Interface.ICamion>
    {
        string FormaterImmatriculation(string immatriculation);
        bool VerifierValiditeImmatriculation(string immatriculation);
        Task<IList<BusinessObject.Interface.ICamion>> FindByChauffeurAsync(string idChauffeur);
        Task<BusinessObject.Interface.ICamion> FindByChauffeurAndImmatriculationAsync(string idChauffeur, string immatriculation);
    }
}
