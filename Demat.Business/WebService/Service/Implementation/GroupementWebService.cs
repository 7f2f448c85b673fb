/*
 * Fetches the RemoteGroupement list without the base class content helper. It builds a
 * form-urlencoded body by hand, whose single field xmlEntree holds an unformatted XML document
 * with user, password and version. It posts that body to liste_groupement.php and deserializes the
 * response only when the status is a success.
 */
namespace Demat.Business.WebService.Service.Implementation
{
    using Demat.Business.Helpers;
    using Demat.Business.WebService.Object;
    using Demat.Business.WebService.Service.Interface;
    using Valderel.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    internal class GroupementWebService : WebServiceBase, IGroupementWebService
    {
        public async Task<IList<RemoteGroupement>> GetGroupementsAsync(string utilisateur, string password)
        {
            if (!IsConnected)
            {
                return null;
            }

            // Null user, password or version become empty strings, so every element is still
            // written; for example, a null password yields <password></password>.
            var allValues = new[]
            {
                new KeyValuePair<string, string>("xmlEntree", new XElement("xmlEntree",
                    new XElement("user", utilisateur ?? string.Empty),
                    new XElement("password", password ?? string.Empty),
                    new XElement("version", Convert.ToString(AppUpdateService.Instance.CurrentVersion) ?? string.Empty)).ToString(SaveOptions.DisableFormatting))
            };

            // Key and value are URL-encoded separately and then joined as key=value pairs with &.
            // With the single pair here, the body is xmlEntree= followed by the encoded XML.
            var encodedItems = allValues.Select(i => WebUtility.UrlEncode(i.Key) + "=" + WebUtility.UrlEncode(i.Value));
            // Passing a null encoding makes StringContent use its default UTF-8.
            var requestContent = new StringContent(String.Join("&", encodedItems), null, "application/x-www-form-urlencoded");

            using (HttpClient httpClient = CreateHttpClient())
            {
                HttpResponseMessage response = await httpClient.PostAsync("liste_groupement.php", requestContent);

                if (response.IsSuccessStatusCode)
                {
                    using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        return XmlSerializerUtils.DeserializeList<RemoteGroupements, RemoteGroupement>(stream);
                    }
                }

                // A non-success status also returns null, the same result as being offline, so
                // callers cannot tell the two cases apart from the return value.
                return null;
            }
        }
    }
}
