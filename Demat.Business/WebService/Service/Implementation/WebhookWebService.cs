/*
 * Posts a user name, password and optional JSON payload as a form to a web endpoint and returns
 * the response body as UTF-8 text. Both public methods take the same path: when connected, they
 * optionally mark the service busy and register it with the caller, build an escaped XML field
 * plus an optional JSON field, send them through GetResponseContentAsync, and read the resulting
 * stream. A finally block undoes registration and busy state only when they were set, so progress
 * state is reset even if the request throws. The two methods differ only in whether the XML
 * carries an idQuestion element.
 */
using Valderel.Core.Async;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Demat.Business.WebService.Service.Interface;
using Demat.Business.Properties;
using System.IO;
using System.Security;
using System.Text;
using Newtonsoft.Json;

namespace Demat.Business.WebService.Service.Implementation
{
    class WebhookWebService : WebServiceBase, IWebhookWebSerivce
    {
		#region Properties

		public bool IsBusy
		{
			get { return _isBusy; }
			private set
			{
				// When Set reports a change, IsForegroundAndBusy is notified too, because its
				// value is computed from IsBusy.
				if (Set(ref _isBusy, value, "IsBusy"))
				{
					RaisePropertyChanged("IsForegroundAndBusy");
				}
			}
		}

		public bool IsForeground
		{
			get { return true; }
		}

		public bool IsForegroundAndBusy
		{
			get
			{
				return IsForeground && IsBusy;
			}
		}

		public bool IsIndeterminate
		{
			get { return true; }
		}

		public string Description
		{
			get
			{
				return _description;
			}
			private set
			{
				Set(ref _description, value, "Description");
			}
		}

		public double ProgressValue
		{
			get
			{
				return -1;
			}
		}

		#endregion

		#region Attributes

		private bool _isBusy = true;

		private string _description;

		#endregion

		public async Task<string> RechercherInfoAsync(string utilisateur, string password, string url, int idQuestion, string json, IAsyncTaskCaller asyncTaskCaller = null)
        {
            // Records whether registration happened, so the finally block unregisters and clears
            // state only in that case; without a caller, IsBusy and Description are left
            // untouched.
            bool registered = false;
            try
            {
                if (IsConnected)
                {
                    if (asyncTaskCaller != null)
                    {
                        IsBusy = true;
                        Description = string.Format(BusinessResources.VerificationFormulaireAudit);
                        asyncTaskCaller.RegisterAsyncTask(this);
                        registered = true;
                    }

                    using (HttpClient httpClient = this.CreateHttpClient())
                    {
                        Dictionary<string, string> dictionnaire = new Dictionary<string, string>();
						// Values are XML-escaped before concatenation, so characters such as "<" or "&"
						// in a user name or password keep the XML structure intact.
						dictionnaire.Add("xmlEntree", "<xmlEntree><user>" + SecurityElement.Escape(utilisateur) + "</user><password>" + SecurityElement.Escape(password) + "</password>" + "<idQuestion>" + idQuestion + "</idQuestion></xmlEntree>");
						// A null or empty json leaves the jsonEntree field out of the form
						// entirely rather than sending it empty.
						if (!string.IsNullOrEmpty(json))
							dictionnaire.Add("jsonEntree", json);

						// The dictionary becomes an application/x-www-form-urlencoded body, so the
						// XML and JSON values are URL-encoded on top of the XML escaping.
						FormUrlEncodedContent postContentObjet = new FormUrlEncodedContent(dictionnaire);

                        // The inner await yields the response content and the outer await opens
                        // its stream; the reader decodes it as UTF-8 whatever charset the response
                        // declares.
                        using (Stream stream = await (await this.GetResponseContentAsync(httpClient, postContentObjet, url, utilisateur).ConfigureAwait(false)).ReadAsStreamAsync())
                        {
                            return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                        }
                    }
                }
                // Reached only when IsConnected is false, so callers get null without any request
                // being sent.
                return null;
            }
            finally
            {
                if (registered)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    Description = string.Empty;
                    IsBusy = false;
                }
            }
        }

        public async Task<string> GetWebresultAsync(string utilisateur, string password, string url, int idQuestion, string json, IAsyncTaskCaller asyncTaskCaller = null)
        {
            bool registered = false;
            try
            {
                if (IsConnected)
                {
                    if (asyncTaskCaller != null)
                    {
                        IsBusy = true;
                        Description = string.Format(BusinessResources.VerificationFormulaireAudit);
                        asyncTaskCaller.RegisterAsyncTask(this);
                        registered = true;
                    }

                    using (HttpClient httpClient = this.CreateHttpClient())
                    {
                        Dictionary<string, string> dictionnaire = new Dictionary<string, string>();
                        // Same escaping as RechercherInfoAsync, for example a user name "a&b" is
                        // sent as "a&amp;b", but no idQuestion element is included even though the
                        // parameter is accepted.
                        dictionnaire.Add("xmlEntree", "<xmlEntree><user>" + SecurityElement.Escape(utilisateur) + "</user><password>" + SecurityElement.Escape(password) + "</password></xmlEntree>");
                        if (!string.IsNullOrEmpty(json))
                            dictionnaire.Add("jsonEntree", json);

                        FormUrlEncodedContent postContentObjet = new FormUrlEncodedContent(dictionnaire);

                        using (Stream stream = await (await this.GetResponseContentAsync(httpClient, postContentObjet, url, utilisateur).ConfigureAwait(false)).ReadAsStreamAsync())
                        {
                            return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                        }
                    }
                }
                // As above, a disconnected state yields null with no request.
                return null;
            }
            finally
            {
                if (registered)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    Description = string.Empty;
                    IsBusy = false;
                }
            }
        }
    }
}
