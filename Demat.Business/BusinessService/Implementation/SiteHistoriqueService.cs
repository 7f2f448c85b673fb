/*
 * Finds stored SiteHistorique records of a given TypeSite through DataService.Instance. One lookup
 * matches on IDM, or on name when no IDM is given. The other returns the three most recently
 * updated records of a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
    class SiteHistoriqueService : TableServiceBase<ISiteHistorique, SiteHistorique>, ISiteHistoriqueService
    {
        public async Task<ISiteHistorique> FindByIDMOrNomAsync(string idm, string nom, TypeSiteHistorique typeSite)
        {
            SiteHistorique site;

            // A null, empty or whitespace-only idm counts as absent, so the search falls back to
            // the name.
            if (!string.IsNullOrWhiteSpace(idm))
                site = (await DataService.Instance.GetItemsAsync<SiteHistorique, string>(
                        site1 => site1.IDM == idm && site1.TypeSite == typeSite).ConfigureAwait(false))
                    .FirstOrDefault();

            else
            {
                // Only records with a null IDM are considered here, so a name match never returns
                // a record that already carries an IDM.
                site = (await DataService.Instance.GetItemsAsync<SiteHistorique, string>(
                        site1 => site1.IDM == null && site1.Nom == nom && site1.TypeSite == typeSite).ConfigureAwait(false))
                    .FirstOrDefault();
            }

            // FirstOrDefault gives null when nothing matches, so callers must handle a null site.
            return site;
        }

        public async Task<IList<ISiteHistorique>> GetRecentsSiteHistoriqueAsync(TypeSiteHistorique typeSite)
        {
            // The enum is written as its integer value. Sorting by LastUpdateDate descending with
            // LIMIT 3 returns at most three rows, newest first.
            string query = string.Format(@"SELECT * FROM {0} 
                                           WHERE TypeSite = {1} 
                                           ORDER BY LastUpdateDate DESC LIMIT 3", TableName, (int)typeSite);

            var c = await DataService.Instance.QueryAsync<SiteHistorique>(query).ConfigureAwait(false);

            return c.Cast<ISiteHistorique>().ToList();
        }
    }
}
