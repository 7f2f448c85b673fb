/*
 * Asks the webhook web service at the given URL for information about one question of an audit. It
 * passes the stored login with its decrypted password and the audit's parameters JSON, and returns
 * the service's string reply.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Helpers;
using static Demat.Business.WebService.WebServices;
using Valderel.Core.Async;
using System.Threading.Tasks;

namespace Demat.ViewModel.Utils
{
    public static class WebhookUtils
    {
        public static async Task<string> RechercherInfoAsync(IAudit audit, int idQuestion, string url, IAsyncTaskCaller asyncTaskCaller = null)
        {
            string idmPratic = SettingsService.Identifiant;
            string password = CryptographyUtils.Decrypt(SettingsService.Password);

            string parametresJSON = audit.Parametres;

            return await WebhookWebService.RechercherInfoAsync(idmPratic, password, url, idQuestion, parametresJSON, asyncTaskCaller);
        }
    }
}
