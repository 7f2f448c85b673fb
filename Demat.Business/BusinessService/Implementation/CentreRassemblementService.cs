using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessService.Interface;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
    internal class CentreRassemblementService : TableServiceBase<ICentreRassemblement, CentreRassemblement>, ICentreRassemblementService
    {
        public async Task<ICentreRassemblement> FindByIDBdPorcAsync(string idBdPorc)
        {
            var centreRassemblement = await DataService.Instance.GetItemsAsync<CentreRassemblement, string>(c => c.IDBdPorc == idBdPorc).ConfigureAwait(false);
            return centreRassemblement.FirstOrDefault();
        }

        public async Task<IList<ICentreRassemblement>> FindByNomCommuneNumeroDepartementAsync(string critereRecherche)
        {
            // Nom is matched anywhere in the text, while Commune and CodePostal are matched only
            // at the start. Any % or _ typed by the user also acts as a wildcard.
            string critereRechercheContains = "%" + critereRecherche + "%";
            string critereRechercheStartsWith = critereRecherche + "%";

            // Pour un numéro de département, on fait une recherche sur le nom (uniquement si numéro de département), sur le code postal et sur la commune (en startswith)
            // Pour un nom ou un code postal, on fait une recherche sur le nom et sur la commune (en startswith)
            Expression<Func<CentreRassemblement, bool>> condition;
            // Up to two characters, or three characters starting with "97", counts as a department
            // number, so postcodes starting with it are also searched. An empty criterion takes
            // this branch, and its "%" patterns match every row whose tested column is not null. A
            // null criterion throws.
            if (critereRecherche.Length <= 2 || (critereRecherche.Length == 3 && critereRecherche.StartsWith("97")))
            {
                // The null checks keep rows with an empty column out of the LIKE comparison.
                condition = cr => (cr.Nom != null && SqlMethods.Like(cr.Nom, critereRechercheContains))
                                        || (cr.Commune != null && SqlMethods.Like(cr.Commune, critereRechercheStartsWith))
                                        || (cr.CodePostal != null && SqlMethods.Like(cr.CodePostal, critereRechercheStartsWith));
            }
            else
            {
                condition = cr => (cr.Nom != null && SqlMethods.Like(cr.Nom, critereRechercheContains))
                                        || (cr.Commune != null && SqlMethods.Like(cr.Commune, critereRechercheStartsWith));
            }

            var r = await DataService.Instance.GetItemsAsync<CentreRassemblement, string>(condition).ConfigureAwait(false);
            return r.Cast<ICentreRassemblement>().ToList();
        }
    }
}
