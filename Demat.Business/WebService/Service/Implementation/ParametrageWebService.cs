/*
 * Retrieves the ICA parameter content for a given TypeBonEnlevement as raw text. The business enum
 * value is translated to its remote counterpart and sent to get_ica_param.php with the
 * credentials, the standard profile and the application version. The response body is returned
 * unparsed. Nothing is sent, and null is returned, when the base class reports no connection.
 */
using System.Threading.Tasks;
using System.Net.Http;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Interface;
using Demat.Business.BusinessService;

namespace Demat.Business.WebService.Service.Implementation
{
    internal class ParametrageWebService : WebServiceBase, IParametrageWebService
    {
        private RemoteTypeBonEnlevementConverter _typeBonEnlevementConverter;
        /// <summary>
        /// Created on first access and then kept for the life of this service instance.
        /// </summary>
        private RemoteTypeBonEnlevementConverter TypeBonEnlevementConverter
        {
            get
            {
                if (this._typeBonEnlevementConverter == null)
                {
                    this._typeBonEnlevementConverter = new RemoteTypeBonEnlevementConverter();
                }
                return this._typeBonEnlevementConverter;
            }
        }

        public async Task<string> GetParametrageICAAsync(string utilisateur, string password, Demat.Business.BusinessObject.Interface.TypeBonEnlevement typeBon)
        {
            // Null means no request was made because the service was not connected.
            string content = null;

            if (this.IsConnected)
            {
                var remoteRequest = new RemoteParametrageICARequest()
                {
                    Utilisateur = utilisateur,
                    Password = password,
                    TypeBonEnlevement = this.TypeBonEnlevementConverter.ConvertToRemoteTypeBonEnlevement(typeBon),
                    Profil = RemoteProfilUtilisateur.Standard,
                    Version = Valderel.Core.AppUpdateService.Instance.CurrentVersion.ToString()
                };

                using (var client = this.CreateHttpClient())
                using (var httpContent = this.CreateHttpContent(remoteRequest))
                {
                    var responseContent = await this.GetResponseContentAsync(client, httpContent, "get_ica_param.php", utilisateur).ConfigureAwait(false);
                    // Read as a string rather than deserialized, so interpreting the parameter
                    // content is left to the caller.
                    content = await responseContent.ReadAsStringAsync().ConfigureAwait(false);
                }
            }

            return content;
        }
    }
}
