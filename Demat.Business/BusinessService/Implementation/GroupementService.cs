/*
 * Looks up and stores groupement records in a SQLite table through the shared DataService
 * instance, and returns them as IGroupement. The name lookup uses raw SQL with a bound parameter,
 * while the name/commune search and the IDBdPorc lookup use filter expressions.
 * FindOrAddByNomAsync calls FindByNomAsync first and calls SaveAsync only when no record has that
 * name.
 */
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Implementation
{
    class GroupementService : TableServiceBase<IGroupement, Groupement>, IGroupementService
    {
        public async Task<IGroupement> FindByNomAsync(string nom)
        {
            // The name is bound to the ? parameter, and LIMIT 1 keeps a single row when several
            // share the name; no match yields null.
            var query = "SELECT * FROM " + TableName + " WHERE Nom = ? LIMIT 1 ";

            return (await DataService.Instance.QueryAsync<Groupement>(query, nom).ConfigureAwait(false)).FirstOrDefault();
        }

        public async Task<IList<IGroupement>> FindAllAsync()
        {
            var query = "SELECT * FROM " + TableName + " ";

            var val = (await DataService.Instance.QueryAsync<Groupement>(query).ConfigureAwait(false));
            return val.Cast<IGroupement>().ToList();
        }


        public async Task<IGroupement> FindOrAddByNomAsync(string nom)
        {
            var groupement = await FindByNomAsync(nom);
            if (groupement == null)
            {
                groupement = CreateObject();
                // A record created here gets "TMP_" plus a fresh GUID as its IDBdPorc, so each new
                // record has a distinct identifier.
                groupement.IDBdPorc = string.Format("TMP_{0}", Guid.NewGuid());
                groupement.Nom = nom;

                await SaveAsync(groupement);
            }
            return groupement;
        }


        public async Task<IList<IGroupement>> FindByNomCommuneAsync(string critereRecherche)
        {
            // For "dupont" the pattern is "%dupont%", so Nom matches anywhere, while Commune must
            // start with the raw criterion, ignoring case.
            var critereRechercheContains = "%" + critereRecherche + "%";
            var query =
                await DataService.Instance.GetItemsAsync<Groupement, string>(
                    filter: g => (
                                                            (g.Nom != null && g.Nom.Like(critereRechercheContains))) 
                                    || (g.Commune != null && g.Commune.StartsWith(critereRecherche, StringComparison.CurrentCultureIgnoreCase)));
            return query.Cast<IGroupement>().ToList();
        }


        public async Task<IGroupement> GetByIDBdPorcAsync(string idBdPorc)
        {
            var query =
                       await DataService.Instance.GetItemsAsync<Groupement, string>
                       (
                           filter: g => g.IDBdPorc == idBdPorc);

            // Returns null when no row has this IDBdPorc.
            return query.FirstOrDefault();
        }
    }
}
