/*
 * Fetches the trucks for a driver from the remote server. When connected, it builds a user request
 * with the credentials, the profile converted from the current settings and the app version. It
 * posts that request to liste_camion.php through the base class helpers and deserializes the
 * response stream into RemoteCamions.
 */
namespace Demat.Business.WebService.Service.Implementation
{
    using Demat.Business.WebService.Object;
    using Demat.Business.WebService.Service.Interface;
    using Valderel.Core;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    internal class CamionWebService : WebServiceBase, ICamionWebService
    {
        public async Task<RemoteCamions> GetCamionsByChauffeurAsync(string utilisateur, string password)
        {
            // When offline, this returns null instead of throwing, so callers must handle a null
            // result.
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
                // Deserialization runs inside both using blocks, so the client and content are
                // still undisposed while the stream is read.
                var stream = await (await GetResponseContentAsync(httpClient, httpContent, "liste_camion.php", utilisateur).ConfigureAwait(false)).ReadAsStreamAsync().ConfigureAwait(false);
                return RemoteCamions.Deserialize(stream);
            }
        }
    }
}
