/*
 * Looks up loading sites in DataService by their IDM and can empty the whole SiteChargement table.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Valderel.Core.Dao;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Implementation
{
   internal class SiteChargementService : TableServiceBase<ISiteChargement, SiteChargement>, ISiteChargementService
    {
		public async Task<ISiteChargement> GetByIDMAsync(string idm)
		{


			var sites = await DataService.Instance.GetItemsAsync<SiteChargement, string>(s => s.IDM == idm).ConfigureAwait(false);
			// Returns null when no site has that IDM. If several sites share it, the first one
			// DataService returned is used.
			return sites.FirstOrDefault();
		}

		public async Task DeleteAllAsync()
		{

			await DataService.Instance.ClearTableAsync<SiteChargement>();
		}
	}
}
