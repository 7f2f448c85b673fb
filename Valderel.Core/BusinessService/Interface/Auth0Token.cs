/*
 * Plain data holder pairing an email with identity and refresh token strings.
 */
namespace Valderel.Core.BusinessService.Interface
{
    public class Auth0Token
    {
        public string Email { get; set; }

        public string IdentityToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
