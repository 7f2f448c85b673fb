/*
 * Gives derived web services their shared HTTP plumbing: a connectivity check, a lazily created
 * profile converter, a client factory bound to the configured server URL, builders for
 * form-encoded XML or JSON bodies, and a POST helper that turns failures into WebServiceException.
 * A typical call creates a client, builds content, and then calls GetResponseContentAsync, which
 * calls GetResponseAsync and inspects the status code. The base is an ObservableObject, so
 * subclasses can use Set and RaisePropertyChanged for their own state.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Demat.Business.Helpers;
using Demat.Business.Properties;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace Demat.Business.WebService.Service.Implementation
{
    internal abstract class WebServiceBase : ObservableObject, IWebService
    {
        #region Properties

        /// <summary>
        /// Asks the connectivity plugin on every read; nothing is cached.
        /// </summary>
        protected bool IsConnected
        {
            get { return CrossConnectivity.Current.IsConnected; }
        }

        private RemoteProfilUtilisateurConverter _profilUtilisateurConverter;
        protected RemoteProfilUtilisateurConverter ProfilUtilisateurConverter
        {
            get 
            {
                // Built on first access and reused afterwards; the check is not locked.
                if (_profilUtilisateurConverter == null)
                    _profilUtilisateurConverter = new RemoteProfilUtilisateurConverter();

                return _profilUtilisateurConverter;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Each call creates a new client and handler with a 60-second timeout, and the caller owns
        /// and disposes it, as the using blocks in the derived service do.
        /// </summary>
        protected HttpClient CreateHttpClient()
        {
            return new HttpClient(new HttpClientHandler())
            {
                BaseAddress = new Uri(WebServiceBaseResource.UrlServeur),
                Timeout = TimeSpan.FromSeconds(60)
            };
        }
        /// <summary>
        /// The value is appended after "xmlEntree=" without URL-encoding.
        /// </summary>
        protected HttpContent CreateHttpContent(string value)
        {
            return new StringContent(string.Format("xmlEntree={0}", value), Encoding.UTF8, "application/x-www-form-urlencoded");
        }
        protected HttpContent CreateHttpContentJSON(string value)
        {
            return new StringContent(value, Encoding.UTF8, "application/json");
        }
        protected HttpContent CreateHttpContentXmlJson(string valueXml, string valueJson)
        {
            return new StringContent(string.Format("xmlEntree={0}", valueXml), Encoding.UTF8, "application/x-www-form-urlencoded");
        }
        /// <summary>
        /// Serializes the request to XML with XmlSerializerUtils and sends it as the xmlEntree form
        /// value.
        /// </summary>
        protected HttpContent CreateHttpContent<T>(T request) where T: new()
        {
            return CreateHttpContent(XmlSerializerUtils.Serialize<T>(request));
        }

        protected HttpContent CreateHttpContentJSON<T>(T request) where T : new()
        {
            return CreateHttpContentJSON(JsonConvert.SerializeObject(request));
        }

        protected async Task<HttpResponseMessage> GetResponseAsync(HttpClient client, HttpContent content, string requestUri)
        {
            HttpResponseMessage myResponse = null;

            try
            {
                Task<HttpResponseMessage> myRequestTask = client.PostAsync(requestUri, content);
                // WhenAny returns whichever task ends first. If the 90-second delay wins,
                // myResponse stays null, although the client's own 60-second timeout normally ends
                // the request earlier by throwing.
                var taskResponse = await Task.WhenAny(myRequestTask, Task.Delay(90000)).ConfigureAwait(false);

                if (taskResponse == myRequestTask)
                    myResponse = await myRequestTask.ConfigureAwait(false);
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {
                // Every exception, including a timeout cancellation, is replaced by the same
                // network error, and the original exception is not kept.
                throw new WebServiceException(TypeErreurWebService.Reseau, BusinessResources.ErreurReseau, log: true);
            }

            if (myResponse == null)
                throw new WebServiceException(TypeErreurWebService.Reseau, BusinessResources.ErreurReseau, log: true);

            return myResponse;
        }

        /// <summary>
        /// Maps failures to error kinds: 403 gives Authentification with the user name in the
        /// message, 405 gives ApplicationObsolete, and 500 gives a generic server error. Any other
        /// failure reads the body: a blank body is reported as a network error, otherwise the body
        /// becomes the message. A successful response returns its content unread.
        /// </summary>
        protected async Task<HttpContent> GetResponseContentAsync(HttpClient client, HttpContent content, string requestUri, string utilisateur)
        {
            var response = await GetResponseAsync(client, content, requestUri);

            if (!response.IsSuccessStatusCode)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
					var message = string.Format(BusinessResources.ErreurAuthentification, utilisateur);

                    throw new WebServiceException(TypeErreurWebService.Authentification, message, log: true);
                }

                else if (response.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)//405
                {
					throw new WebServiceException(TypeErreurWebService.ApplicationObsolete, BusinessResources.ApplicationObsolete, log: true);
                }
                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    throw new WebServiceException(TypeErreurWebService.Autre, BusinessResources.ErreurServeur, log: true);
                }

                var raisonExtension = await response.Content.ReadAsStringAsync().ConfigureAwait(false);


                if (string.IsNullOrWhiteSpace(raisonExtension))
                {
                    throw new WebServiceException(TypeErreurWebService.Reseau, BusinessResources.ErreurReseau, log: true);
                }
                else

                {
                    // Removes HTML line breaks from the server text, so "a<br>b" is shown as "ab".
                    throw new WebServiceException(TypeErreurWebService.Autre, raisonExtension.Replace("<br>", string.Empty), log: true);
                }


            }
            return response.Content;
        }

        #endregion
    }
}
