/*
 * Reads the SiteDemarcheQualite rows that belong to one loading site from the shared DataService
 * and returns them as a list typed by the interface. The generic table handling is inherited from
 * TableServiceBase.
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
    class SiteDemarcheQualiteService : TableServiceBase<ISiteDemarcheQualite, SiteDemarcheQualite>, ISiteDemarcheQualiteService
    {
        public  async Task<IList<ISiteDemarcheQualite>> FindBySiteAsync(int idSite)
        {
            var c = await DataService.Instance.GetItemsAsync<SiteDemarcheQualite, string>(d => d.IDSiteChargement == idSite).ConfigureAwait(false);

            // Cast turns each concrete SiteDemarcheQualite into an ISiteDemarcheQualite, and
            // ToList builds the IList the signature promises.
            return c.Cast<ISiteDemarcheQualite>().ToList();
        }

    }
}
