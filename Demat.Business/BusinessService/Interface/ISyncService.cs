using Demat.Business.BusinessObject.Interface;
using Valderel.Core.Async;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Sync with the central server, with one entry point for each user profile.
    /// </summary>
    public interface ISyncService : IAsyncTask
    {
        /// <summary>
        /// Synchronise toutes les données de l'appareil avec le serveur central
        /// </summary>
        /// <param name="syncForcee"></param>
        /// <param name="asyncTaskCaller"></param>
        /// <returns></returns>
        Task<string> SynchronizeAsync(bool syncForcee, string utilisateur = null, string password = null, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// Synchronise toutes les données de l'éleveur avec le serveur central
        /// </summary>
        /// <param name="sites"></param>
        /// <param name="syncForcee"></param>
        /// <param name="asyncTaskCaller"></param>
        /// <returns></returns>
        Task<string> SynchronizeEleveurAsync(IList<ISiteChargement> sites, bool syncForcee, bool syncBEForcee, IAsyncTaskCaller asyncTaskCaller = null, bool alertEnvoi = false);

        /// <summary>
        /// Syncs a single site; the returned flag reports the outcome.
        /// </summary>
        Task<bool> SynchronizeSiteAsync(ISiteChargement site, IAsyncTaskCaller asyncTaskCaller = null, string utilisateur = null, string password = null);

        /// <summary>
        /// Vérifie les données de l'appareil et les met à jour si nécessaire
        /// </summary>
        /// <param name="asyncTaskCaller"></param>
        /// <returns></returns>
        Task CheckDatabaseAsync(IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// Synchronise toutes les données de l'appareil chauffeur avec le serveur central
        /// </summary>
        /// <param name="syncForcee"></param>
        /// <param name="asyncTaskCaller"></param>
        /// <returns></returns>
        Task<string> SynchronizeChauffeurAsync(bool syncForcee, bool changementChauffeur, IAsyncTaskCaller asyncTaskCaller = null, bool alertEnvoi = false);


        /// <summary>
        /// Synchronise toutes les données de l'appareil Auditeur avec le serveur central
        /// </summary>
        /// <param name="syncForcee"></param>
        /// <param name="asyncTaskCaller"></param>
        /// <returns></returns>
        Task<string> SynchronizeAuditeurAsync(bool syncForcee, IAsyncTaskCaller asyncTaskCaller = null, bool alertEnvoi = false);

    }
}
