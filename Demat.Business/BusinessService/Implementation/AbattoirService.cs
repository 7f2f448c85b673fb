/*
 * Looks up abattoir records through the shared DataService instance. One method does a free-text
 * search over name, commune and, for short inputs, postal code. The other fetches a single record
 * by IDBdPorc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
    class AbattoirService : TableServiceBase<IAbattoir, Abattoir>, IAbattoirService
    {
        public async Task<IList<IAbattoir>> FindByNomCommuneNumeroDepartementAsync(string critereRecherche)
        {
            // Wrapping the input in % makes SQL LIKE match it anywhere in the text, for example
            // "ren" gives "%ren%".
            var critereRechercheContains = "%" + critereRecherche + "%";
            var critereRechercheStartsWith = critereRecherche + "%";
            Expression<Func<Abattoir, bool>> predicate;
            // Short inputs are treated as a possible department prefix, so "35" and "971" also
            // match postal codes starting with them, while "750" does not.
            if (critereRecherche.Length <= 2 || critereRecherche.Length == 3 && critereRecherche.StartsWith("97"))
            {
                predicate = a =>
                    a.Nom != null && SqlMethods.Like(a.Nom, critereRechercheContains)
                    || a.Commune != null && SqlMethods.Like(a.Commune, critereRechercheContains)
                    || a.CodePostal != null && SqlMethods.Like(a.CodePostal, critereRechercheStartsWith);
            }
            else
            {
                predicate = a =>
                    a.Nom != null && SqlMethods.Like(a.Nom, critereRechercheContains)
                    || a.Commune != null && SqlMethods.Like(a.Commune, critereRechercheContains);
            }
            var list = await DataService.Instance.GetItemsAsync<Abattoir, string>(predicate).ConfigureAwait(false);
            // Each Abattoir is cast to the interface to fit the return type.
            return list.Cast<IAbattoir>().ToList();
        }

        public async Task<IAbattoir> FindByIDBdPorcAsync(string idBdPorc)
        {
            var list = await DataService.Instance.GetItemsAsync<Abattoir, string>(a => a.IDBdPorc == idBdPorc).ConfigureAwait(false);
            // Returns null when no record has that identifier.
            return list.FirstOrDefault();
        }
    }
}
