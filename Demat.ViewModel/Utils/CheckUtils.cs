/*
 * Sends a set of named parameters to the parameter-checking web service as indented JSON. It
 * authenticates with the stored user identifier and the decrypted stored password, passes the
 * stored country code, and returns the service's string reply.
 */
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Helpers;
using static Demat.Business.WebService.WebServices;
using Valderel.Core.Async;
using Valderel.Core.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.ViewModel.Utils
{
    public static class CheckUtils
    {
        public static async Task<string> CheckParametersAsync(Dictionary<string, string> parameters, IAsyncTaskCaller asyncTaskCaller = null)
        {
            string idmPratic = SettingsService.Identifiant;
            string password = SettingsService.Password;

            // A null dictionary serializes to the JSON text null rather than throwing.
            string parametresJSON = JsonConvert.SerializeObject(parameters,Newtonsoft.Json.Formatting.Indented);

            return await CheckParametersWebService.CheckParameters(idmPratic, CryptographyUtils.Decrypt(password), parametresJSON, SettingsService.CodePays, asyncTaskCaller);
        }
    }
}
