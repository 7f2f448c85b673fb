/*
 * Reads and clears the application settings table through the shared DataService instance. Rows
 * are told apart by the CLE column: module rows come back as a list, the last-synchronisation row
 * comes back alone, and GetAllAsync returns every row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Dao;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessService.Interface;

namespace Demat.Business.BusinessService.Implementation
{
    class ParametrageAppliService : TableServiceBase<IParametrageAppli, ParametrageAppli>, IParametrageAppliService
    {

        #region IParametrageAppliService implementation
        public async Task<IList<IParametrageAppli>> GetModulesAsync()
        {
            string sqlQuery = "SELECT * FROM ParametrageAppli WHERE CLE = 'MODULE'";
            // Cast then ToList is needed because IList is invariant, so a list of ParametrageAppli
            // cannot be returned as IList of IParametrageAppli.
            return (await DataService.Instance.QueryAsync<ParametrageAppli>(sqlQuery).ConfigureAwait(false)).Cast<IParametrageAppli>().ToList();
        }

        public async Task<IParametrageAppli> GetDateHeureDerniereSynchroAsync()
        {
            string sqlQuery = "SELECT * FROM ParametrageAppli WHERE CLE = 'DATEHEURESYNCHRO'";
            // FirstOrDefault yields null when no synchronisation row exists yet, so callers must
            // handle null. If several rows match, all but the first are ignored.
            return (await DataService.Instance.QueryAsync<ParametrageAppli>(sqlQuery).ConfigureAwait(false)).Cast<IParametrageAppli>().FirstOrDefault();
        }

        public async Task DeleteAll()
        {
            await DataService.Instance.ClearTableAsync<ParametrageAppli>();
        }

        /// <summary>
        /// Obtient la liste de tous les paramètres
        /// </summary>
        public async Task<IList<IParametrageAppli>> GetAllAsync()
        {
            string sqlQuery = "SELECT * FROM ParametrageAppli";
            return (await DataService.Instance.QueryAsync<ParametrageAppli>(sqlQuery).ConfigureAwait(false)).Cast<IParametrageAppli>().ToList();
        }
        #endregion
    }
}
