using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Service de fond qui envoie ce qui est en attente : bons d'enlèvement, tournées et audits.
    /// </summary>
    public interface IBackgroundService
    {
        /// <summary>
        /// Démarre les envois périodiques
        /// </summary>
        void Start();

        Task<IResultatEnvoi> EnvoyerTousLesBonsAsync();

        Task<IResultatEnvoi> EnvoyerToutesLesTourneesAsync();

        Task<IResultatEnvoi> EnvoyerTousLesAuditsAEnvoyerAsync();

        Task<IResultatEnvoi> EnvoyerTousLesAuditsASupprimerAsync();
    }
}
