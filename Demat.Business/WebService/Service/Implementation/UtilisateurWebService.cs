/*
 * Performs two calls against authentification.php while exposing progress to the UI as an
 * IAsyncTask. Each call marks the service busy, registers itself with an optional IAsyncTaskCaller
 * and posts the credentials. In a finally block it then unregisters, clears Description and resets
 * IsBusy, but only if it had registered. AuthentifierAsync sends a RemoteUtilisateur through
 * CreateHttpContent and returns the body only on a success status. AjoutSiteAsync sends form
 * fields with hand-built XML and JSON. Both return null when the base class reports no connection.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Valderel.Core;
using Valderel.Core.Async;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Interface;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Demat.Business.Properties;

namespace Demat.Business.WebService.Service.Implementation
{
    internal class UtilisateurWebService : WebServiceBase, IUtilisateurWebService, IAsyncTask
    {
        #region Members

        /// <summary>
        /// Starts true, so a new instance reports itself busy until a call that registered with a
        /// caller finishes.
        /// </summary>
        private bool _isBusy = true;
        private string _description;

        #endregion

        #region Methods

        public async Task<string> AuthentifierAsync(String utilisateur, String password, bool escape_profil, IAsyncTaskCaller asyncTaskCaller = null)
        {
            // Records whether this call registered itself, so the finally block unregisters only
            // in that case; asyncTaskCaller is non-null whenever this is true.
            bool m_waited = false;
            string m_content = null;

            this.IsBusy = true;
            this.Description = "Tentative de connexion en cours...";

            try
            {
                // The CurrentAsyncTask check skips this first registration when this service is
                // already the caller's current task.
                if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this)
                {
                    m_waited = true;
                    this.Description = BusinessResources.Authentification;
                    asyncTaskCaller.RegisterAsyncTask(this);
                }

                if (this.IsConnected)
                {
                    // Inside the connected branch, registration happens again whenever a caller is
                    // given, whatever CurrentAsyncTask is.
                    if (asyncTaskCaller != null)
                    {
                        this.IsBusy = true;
                        this.Description = BusinessResources.Authentification;
                        asyncTaskCaller.RegisterAsyncTask(this);
                        m_waited = true;
                    }

                    var remoteRequest = new RemoteUtilisateur()
                    {
                        Utilisateur = utilisateur,
                        Password = password,
                        Version = Valderel.Core.AppUpdateService.Instance.CurrentVersion.ToString()
                    };

                    // When escape_profil is true, the profile stored in the settings is ignored
                    // and ProfilUtilisateur.Default is sent instead.
                    if (!escape_profil)
                    {
                        remoteRequest.Profil = this.ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(BusinessServices.SettingsService.ProfilUtilisateur);
                    }
                    else
                    {
                        remoteRequest.Profil = this.ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(ProfilUtilisateur.Default);
                    }

                    using (var client = this.CreateHttpClient())
                    using (var httpContent = this.CreateHttpContent(remoteRequest))
                    {
                        // GetResponseAsync returns the whole message here, so a non-success status
                        // leaves m_content null instead of reading an error body.
                        var responseMessage = await this.GetResponseAsync(client, httpContent, "authentification.php?type=get_modules").ConfigureAwait(false);

                        if (responseMessage.IsSuccessStatusCode)
                        {
                            m_content = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
                        }
                    }
                }
            }
            finally
            {
                // If no registration happened, IsBusy and Description keep the values set at the
                // start of the call.
                if (m_waited)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    this.Description = String.Empty;
                    this.IsBusy = false;
                }
            }

            return m_content;
        }

        public async Task<string> AjoutSiteAsync(string utilisateur, string password, string idm, Module module, IAsyncTaskCaller asyncTaskCaller = null)
        {
            bool m_waited = false;
            string m_content = null;
            this.IsBusy = true;
            this.Description = "Tentative de connexion en cours...";

            try
            {
                if (asyncTaskCaller != null && asyncTaskCaller.CurrentAsyncTask != this) { m_waited = true; asyncTaskCaller.RegisterAsyncTask(this); }

                if (this.IsConnected)
                {
                    if (asyncTaskCaller != null)
                    {
                        this.IsBusy = true;
                        this.Description = BusinessResources.Authentification;
                        asyncTaskCaller.RegisterAsyncTask(this);
                        m_waited = true;
                    }

                    Dictionary<String, String> parameters = new Dictionary<string, string>();
                    // Credentials are escaped with SecurityElement.Escape so characters such as <
                    // or & do not break the xmlEntree document.
                    parameters.Add("xmlEntree", $"<xmlEntree><user>{System.Security.SecurityElement.Escape(utilisateur)}</user><password>{System.Security.SecurityElement.Escape(password)}</password></xmlEntree>");

                    // jsonEntree is sent only when idm is non-empty; its profile is fixed to
                    // Eleveur and module is written by its ToString name.
                    if (!string.IsNullOrEmpty(idm))
                    {
                        parameters.Add("jsonEntree", "{\"IDM\" : \"" + idm + "\", \"Module\" : \""+ module.ToString()  +"\",\"Profil\" : \"Eleveur\"}");
                    }

                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(parameters);
                    using (var client = this.CreateHttpClient())
                    {
                        var responseContent = await this.GetResponseContentAsync(client, formContent, $"authentification.php?type=check_ajout_site", utilisateur).ConfigureAwait(false);

                        var httpStream = await responseContent.ReadAsStreamAsync();
                        // The body is decoded as UTF-8 whatever charset the response declares.
                        m_content = new StreamReader(httpStream, Encoding.UTF8).ReadToEnd();
                    }
                }
            }
            finally
            {
                if (m_waited)
                {
                    asyncTaskCaller.UnregisterAsyncTask(this);
                    this.Description = String.Empty;
                    this.IsBusy = false;
                }
            }

            return m_content;
        }

        #endregion Methods


        public bool IsBusy
        {
            get { return _isBusy; }
            // Set returns true only when the value changes, and then IsForegroundAndBusy listeners
            // are notified too, since that property derives from IsBusy.
            private set { if (Set(ref _isBusy, value, nameof(IsBusy))) { RaisePropertyChanged(nameof(IsForegroundAndBusy)); } }
        }

        public bool IsForeground => true; // ce service est utilisé actuellement de manière synchrone

        public bool IsForegroundAndBusy => this.IsForeground && this.IsBusy;

        public bool IsIndeterminate => true; // le temps d'execution est inconnu

        public string Description { get { return _description; } private set { Set(ref _description, value, nameof(Description)); } }
        /// <summary>
        /// A fixed -1; no progress fraction is ever reported, which matches IsIndeterminate being
        /// true.
        /// </summary>
        public double ProgressValue => -1;
    }
}
