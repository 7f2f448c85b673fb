/*
 * Sends audits to a remote questionnaire service and loads them back, posting form-encoded bodies
 * to "services_questionnaires.php/audit/..." endpoints. Credentials always go in an "xmlEntree"
 * field as a small XML document, and any payload goes in a "jsonEntree" field. Downloaded audits
 * are deserialized with RemoteQuestionnaires and passed to RemoteAuditConverter, which returns the
 * local IAudit. The class also acts as its own IAsyncTask: when a caller is passed, each call
 * registers this instance and sets Description and IsBusy, and its finally block clears them.
 */
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Interface.Audit;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Properties;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object.Audit;
using Demat.Business.WebService.Service.Interface.Audit;
using Valderel.Core;
using Valderel.Core.Async;
using Valderel.Core.Navigation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Demat.Business.WebService.Service.Implementation.Audit
{
	/// <summary>
	/// One instance holds a single Description and IsBusy pair, so calls that overlap share it, and
	/// the first call to finish clears both.
	/// </summary>
	class AuditWebService : WebServiceBase, IAuditWebService, IAsyncTask
	{
		/// <summary>
		/// Backs IsBusy; set to true only while a call with an asyncTaskCaller is running.
		/// </summary>
		private bool _isBusy;
		private string _description;

		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
			private set
			{
				// Set is expected to report whether the value changed, so the derived
				// IsForegroundAndBusy notification fires only on a real change.
				if (Set(ref _isBusy, value))
				{
					RaisePropertyChanged("IsForegroundAndBusy");
				}
			}
		}

		/// <summary>
		/// Constant true, which makes IsForegroundAndBusy equal to IsBusy.
		/// </summary>
		public bool IsForeground
		{
			get { return true; }
		}

		public bool IsForegroundAndBusy
		{
			get { return IsForeground && IsBusy; }
		}

		/// <summary>
		/// Always indeterminate, which matches the -1 returned by ProgressValue.
		/// </summary>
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
				Set(ref _description, value);
			}
		}

		public double ProgressValue
		{
			get { return -1; }
		}

		/// <summary>
		/// Posts a serialized audit to audit/insert and returns the raw response body. It returns
		/// null when offline or when the status code is not a success, and, unlike the other calls,
		/// it shows no error message.
		/// </summary>
		public async Task<string> SendAuditAsync(string utilisateur, string password, string json, string message = null, IAsyncTaskCaller asyncTaskCaller = null)
		{
			// Set only after registration succeeds, so the finally block undoes only what was
			// done; asyncTaskCaller is never null when this is true.
			bool descriptionChanged = false;

			try
			{
				if (IsConnected)
				{
					if (string.IsNullOrEmpty(message))
					{
						message = BusinessResources.EnregistrementAuditEnCours;
					}

					if (asyncTaskCaller != null)
					{
						Description = message;
						IsBusy = true;
						asyncTaskCaller.RegisterAsyncTask(this);
						descriptionChanged = true;
					}

					// If CurrentVersion is null, EscapeXml returns null and the concatenation
					// writes it as empty, giving "<version></version>".
					KeyValuePair<string, string>[] kv = new KeyValuePair<string, string>[]
					{
						new KeyValuePair<string, string>("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password><version>" + EscapeXml(AppUpdateService.Instance.CurrentVersion?.ToString()) + "</version></xmlEntree>"),
						new KeyValuePair<string, string>("jsonEntree", json)
					};
					// WebUtility.UrlEncode turns spaces into "+" and escapes "&" and "=", so a
					// JSON value with those characters cannot split the form into extra pairs.
					IEnumerable<string> encodedPairs = kv.Select(i => WebUtility.UrlEncode(i.Key) + "=" + WebUtility.UrlEncode(i.Value));

					StringContent content = new StringContent(string.Join("&", encodedPairs), null, "application/x-www-form-urlencoded");

					using (HttpClient httpClient = CreateHttpClient())
					{
						HttpResponseMessage response = await httpClient.PostAsync("services_questionnaires.php/audit/insert", content);
						if (response.IsSuccessStatusCode)
						{
							return await response.Content.ReadAsStringAsync();
						}
					}
				}
			}
			finally
			{
				if (descriptionChanged)
				{
					Description = string.Empty;
					IsBusy = false;
					asyncTaskCaller.UnregisterAsyncTask(this);
				}
			}

			return null;
		}

		/// <summary>
		/// Downloads one audit from audit/audit and saves it locally through the converter. It
		/// returns null only when offline, after showing an error message.
		/// </summary>
		public async Task<IAudit> GetAuditAsync(string utilisateur, string password, string AuditId, string IdQuestionnaireToUse, IAsyncTaskCaller asyncTaskCaller = null)
		{
			bool descriptionChanged = false;

			try
			{
				if (IsConnected)
				{
					// On met à jour la description de l'activité en cours uniquement si elle n'a jamais été mise à jour
					if (asyncTaskCaller != null)
					{
						Description = BusinessResources.EnregistrementAuditEnCours;
						IsBusy = true;
						asyncTaskCaller.RegisterAsyncTask(this);
						descriptionChanged = true;
					}

					Dictionary<string, string> kv = new Dictionary<string, string>();
					// The newQuestionnaire element is added only when an id is given; null or
					// empty sends just user, password and audit.
					if (string.IsNullOrEmpty(IdQuestionnaireToUse))
					{
						kv.Add("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password><audit>" + EscapeXml(AuditId) + "</audit></xmlEntree>");
					}
					else
					{
						kv.Add("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password><audit>" + EscapeXml(AuditId) + "</audit><newQuestionnaire>" + EscapeXml(IdQuestionnaireToUse) + "</newQuestionnaire></xmlEntree>");
					}

					FormUrlEncodedContent content = new FormUrlEncodedContent(kv);

					using (HttpClient httpClient = CreateHttpClient())
					{
						// The stream is read directly, so whatever GetResponseContentAsync does on
						// failure decides how errors reach the caller.
						HttpContent httpContent = await GetResponseContentAsync(httpClient, content, "services_questionnaires.php/audit/audit", utilisateur).ConfigureAwait(false);
						RemoteAudit distantAudit = RemoteQuestionnaires.DeserializeAudit(await httpContent.ReadAsStreamAsync().ConfigureAwait(false));
						RemoteAuditConverter converter = new RemoteAuditConverter();

						return await converter.UpdateLocalObjectsAsync(distantAudit);
						
					}
					

				}
				else
				{
					await MessageService.Instance.DisplayErrorMessageAsync("Pas de connexion internet");
				}
			}
			finally
			{
				if (descriptionChanged)
				{
					Description = string.Empty;
					IsBusy = false;
					asyncTaskCaller.UnregisterAsyncTask(this);
				}
			}

			return null;
		}

		/// <summary>
		/// Asks audit/preaudit for a pre-audit built from a questionnaire and an IDM value, then
		/// converts it like GetAuditAsync.
		/// </summary>
		public async Task<IAudit> GetPreAuditAsync(string utilisateur, string password, string idm, string IdQuestionnaire, IAsyncTaskCaller asyncTaskCaller = null)
		{
			bool descriptionChanged = false;

			try
			{
				if (IsConnected)
				{
					// On met à jour la description de l'activité en cours uniquement si elle n'a jamais été mise à jour
					if (asyncTaskCaller != null)
					{
						Description = BusinessResources.EnregistrementAuditEnCours;
						IsBusy = true;
						asyncTaskCaller.RegisterAsyncTask(this);
						descriptionChanged = true;
					}

					Dictionary<string, string> kv = new Dictionary<string, string>();
					kv.Add("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password></xmlEntree>");
					// int.Parse throws on a null or non-numeric id before any request is sent. For
					// "12" and "A1" the field becomes {"IdQuestionnaire" : 12 , "IDM" : "A1"}.
					kv.Add("jsonEntree", "{\"IdQuestionnaire\" : " + JsonConvert.ToString(int.Parse(IdQuestionnaire)) + " , \"IDM\" : " + JsonConvert.ToString(idm) + "}");

					FormUrlEncodedContent content = new FormUrlEncodedContent(kv);

					using (HttpClient httpClient = CreateHttpClient())
					{
						HttpContent httpContent = await GetResponseContentAsync(httpClient, content, "services_questionnaires.php/audit/preaudit", utilisateur).ConfigureAwait(false);
						string answer = await httpContent.ReadAsStringAsync();
						RemoteAudit distantAudit = RemoteQuestionnaires.DeserializeAudit(await httpContent.ReadAsStreamAsync().ConfigureAwait(false));
						RemoteAuditConverter converter = new RemoteAuditConverter();

						return await converter.UpdateLocalObjectsAsync(distantAudit);

					}


				}
				else
				{
					await MessageService.Instance.DisplayErrorMessageAsync("Pas de connexion internet");
				}
			}
			finally
			{
				if (descriptionChanged)
				{
					Description = string.Empty;
					IsBusy = false;
					asyncTaskCaller.UnregisterAsyncTask(this);
				}
			}

			return null;
		}


		/// <summary>
		/// Same request shape as GetAuditAsync, sent to audit/auditcv instead.
		/// </summary>
		public async Task<IAudit> GetCvAuditAsync(string utilisateur, string password, string AuditId, string IdQuestionnaireToUse, IAsyncTaskCaller asyncTaskCaller = null)
		{
			bool descriptionChanged = false;

			try
			{
				if (IsConnected)
				{
					// On met à jour la description de l'activité en cours uniquement si elle n'a jamais été mise à jour
					if (asyncTaskCaller != null)
					{
						Description = BusinessResources.EnregistrementAuditEnCours;
						IsBusy = true;
						asyncTaskCaller.RegisterAsyncTask(this);
						descriptionChanged = true;
					}

					Dictionary<string, string> kv = new Dictionary<string, string>();
					if (string.IsNullOrEmpty(IdQuestionnaireToUse))
					{
						kv.Add("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password><audit>" + EscapeXml(AuditId) + "</audit></xmlEntree>");
					}
					else
					{
						kv.Add("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password><audit>" + EscapeXml(AuditId) + "</audit><newQuestionnaire>" + EscapeXml(IdQuestionnaireToUse) + "</newQuestionnaire></xmlEntree>");
					}

					FormUrlEncodedContent content = new FormUrlEncodedContent(kv);

					using (HttpClient httpClient = CreateHttpClient())
					{
						HttpContent httpContent = await GetResponseContentAsync(httpClient, content, "services_questionnaires.php/audit/auditcv", utilisateur).ConfigureAwait(false);

						RemoteAudit distantAudit = RemoteQuestionnaires.DeserializeAudit(await httpContent.ReadAsStreamAsync().ConfigureAwait(false));
						RemoteAuditConverter converter = new RemoteAuditConverter();

						return await converter.UpdateLocalObjectsAsync(distantAudit);

					}


				}
				else
				{
					await MessageService.Instance.DisplayErrorMessageAsync("Pas de connexion internet");
				}
			}
			finally
			{
				if (descriptionChanged)
				{
					Description = string.Empty;
					IsBusy = false;
					asyncTaskCaller.UnregisterAsyncTask(this);
				}
			}

			return null;
		}

		/// <summary>
		/// Deletes the remote copy of an audit, identified by its IDBdPorc. It returns true only if
		/// the request completes without an exception.
		/// </summary>
		public async Task<bool> DeleteAuditAsync(string utilisateur, string password, IAudit audit, IAsyncTaskCaller asyncTaskCaller = null)
		{
			bool descriptionChanged = false;

			bool deleteSuccessful = false;
			try
			{
				if (IsConnected)
				{
					// On met à jour la description de l'activité en cours uniquement si elle n'a jamais été mise à jour
					if (asyncTaskCaller != null)
					{
						Description = BusinessResources.SuppressionAuditsASupprimer;
						IsBusy = true;
						asyncTaskCaller.RegisterAsyncTask(this);
						descriptionChanged = true;
					}

					Dictionary<string, string> kv = new Dictionary<string, string>();
					// The audit must also implement IBdPorcObject; otherwise the cast throws
					// before anything is sent.
					kv.Add("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password><audit>" + EscapeXml(((IBdPorcObject)audit).IDBdPorc) + "</audit></xmlEntree>");

					FormUrlEncodedContent content = new FormUrlEncodedContent(kv);

					using (HttpClient httpClient = CreateHttpClient())
					{
						// The response body is ignored: reaching the next line is what counts as
						// success.
						await GetResponseContentAsync(httpClient, content, "services_questionnaires.php/audit/delete", utilisateur).ConfigureAwait(false);
						deleteSuccessful = true;
					}
				}
				else
				{
					await MessageService.Instance.DisplayErrorMessageAsync("Pas de connexion internet");
				}
			}
			catch (WebServiceException)
			{
				
			}
			finally
			{
				if (descriptionChanged)
				{
					Description = string.Empty;
					IsBusy = false;
					asyncTaskCaller.UnregisterAsyncTask(this);
				}
			}
			return deleteSuccessful;
		}
		
		/// <summary>
		/// Creates an audit on the server through audit/startAudit and returns the response body as
		/// text, or null when offline.
		/// </summary>
		public async Task<string> StartAuditToRemoteServerAsync(string utilisateur, string password, string jsonvalues, string nom, string IdQuestionnaire, IAsyncTaskCaller asyncTaskCaller = null)
		{
			bool descriptionChanged = false;

			try
			{
				if (IsConnected)
				{
					// On met à jour la description de l'activité en cours uniquement si elle n'a jamais été mise à jour
					if (asyncTaskCaller != null)
					{
						Description = BusinessResources.EnregistrementAuditEnCours;
						IsBusy = true;
						asyncTaskCaller.RegisterAsyncTask(this);
						descriptionChanged = true;
					}

					Dictionary<string, string> kv = new Dictionary<string, string>();
					kv.Add("xmlEntree", "<xmlEntree><user>" + EscapeXml(utilisateur) + "</user><password>" + EscapeXml(password) + "</password></xmlEntree>");
					// SerializeObject on a string writes it as a JSON string literal, not as
					// nested JSON. For jsonvalues {"a":1}, json_values becomes "{\"a\":1}", and
					// the receiving side has to parse it again.
					kv.Add("jsonEntree", "{\"IdQuestionnaire\" : " + JsonConvert.ToString(int.Parse(IdQuestionnaire)) + " , \"Nom\" : " + JsonConvert.ToString(nom) + ",\"json_values\" : " + JsonConvert.SerializeObject(jsonvalues) + " }");

					FormUrlEncodedContent content = new FormUrlEncodedContent(kv);

					using (HttpClient httpClient = CreateHttpClient())
					{
						HttpContent httpContent = await GetResponseContentAsync(httpClient, content, "services_questionnaires.php/audit/startAudit", utilisateur).ConfigureAwait(false);
						return httpContent.ReadAsStringAsync().Result;
					}
				}
				else
				{
					await MessageService.Instance.DisplayErrorMessageAsync("Pas de connexion internet");
					return null;
				}
			}
			finally
			{
				if (descriptionChanged)
				{
					Description = string.Empty;
					IsBusy = false;
					asyncTaskCaller.UnregisterAsyncTask(this);
				}
			}
		}

		/// <summary>
		/// Builds the JSON sent by SendAuditAsync from a local audit and its stored answers,
		/// without any network call. The optional status is copied only when it is not null.
		/// </summary>
		public async Task<string> ConvertAuditToJson(IAudit auditToSend, string status = null)
		{
            AuditAnswerForJson enveloppe = new AuditAnswerForJson();
            enveloppe.IDBdPorc = ((IBdPorcObject)auditToSend).IDBdPorc;
            enveloppe.Parametres = auditToSend.Parametres;
            enveloppe.DateCreation = auditToSend.DateCreation;
            enveloppe.Nom = auditToSend.Nom;
            if (status != null)
            {
                enveloppe.Status = status;
            }
            
            // An empty parent id is sent as null rather than as an empty string.
            if (!string.IsNullOrEmpty(auditToSend.IDBdPorcAuditParent))
            {
                enveloppe.IDBdPorcAuditParent = auditToSend.IDBdPorcAuditParent;
            }
            else
            {
                enveloppe.IDBdPorcAuditParent = null;
            }
            
            enveloppe.Type = auditToSend.Etape;
            // The questionnaire's IDBdPorc must be numeric, or int.Parse throws.
            enveloppe.IdQuestionnaire = int.Parse(((IBdPorcObject)auditToSend.Questionnaire).IDBdPorc);
            enveloppe.Reponses = new List<IUtilisateurReponse>();

            // Signature for LPF
            if (auditToSend.Signature != null && auditToSend.Questionnaire.TypeQuestionnaire == "LPF" && auditToSend.Signature.Length > 0)
            {
                // The signature is Base64-encoded and included only for "LPF" questionnaires with
                // a non-empty byte array; other audits leave Signature unset.
                enveloppe.Signature = Convert.ToBase64String(auditToSend.Signature);
            }

			// Liste des reponses de l'audit
            IList<IUtilisateurReponse> reponsesAudit = await UtilisateurReponseService.FindByAudit(auditToSend.ID);

			// A null answer list leaves Reponses as an empty list, so the JSON still contains the
			// array.
			if (reponsesAudit != null)
			{
				foreach (IUtilisateurReponse element in reponsesAudit)
				{
					enveloppe.Reponses.Add(element);
				}
			}

            string json = JsonConvert.SerializeObject(enveloppe);

            return json;
		}

		/// <summary>
		/// Escapes the five XML special characters so user values cannot break the hand-built
		/// xmlEntree document. For example, "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c".
		/// </summary>
		private static string EscapeXml(string value)
		{
			// Null and empty inputs are returned unchanged, so callers still get an empty element
			// when they concatenate the result.
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			// Ampersand must be replaced first; doing it later would re-escape the "&" of entities
			// already produced, so "<" would turn into "&amp;lt;".
			return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
		}
	}
}
