/*
 * Saves and fetches Tournee data with the remote server, and also acts as an IAsyncTask that a
 * caller can display as busy. EnregistrerAsync can register this instance with an IAsyncTaskCaller
 * and set Description and IsBusy. It then posts the tournee converted to XML to
 * valide_tournee.php, and its finally block clears that state and unregisters. GetTourneesAsync
 * posts credentials, profile and version to get_tournee_xml.php and deserializes the returned
 * list.
 */
namespace Demat.Business.WebService.Service.Implementation
{
    using Demat.Business.Properties;
    using Demat.Business.WebService.Object;
    using Demat.Business.WebService.Service.Interface;
    using Valderel.Core;
    using Valderel.Core.Async;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    internal class TourneeWebService : WebServiceBase, ITourneeWebService, IAsyncTask
    {
        private bool _isBusy;
        private string _description;

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                // IsForegroundAndBusy is derived from IsBusy, so its change notification is raised
                // whenever Set reports that the flag changed.
                if (Set(ref _isBusy, value))
                {
                    RaisePropertyChanged("IsForegroundAndBusy");
                }
            }
        }
        /// <summary>
        /// These values are constant; only IsBusy and Description change, and only during a save
        /// that has a caller.
        /// </summary>
        public bool IsForeground { get { return true; } }
        public bool IsForegroundAndBusy { get { return IsForeground && IsBusy; } }
        public bool IsIndeterminate { get { return true; } }
        public string Description
        {
            get { return _description; }
            private set { Set(ref _description, value); }
        }
        public double ProgressValue { get { return -1; } }

        public async Task<bool> EnregistrerAsync(Business.BusinessObject.Interface.ITournee tournee, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (!IsConnected)
            {
                // An offline save returns false before anything is registered, so no cleanup is
                // needed.
                return false;
            }

            // hasLock records whether this call registered itself. The finally block resets state
            // and unregisters only in that case; with no caller, none of the task state is
            // touched.
            bool hasLock = false;
            try
            {
                if (asyncTaskCaller != null)
                {
                    // State is set before registering, so the caller sees the description and busy
                    // flag as soon as the task appears.
                    Description = BusinessResources.EnregistrementTourneeEnCours;
                    IsBusy = true;
                    asyncTaskCaller.RegisterAsyncTask(this);
                    hasLock = true;
                }

                using (HttpClient httpClient = CreateHttpClient())
                using (HttpContent httpContent = CreateHttpContent(await RemoteTourneeSaveRequest.ConvertToXmlAsync(tournee, utilisateur, password)))
                {
                    // The response content is ignored. Returning true only means the post finished
                    // without throwing; an exception passes out after the finally block has
                    // cleaned up.
                    await GetResponseContentAsync(httpClient, httpContent, "valide_tournee.php", utilisateur).ConfigureAwait(false);

                    return true;
                }
            }
             finally
            {
                // The finally block runs on success and on exceptions alike, so the caller is
                // never left holding a registered, busy task.
                if (hasLock)
                {
                    Description = string.Empty;
                    IsBusy = false;
                    asyncTaskCaller.UnregisterAsyncTask(this);
                }
            }
        }

        public async Task<IList<RemoteTournee>> GetTourneesAsync(string utilisateur, string password)
        {
            if (!IsConnected)
            {
                return null;
            }

            // CreeLe and CreePar are sent as empty strings; only the credentials, profile and
            // version carry values.
            RemoteTourneeRequest remoteTourneeRequest = new RemoteTourneeRequest
            {
                CreeLe = "",
                CreePar = "",
                Utilisateur = utilisateur,
                Password = password,
                Profil = ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(Business.BusinessService.BusinessServices.SettingsService.ProfilUtilisateur),
                Version = AppUpdateService.Instance.CurrentVersion.ToString()
            };

            using (HttpClient httpClient = CreateHttpClient())
            using (HttpContent httpContent = CreateHttpContent(remoteTourneeRequest))
            {
                using (var stream = await (await GetResponseContentAsync(httpClient, httpContent, "get_tournee_xml.php", utilisateur).ConfigureAwait(false)).ReadAsStreamAsync().ConfigureAwait(false))
                {
                    // The stream is read fully by DeserializeList before the using disposes it.
                    return RemoteTournees.DeserializeList(stream);
                }
            }
        }
    }
}
