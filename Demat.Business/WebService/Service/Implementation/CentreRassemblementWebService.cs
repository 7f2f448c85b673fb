/*
 * Retrieves the list of RemoteCentreRassemblement items from the remote server. It sends the same
 * request shape as the truck service: credentials, converted profile and app version, posted to
 * liste_centre_rassemblement.php. The XML response is read as a RemoteCentresRassemblement
 * wrapper, and its items are returned as a list.
 */
namespace Demat.Business.WebService.Service.Implementation
{
    using Demat.Business.Helpers;
    using Demat.Business.WebService.Object;
    using Demat.Business.WebService.Service.Interface;
    using Valderel.Core;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    internal class CentreRassemblementWebService : WebServiceBase, ICentreRassemblementWebService
    {
        public async Task<IList<RemoteCentreRassemblement>> GetCentresRassemblementAsync(string utilisateur, string password)
        {
            // When offline, this returns null rather than an empty list, so callers must check for
            // null before iterating.
            if (!IsConnected)
            {
                return null;
            }

            RemoteUtilisateur remoteUtilisateur = new RemoteUtilisateur
            {
                Utilisateur = utilisateur,
                Password = password,
                Profil = ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(Business.BusinessService.BusinessServices.SettingsService.ProfilUtilisateur),
                Version = AppUpdateService.Instance.CurrentVersion.ToString()
            };

            using (HttpClient httpClient = CreateHttpClient())
            using (HttpContent httpContent = CreateHttpContent(remoteUtilisateur))
            {
                using (var stream = await (await GetResponseContentAsync(httpClient, httpContent, "liste_centre_rassemblement.php", utilisateur).ConfigureAwait(false)).ReadAsStreamAsync().ConfigureAwait(false))
                {
                    // The first type argument is the XML container and the second is the item
                    // type. The stream is disposed by the enclosing using once the list has been
                    // built.
                    return XmlSerializerUtils.DeserializeList<RemoteCentresRassemblement, RemoteCentreRassemblement>(stream);
                }
            }
        }
    }
}
