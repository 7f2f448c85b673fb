/*
 * Posts the user's credentials and profile as an XML form field to the server, either to check
 * audit-creation parameters, which returns the raw response text, or to run a keyword search,
 * which returns converted result objects. Both methods follow the same path: do nothing and return
 * null when offline, optionally show this object as a busy task through the given caller, build
 * form-encoded content, and send it through the base class's response helper. A finally block
 * undoes the busy state, and the busy and description properties raise change notifications so a
 * bound view can follow them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Helpers;
using Demat.Business.Properties;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Interface;
using GalaSoft.MvvmLight;
using Valderel.Core;
using Valderel.Core.Async;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Service.Implementation
{
	internal class CheckParametersWebService : WebServiceBase, ICheckParametersWebService
	{
		#region Methodes

		/// <summary>
		/// Replaces the five XML special characters with entities so user text cannot break the
		/// hand-built XML; &amp; must be replaced first, otherwise the &amp; of entities added
		/// later would be escaped again. For example "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c".
		/// Null stays null, which the string concatenation then treats as empty text.
		/// </summary>
		private static string EscapeXml(string value)
		{
			if (value == null)
				return null;

			return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
		}

		/// <summary>
		/// Returns the whole response body decoded as UTF-8, or null when there is no connection;
		/// request failures surface as WebServiceException after the finally block has cleared the
		/// busy state.
		/// </summary>
		public async Task<string> CheckParameters(string utilisateur, string password,string json, string codePays, IAsyncTaskCaller asyncTaskCaller = null)
		{
			var taskRegistered = false;

			try
			{
				if (IsConnected)
				{
					if (asyncTaskCaller != null)
					{
						// Busy state is set only when a caller is given to display it, and
						// taskRegistered records that it must be undone.
						IsBusy = true;

						Description = string.Format(BusinessResources.VerificationFormulaireAudit);

						asyncTaskCaller.RegisterAsyncTask(this);
						taskRegistered = true;
					}

					var pairs = new Dictionary<string, string>();

					// Only the Eleveur profile upper-cases the user name before escaping, so
					// utilisateur must be non-null on that path; other profiles send it unchanged.
					if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
						pairs.Add("xmlEntree",
							"<xmlEntree>" +
							"<user>" + EscapeXml(utilisateur.ToUpper()) + "</user>" +
							"<password>" + EscapeXml(password) + "</password>" +
							"<profil>" + ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(BusinessServices.SettingsService.ProfilUtilisateur).ToString() + "</profil>" +
							"<version>" + AppUpdateService.Instance.CurrentVersion?.ToString() + "</version>" +
							"</xmlEntree>");
					else
						pairs.Add("xmlEntree",
							"<xmlEntree>" +
							"<user>" + EscapeXml(utilisateur) + "</user>" +
							"<password>" + EscapeXml(password) + "</password>" +
							"<profil>" + ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(BusinessServices.SettingsService.ProfilUtilisateur).ToString() + "</profil>" +
							"<version>" + AppUpdateService.Instance.CurrentVersion?.ToString() + "</version>" +
							"</xmlEntree>");


					// The JSON field is optional, so the form may carry xmlEntree alone.
					if (!string.IsNullOrEmpty(json))
						pairs.Add("jsonEntree", json);


					// FormUrlEncodedContent URL-encodes each key and value, which is a separate
					// layer from the XML escaping applied inside the value.
					var req = new FormUrlEncodedContent(pairs);

					using (var client = CreateHttpClient())
					{
						var response = await GetResponseContentAsync(client, req, "check_creation_audit.php/", utilisateur).ConfigureAwait(false);

						using (var readStream = new StreamReader(await response.ReadAsStreamAsync(), Encoding.UTF8))
							return readStream.ReadToEnd();
					}
				}
			}
			finally
			{
				// Only a call that set the busy state clears it, so a call without a caller leaves
				// IsBusy and Description untouched.
				if (taskRegistered)
				{
					asyncTaskCaller.UnregisterAsyncTask(this);
					Description = string.Empty;
					IsBusy = false;
				}
			}

			return null;

		}

		/// <summary>
		/// Returns null when offline, an empty list when the response lacks the expected collection
		/// name, and otherwise the converted search results.
		/// </summary>
		public async Task<IList<BusinessObject.Interface.Audit.IResultParameter>> SearchParameters(string url, string utilisateur, string password, string critere, IAsyncTaskCaller asyncTaskCaller = null)
		{
			var taskRegistered = false;

			IList<BusinessObject.Interface.Audit.IResultParameter> resultParams = null;

			try
			{
				if (IsConnected)
				{
					if (asyncTaskCaller != null)
					{
						IsBusy = true;

						Description = string.Format(BusinessResources.VerificationFormulaireAudit);

						asyncTaskCaller.RegisterAsyncTask(this);
						taskRegistered = true;
					}
					var pairs = new Dictionary<string, string>();
					// Version and row count are fixed literals; concatenation turns them into the
					// text "1" and "5".
					pairs.Add("xmlEntree",
						"<xmlEntree>" +
						"<user>" + EscapeXml(utilisateur) + "</user>" +
						"<password>" + EscapeXml(password) + "</password>" +
						"<keyword>" + EscapeXml(critere) + "</keyword>" +
						"<version>" + 1 + "</version>" +
						"<nbRow>" + 5 + "</nbRow>" +
						"<profil>" + ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(BusinessServices.SettingsService.ProfilUtilisateur).ToString() + "</profil>" +
						"</xmlEntree>");

					var req = new FormUrlEncodedContent(pairs);

					using (var client = CreateHttpClient())
					{
						var response = await GetResponseContentAsync(client, req, url,utilisateur).ConfigureAwait(false);

						resultParams = new List<BusinessObject.Interface.Audit.IResultParameter>();
						string responseString = await response.ReadAsStringAsync().ConfigureAwait(false);

						// The response type is detected by a plain substring test for the Name
						// declared in the CollectionDataContract attribute of RemoteSites.
						if (responseString.Contains(typeof(RemoteSites).GetTypeInfo().GetCustomAttribute<CollectionDataContractAttribute>().Name))
						{

							// Reading the content again as a stream after reading it as a string
							// works because PostAsync buffers the full body by default.
							var fluxStationsLavage =  await response.ReadAsStreamAsync().ConfigureAwait(false);

							var lstParams = XmlSerializerUtils.DeserializeList<RemoteStationsLavage, RemoteStationLavage>(fluxStationsLavage);

							var converter = new RemoteStationLavageConverter();
							converter.UpdateLocalObjects(resultParams, lstParams);

						}

					}
				}
			}
			finally
			{
				if (taskRegistered)
				{
					asyncTaskCaller.UnregisterAsyncTask(this);
					Description = string.Empty;
					IsBusy = false;
				}
			}

			return resultParams;
		}

		#endregion

		#region IAsyncTask

		/// <summary>
		/// Starts as true, so a new instance reports busy until a call that was given a caller
		/// completes.
		/// </summary>
		private bool _isBusy = true;
		public bool IsBusy
		{
			get { return _isBusy; }
			private set
			{
				// Set returns true only when the value actually changed, and IsForegroundAndBusy
				// is then notified too because it is derived from IsBusy.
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
			get { return IsForeground && IsBusy; }
		}

		public bool IsIndeterminate
		{
			get { return true; }
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			private set
			{
				Set(ref _description, value, "Description");
			}
		}

		/// <summary>
		/// Stays at -1 while IsIndeterminate is always true, so no measured progress is ever
		/// reported.
		/// </summary>
		public double ProgressValue
		{
			get { return -1; }
		}

		#endregion
    }
}
