// Stand-in du client Azure Mobile (paquet non servi ici) : InvokeApiAsync appelle {url}/api/{nom}?paramètres et lit le JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Microsoft.WindowsAzure.MobileServices
{
    /// <summary>Client d'un service mobile.</summary>
    public class MobileServiceClient
    {
        private readonly Uri _mobileAppUri;

        public MobileServiceClient(string mobileAppUri)
        {
            _mobileAppUri = new Uri(mobileAppUri.TrimEnd('/') + "/");
        }

        /// <summary>Appelle une API personnalisée ; une réponse en erreur lève une exception.</summary>
        public async Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
        {
            var query = parameters == null ? "" : "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(method, new Uri(_mobileAppUri, "api/" + apiName + query)))
            {
                request.Headers.Add("ZUMO-API-VERSION", "2.0.0");
                var response = await client.SendAsync(request).ConfigureAwait(false);
                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {content}");
                return JsonConvert.DeserializeObject<T>(content);
            }
        }
    }
}
