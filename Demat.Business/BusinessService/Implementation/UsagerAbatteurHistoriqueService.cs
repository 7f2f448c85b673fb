/*
 * Finds one slaughterer-user history row. It searches by the IDBdPorc key when one is given, and
 * otherwise falls back to the name, but only among rows that have no IDBdPorc.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
    class UsagerAbatteurHistoriqueService : TableServiceBase<IUsagerAbatteurHistorique, UsagerAbatteurHistorique>, IUsagerAbatteurHistoriqueService
    {
        #region IUsagerAbatteurHistoriqueService implementation

        /// <summary>
        /// Méthode pour obtenir un usager par son IDBdPorc ou son Nom (si son IDBdPorc est nul)
        /// </summary>
        public async Task<IUsagerAbatteurHistorique> FindByIDBdPorcOrNomAsync(string idBdPorc, string nom)
        {
            IList<UsagerAbatteurHistorique> items;

            // Both a null and an empty idBdPorc take the name branch.
            if (!string.IsNullOrEmpty(idBdPorc))
            {
                items = await DataService.Instance.GetItemsAsync<UsagerAbatteurHistorique, string>(u =>
                                                                                u.IDBdPorc == idBdPorc).ConfigureAwait(false);
            }
            else
            {
                // Only rows whose IDBdPorc is null are matched here. A row that has an IDBdPorc is
                // never found by name, even when its Nom equals nom.
                items = await DataService.Instance.GetItemsAsync<UsagerAbatteurHistorique, string>(u => u.IDBdPorc == null && u.Nom == nom).ConfigureAwait(false);
            }

            // Returns null when no row matches, and otherwise the first row in the order the data
            // service returns them.
            return items.FirstOrDefault();
        }
        #endregion

    }

}
