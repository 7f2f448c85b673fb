/*
 * Handles truck registration plates and truck lookups on top of the generic table service. Plates
 * can be reduced to letters and digits, checked against a letters-digits-letters or
 * digits-letters-digits shape, and used with a driver id to query the shared data service.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessService.Interface;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Valderel.Core.Dao;
using System.Text.RegularExpressions;

namespace Demat.Business.BusinessService.Implementation
{
    internal class CamionService : TableServiceBase<ICamion, Camion>, ICamionService
    {
        public string FormaterImmatriculation(string immatriculation)
        {
            // Removes every run of other characters, so "AB-123 CD" becomes "AB123CD".
            return Regex.Replace(immatriculation, @"[^0-9a-zA-Z]+", string.Empty);
        }

        public bool VerifierValiditeImmatriculation(string immatriculation)
        {
            // Allows at most one space or hyphen between groups, and the last group may be empty,
            // so "AB-123-CD", "12 ABC" and "AB123" all match.
            Regex validation = new Regex(@"^(([a-zA-Z]+[\-\s]?[0-9]+[\-\s]?[a-zA-Z]*)|([0-9]+[\-\s]?[a-zA-Z]+[\-\s]?[0-9]*))$");
            return validation.IsMatch(immatriculation.Trim());
        }

        public async Task<ICamion> FindByChauffeurAndImmatriculationAsync(string idChauffeur, string immatriculation)
        {
            // Compares the plate exactly, without formatting it, and yields null when no truck
            // matches.
            var camions = await DataService.Instance.GetItemsAsync<Camion, string>(c => c.IDChauffeur == idChauffeur && c.Immatriculation == immatriculation).ConfigureAwait(false);
            return camions.FirstOrDefault();
        }

        public async Task<IList<ICamion>> FindByChauffeurAsync(string idChauffeur)
        {
            // Favourites sort first, then by EstAjouteManuellement ascending, then by plate.
            var camions = await DataService.Instance.QueryAsync<Camion>(@"
                    SELECT *
                    FROM Camion  
                    WHERE IDChauffeur = ?1
                    ORDER BY Favori DESC, EstAjouteManuellement, Immatriculation ASC", idChauffeur);
            return camions.Cast<ICamion>().ToList();
        }
    }
}
