/*
 * Fetches a user's questionnaires from the remote service and exposes busy, description and
 * progress state through property-change notifications. GetQuestionnaireAsync builds a request
 * from the credentials, the stored user profile and the running app version. It sends the request
 * over a new HTTP client and deserializes the reply stream into remote questionnaires.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Demat.Business.BusinessService;
using Demat.Business.Helpers;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object.Audit;
using Demat.Business.WebService.Service.Interface.Audit;
using Valderel.Core;
using Newtonsoft.Json;

namespace Demat.Business.WebService.Service.Implementation.Audit
{
    class QuestionnaireWebService : WebServiceBase, IQuestionnaireWebService
    {
        private RemoteQuestionnaireConverter _questionnaireConverter;
        private bool _isBusy;
        private string _description;

        /// <summary>
        /// Created on first access, then reused by later calls on the same service instance.
        /// </summary>
        private RemoteQuestionnaireConverter QuestionnaireConverter
        {
            get
            {
                if (_questionnaireConverter == null)
                {
                    _questionnaireConverter = new RemoteQuestionnaireConverter();
                }
                return _questionnaireConverter;
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                // IsForegroundAndBusy is derived from IsBusy, so it gets its own notification, but
                // only when Set returns true.
                if (Set(ref _isBusy, value, nameof(IsBusy)))
                {
                    RaisePropertyChanged(nameof(IsForegroundAndBusy));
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

        public string Description
        {
            get { return _description; }
            private set { Set(ref _description, value, nameof(Description)); }
        }

        /// <summary>
        /// Always -1; together with IsIndeterminate returning true, no measurable progress is
        /// reported.
        /// </summary>
        public double ProgressValue
        {
            get { return -1d; }
        }

        public async Task<IList<RemoteQuestionnaire>> GetQuestionnaireAsync(string utilisateur, string password)
        {
            // Without a connection nothing is sent and null is returned, so callers must handle
            // null as well as an empty list.
            if (!IsConnected) return null;

            var remoteUtilisateur = new RemoteUtilisateurQuestionnaireRequest
            {
                Utilisateur = utilisateur,
                Password = password,
                Profil = ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(BusinessServices.SettingsService.ProfilUtilisateur),
                Version = AppUpdateService.Instance.CurrentVersion.ToString()
            };

            using (var client = CreateHttpClient())
            {
                using (var content = CreateHttpContent(remoteUtilisateur))
                {
                    // ConfigureAwait(false) lets the continuation run off the caller's context.
                    // The client and content are disposed only after the reply stream has been
                    // deserialized.
                    var httpResponseContent = await GetResponseContentAsync(client, content, $"services_questionnaires.php/global/getGlobal", utilisateur).ConfigureAwait(false);
                    return RemoteQuestionnaires.Deserialize(await httpResponseContent.ReadAsStreamAsync().ConfigureAwait(false));
                }
            }
        }
    }
}
