/*
 * Fetches the remote list of RemoteAbattoir items. When the base class reports a connection, it
 * posts a request to liste_abattoir.php carrying the credentials, the standard profile and the
 * running application version. It then deserializes the response stream into a list.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Demat.Business.BusinessService;
using Demat.Business.Helpers;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Interface;
using System.Collections.Generic;

namespace Demat.Business.WebService.Service.Implementation
{
    internal class AbattoirWebService : WebServiceBase, IAbattoirWebService
    {
        public async Task<IList<RemoteAbattoir>> GetAbattoirsAsync(string utilisateur, string password)
        {
            // Stays null when not connected, so callers must tell a skipped call (null) apart from
            // an empty list.
            IList<RemoteAbattoir> abattoirs = null;

            if (this.IsConnected)
            {
                RemoteAbattoirRequest remoteRequest = new RemoteAbattoirRequest()
                {
                    Utilisateur = utilisateur,
                    Password = password,
                    Profil = RemoteProfilUtilisateur.Standard,
                    Version = Valderel.Core.AppUpdateService.Instance.CurrentVersion.ToString()
                };

                using (var client = this.CreateHttpClient())
                using (var httpContent = this.CreateHttpContent(remoteRequest))
                {
                    var responseContent = await this.GetResponseContentAsync(client, httpContent, "liste_abattoir.php", utilisateur).ConfigureAwait(false);
                    var httpStream = await responseContent.ReadAsStreamAsync().ConfigureAwait(false);
                    // The stream is deserialized with RemoteAbattoirs as the root type and
                    // RemoteAbattoir as the item type.
                    abattoirs = XmlSerializerUtils.DeserializeList<RemoteAbattoirs, RemoteAbattoir>(httpStream);
                }
            }

            return abattoirs;
        }
    }
}
