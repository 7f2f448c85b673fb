using System;
using System.Threading.Tasks;

namespace Valderel.Core.BusinessService.Interface
{
    /// <summary>
    /// Sign-in contracts; both return null on failure, so callers test for null rather than catch.
    /// </summary>
    public interface IAuthentificationService
    {
        /// <summary>
        /// Appelle l'interface de l'es2. Retourne un token en cas de réussite, ou null.
        /// </summary>
        Task<String> LoginAsync(Object client, String clientId, String url, String key);

        /// <summary>
        /// Appelle l'interface d'auth0. Retourne un token en cas de réussite, ou null.
        /// </summary>
        Task<Auth0Token> Auth0LoginAsync(String domain, String clientId, String scope, Auth0Token currentToken);
    }
}
