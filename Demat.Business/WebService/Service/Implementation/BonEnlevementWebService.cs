/*
 * Exchanges BonEnlevement data with a remote HTTP web service. It saves or deletes a bon
 * (optionally returning a link), searches bons by site or by centre identifier, fetches one bon
 * and converts it into a local object, and resets one by link. Each public operation first checks
 * IsConnected and, when offline, returns null, false or a default value without sending anything.
 * When an IAsyncTaskCaller is supplied, the instance reports itself as a running task: it sets
 * Description and IsBusy, registers itself, and in a finally block clears both and unregisters,
 * even if the request throws. Because that progress state lives in instance fields, overlapping
 * calls on one instance share and overwrite it.
 */
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Helpers;
using Demat.Business.Properties;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Interface;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Valderel.Core.Async;
using System.Linq;
using Valderel.Core.Utils;
using Newtonsoft.Json;

namespace Demat.Business.WebService.Service.Implementation
{
    /// <summary>
    /// Acts both as the web service client and as the IAsyncTask it hands to callers, so the
    /// progress properties below describe whichever request set them last.
    /// </summary>
    internal class BonEnlevementWebService : WebServiceBase, IBonEnlevementWebService, IAsyncTask
    {
        #region Propriétés

        private RemoteBonEnlevementConverter _bonEnlevementConverter;
        /// <summary>
        /// Created on first access and then reused for every conversion made by this instance.
        /// </summary>
        private RemoteBonEnlevementConverter BonEnlevementConverter
        {
            get
            {
                if (_bonEnlevementConverter == null)
                {
                    _bonEnlevementConverter = new RemoteBonEnlevementConverter();
                }
                return _bonEnlevementConverter;
            }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                // IsForegroundAndBusy is derived from IsBusy because IsForeground is constant, so
                // its change is raised whenever Set reports that IsBusy actually changed.
                if (Set(ref _isBusy, value))
                {
                    RaisePropertyChanged("IsForegroundAndBusy");
                }
            }
        }
        public bool IsForeground { get { return true; } }
        public bool IsForegroundAndBusy { get { return IsForeground && IsBusy; } }

        public bool IsIndeterminate { get { return true; } }

        private string _description;
        public string Description
        {
            get { return _description; }
            private set { Set(ref _description, value); }
        }

        /// <summary>
        /// No real progress fraction is computed; -1 goes together with IsIndeterminate always
        /// being true.
        /// </summary>
        public double ProgressValue { get { return -1d; } }

        #endregion

        #region Méthodes publiques

        /// <summary>
        /// Saves the bon like EnregistrerAsync, but returns the text of the lien element from the
        /// response, or null when offline or when the response charset is not UTF-8.
        /// </summary>
        public Task<string> EnregistrerPourLienAsync(IBonEnlevement bonEnlevement, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            return EnvoyerPourLienAsync(bonEnlevement, BusinessResources.EnregistrementBonEnCours, utilisateur, password, asyncTaskCaller);
        }

        public Task<bool> EnregistrerAsync(IBonEnlevement bonEnlevement, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            return EnvoyerAsync(bonEnlevement, BusinessResources.EnregistrementBonEnCours, utilisateur, password, asyncTaskCaller);
        }

        /// <summary>
        /// Posts the same save XML to the same endpoint as EnregistrerAsync; only the progress text
        /// differs, so what the server does depends on the XML that RemoteBonEnlevementSaveRequest
        /// builds from the bon.
        /// </summary>
        public Task<bool> SupprimerAsync(IBonEnlevement bonEnlevement, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            return EnvoyerAsync(bonEnlevement, BusinessResources.SuppressionBonEnCours, utilisateur, password, asyncTaskCaller);
        }

        /// <summary>
        /// Searches by site and state, then keeps only the creation dates, sorted ascending.
        /// </summary>
        public async Task<IList<DateTime>> FindDatesCreationBySiteAndEtatAsync(string utilisateur, string password, string IDMSite, RemoteEtatBonEnlevement etatBonEnlevement, string codePaysSite = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (IsConnected)
            {
                IEnumerable<RemoteBonEnlevementSearched> remoteBonsEnlevementSearched;

                try
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Format(BusinessResources.RechercheBonEnlevement, IDMSite);
                        IsBusy = true;
                        // Description and IsBusy are set before registering, so the caller sees
                        // filled values as soon as it receives the task.
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    // The centre identifier is passed as null, so this search is by site only.
                    remoteBonsEnlevementSearched = await FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, IDMSite, null, etatBonEnlevement, codePaysSite).ConfigureAwait(false);
                }
                finally
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Empty;
                        IsBusy = false;
                        asyncTaskCaller.UnregisterAsyncTask(this);
                    }
                }

                if (remoteBonsEnlevementSearched != null)
                {
                    // Duplicates are kept and only the order changes; for example, results with
                    // times t3, t1, t3 give t1, t3, t3.
                    return remoteBonsEnlevementSearched.Select(r => r.DateCreation).OrderBy(d => d).ToList();
                }
            }

            // Reached when offline or when the search returned null.
            return null;
        }

        /// <summary>
        /// Builds its form body by hand instead of going through CreateHttpContent, and returns the
        /// raw HTTP status without reading the body.
        /// </summary>
        public async Task<HttpStatusCode> DeleteByLienAsync(string utilisateur, string password, string lien, IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (IsConnected)
            {
                try
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Format(BusinessResources.SuppressionBonEnlevement);
                        IsBusy = true;
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    // Each user-supplied value goes through EchapperXml, the password only after
                    // decryption; the whole XML is then URL-encoded, so its characters cannot
                    // break the key=value form pair.
                    IEnumerable<string> postData = new[]
                    {
                        new KeyValuePair<string, string>("xmlEntree", "<xmlEntree><user>" + EchapperXml(utilisateur) + "</user><password>" + EchapperXml(CryptographyUtils.Decrypt(password)) + "</password><lien>" + EchapperXml(lien) + "</lien>"+
                                                                    "<profil>" + BusinessServices.SettingsService.ProfilUtilisateur + "</profil></xmlEntree>")
                    }.Select(i => WebUtility.UrlEncode(i.Key) + "=" + WebUtility.UrlEncode(i.Value));

                    // With a null encoding, StringContent falls back to UTF-8.
                    HttpContent httpContent = new StringContent(string.Join("&", postData), null, "application/x-www-form-urlencoded");
                    using (HttpClient httpClient = CreateHttpClient())
                    {
                        // Envoie de postData et récupération
                        // de la réponse dans httpResponseMessage
                        var httpResponseMessage = await httpClient.PostAsync("reset_be_chauffeur.php", httpContent);

                        // Any status is returned as is, success or not; interpreting it is left to
                        // the caller.
                        return httpResponseMessage.StatusCode;
                    }
                }
                finally
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Empty;
                        IsBusy = false;
                        asyncTaskCaller.UnregisterAsyncTask(this);
                    }
                }
            }

            // default(HttpStatusCode) is 0, which no real HTTP response carries, so it marks the
            // offline case.
            return new HttpStatusCode();
        }


        /// <summary>
        /// Searches by centre identifier and state, and returns a CleBon for each result pairing
        /// its creation date with its site, in response order and unsorted.
        /// </summary>
        public async Task<IList<CleBon>> FindDatesCreationByCentreRassemblementAndEtatAsync(string utilisateur, string password, string identifiantCentreRassemblement,
                                                                                RemoteEtatBonEnlevement etatBonEnlevement, IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (IsConnected)
            {
                IEnumerable<RemoteBonEnlevementSearched> remoteBonsEnlevementSearched;

                try
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Format(BusinessResources.RechercheBonEnlevement, identifiantCentreRassemblement);
                        IsBusy = true;
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    // The site is passed as null and no country code is given, so the request uses
                    // the country from the settings.
                    remoteBonsEnlevementSearched = await FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, null, identifiantCentreRassemblement, etatBonEnlevement).ConfigureAwait(false);
                }
                finally
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Empty;
                        IsBusy = false;
                        asyncTaskCaller.UnregisterAsyncTask(this);
                    }
                }

                if (remoteBonsEnlevementSearched != null)
                {
                    return remoteBonsEnlevementSearched.Select(r => new CleBon(r.DateCreation, r.IDMSite)).ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// Fetches one bon by site and creation date and converts it into a new local
        /// IBonEnlevement.
        /// </summary>
        public async Task<IBonEnlevement> GetBySiteAndDateCreationAsync(string utilisateur, string password, string IDMSite, DateTime dateCreation, string identifiantCentreRassemblement = null, string codePaysSite = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (IsConnected)
            {
                IBonEnlevement bonEnlevement = null;
                RemoteBonEnlevement remoteBonEnlevement;

                try
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Format(BusinessResources.RechercheBonEnlevement, IDMSite);
                        IsBusy = true;
                        asyncTaskCaller.RegisterAsyncTask(this);
                    }

                    remoteBonEnlevement = await GetBonEnlevement(utilisateur, password, IDMSite, dateCreation, identifiantCentreRassemblement, codePaysSite).ConfigureAwait(false);
                }
                finally
                {
                    if (asyncTaskCaller != null)
                    {
                        Description = string.Empty;
                        IsBusy = false;
                        asyncTaskCaller.UnregisterAsyncTask(this);
                    }
                }

                if (remoteBonEnlevement != null)
                {
                    // The converter works on lists, so the fresh local object and the remote one
                    // are wrapped in one-element lists; it fills the local object from the remote
                    // one.
                    bonEnlevement = BusinessServices.BonEnlevementService.CreateObject();
                    await BonEnlevementConverter.UpdateLocalObjectsAsync(new List<IBonEnlevement> { bonEnlevement }, new List<RemoteBonEnlevement> { remoteBonEnlevement }).ConfigureAwait(false);
                }

                // Still null when the service returned nothing readable, which is distinct from
                // the offline null only to the extent that the request was sent.
                return bonEnlevement;
            }

            return null;
        }

        /// <summary>
        /// Builds a search request object, posts it, and deserializes the list of matches from the
        /// XML response.
        /// </summary>
        public async Task<IList<RemoteBonEnlevementSearched>> FindBonsEnlevementBySiteAndEtatAsync(string utilisateur, string password, string IDMSite, string identifiantCentreRassemblement,
                                                                                                    RemoteEtatBonEnlevement etatBonEnlevement, string codePaysSite = null)
        {
            if (IsConnected)
            {
                // The settings country is the default; a non-empty codePaysSite replaces it, so
                // null or "" gives the settings value while "X" gives "X".
                string codePaysSiteFinal = BusinessServices.SettingsService.CodePays;
                if (!string.IsNullOrEmpty(codePaysSite))
                {
                    codePaysSiteFinal = codePaysSite;
                }

                // The state is sent as the integer value of the enum, along with the running
                // application version.
                RemoteBonEnlevementSearchRequest remoteBonEnlevementSearchRequest = new RemoteBonEnlevementSearchRequest
                {
                    Utilisateur = utilisateur,
                    Password = password,
                    IDMSiteOrigine = IDMSite,
                    CodePaysSiteOrigine = codePaysSiteFinal,
                    IdentifiantCentreRassemblement = identifiantCentreRassemblement,
                    EtatBonEnlevement = (int)etatBonEnlevement,
                    Version = Valderel.Core.AppUpdateService.Instance.CurrentVersion.ToString()
                };

                // The request object itself is passed to CreateHttpContent, whereas
                // GetBonEnlevement and the save methods pass a prebuilt XML string.
                using (HttpContent httpContent = CreateHttpContent(remoteBonEnlevementSearchRequest))
                using (HttpClient httpClient = CreateHttpClient())
                {
                    // Envoie de postData et récupération
                    // de la réponse dans httpResponseMessage
                    HttpContent httpResponseMessage = await GetResponseContentAsync(httpClient, httpContent, "recherche_cles_be.php", utilisateur).ConfigureAwait(false);

                    await httpResponseMessage.ReadAsStringAsync();

                    using (var stream = await httpResponseMessage.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        // Lecture de la réponse
                        return XmlSerializerUtils.DeserializeList<RemoteBonEnlevementSearchResponse, RemoteBonEnlevementSearched>(stream);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Fetches the full remote bon; unlike DeleteByLienAsync, it sends the default profile
        /// converted to its remote form rather than the profile from the settings.
        /// </summary>
        public async Task<RemoteBonEnlevement> GetBonEnlevement(string utilisateur, string password, string IDMSite, DateTime dateCreation, string identifiantCentreRassemblement = null, string codePaysSite = null)
        {
            if (IsConnected)
            {
                // Same country fallback as the search: a non-empty codePaysSite overrides the
                // settings country.
                string codePaysSiteFinal = BusinessServices.SettingsService.CodePays;
                if (!string.IsNullOrEmpty(codePaysSite))
                {
                    codePaysSiteFinal = codePaysSite;
                }

                // Génération et envoie du XML au web service
                string xml = RemoteBonEnlevementGetRequest.ConvertToXml(utilisateur, password, ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(ProfilUtilisateur.Default),
                                                                        codePaysSiteFinal, IDMSite, dateCreation, identifiantCentreRassemblement);

                using (HttpContent httpContent = CreateHttpContent(xml))
                using (HttpClient httpClient = CreateHttpClient())
                {
                    // Envoie de postData et récupération
                    // de la réponse dans httpResponseMessage
                    HttpContent httpResponseMessage = await GetResponseContentAsync(httpClient, httpContent, "get_xml.php", utilisateur).ConfigureAwait(false);

                    // The body is only deserialized when the charset matches "UTF-8" as compared
                    // by StringUtils.Equals; without upper-casing, whether "utf-8" matches depends
                    // on that comparison, and any other charset falls through to null.
                    if (StringUtils.Equals(httpResponseMessage.Headers.ContentType.CharSet, "UTF-8"))
                    {
                        using (var stream = await httpResponseMessage.ReadAsStreamAsync().ConfigureAwait(false))
                        {
                            // Lecture de la réponse
                            return RemoteBonEnlevement.Deserialize(stream);
                        }
                    }
                }
            }

            // Reached when offline or when the charset check did not pass.
            return null;
        }


        #endregion

        #region Méthodes privées

        /// <summary>
        /// Escapes the five XML special characters for text placed between tags; for example,
        /// "a&lt;b&amp;c" becomes "a&amp;lt;b&amp;amp;c", while null or "" is returned unchanged.
        /// </summary>
        private static string EchapperXml(string valeur)
        {
            if (string.IsNullOrEmpty(valeur))
            {
                return valeur;
            }

            // The & must be replaced first. Otherwise the & inside the entities added by the later
            // replacements would be escaped again, for example "<" would become "&amp;lt;".
            return valeur.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        /// <summary>
        /// Shared by the save and delete paths: it builds the save XML from the bon and posts it,
        /// wrapping the call in the optional progress reporting.
        /// </summary>
        private async Task<bool> EnvoyerAsync(IBonEnlevement bonEnlevement, string description, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (IsConnected)
            {
                // The client is created outside the try, so progress is only registered once a
                // client exists, and it is disposed after the finally block has cleared the
                // progress state.
                using (HttpClient httpClient = CreateHttpClient())
                {
                    try
                    {
                        if (asyncTaskCaller != null)
                        {
                            Description = description;
                            IsBusy = true;
                            asyncTaskCaller.RegisterAsyncTask(this);
                        }

                        // The XML combines the bon with the user and password and becomes the
                        // request body.
                        string xml = await RemoteBonEnlevementSaveRequest.ConvertToXmlAsync(bonEnlevement, utilisateur, password).ConfigureAwait(false);
                        using (HttpContent httpContent = CreateHttpContent(xml))
                        {
                            await RemoteBonEnlevementSaveRequest.ConvertToXmlAsync(bonEnlevement, utilisateur, password).ConfigureAwait(false);
                            // The response content is not inspected; an exception from this call
                            // propagates to the caller after the finally cleanup.
                            await GetResponseContentAsync(httpClient, httpContent, "enregistre_xml.php", utilisateur).ConfigureAwait(false);
                        }
                    }
                    finally
                    {
                        if (asyncTaskCaller != null)
                        {
                            Description = string.Empty;
                            IsBusy = false;
                            asyncTaskCaller.UnregisterAsyncTask(this);
                        }
                    }

                    // True only means the request completed without an exception, not that the
                    // server accepted the bon.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same flow as EnvoyerAsync, but it reads the response to return the link the server sends
        /// back.
        /// </summary>
        private async Task<string> EnvoyerPourLienAsync(IBonEnlevement bonEnlevement, string description, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null)
        {
            if (IsConnected)
            {
                using (HttpClient httpClient = CreateHttpClient())
                {
                    try
                    {
                        if (asyncTaskCaller != null)
                        {
                            Description = description;
                            IsBusy = true;
                            asyncTaskCaller.RegisterAsyncTask(this);
                        }

                        string xml = await RemoteBonEnlevementSaveRequest.ConvertToXmlAsync(bonEnlevement, utilisateur, password).ConfigureAwait(false);
                        using (HttpContent httpContent = CreateHttpContent(xml))
                        {
                            await RemoteBonEnlevementSaveRequest.ConvertToXmlAsync(bonEnlevement, utilisateur, password).ConfigureAwait(false);
                            HttpContent httpResponseMessage = await GetResponseContentAsync(httpClient, httpContent, "enregistre_xml.php", utilisateur).ConfigureAwait(false);

                            // The charset is null-checked with ?. and upper-cased, so both "utf-8"
                            // and "UTF-8" pass.
                            if (StringUtils.Equals(httpResponseMessage.Headers.ContentType.CharSet?.ToUpper(), "UTF-8"))
                            {
                                string lien = await httpResponseMessage.ReadAsStringAsync().ConfigureAwait(false);
                                // The response is read as text and only the content of the lien
                                // element is returned.
                                return XmlSerializerUtils.ExtractValueBetweenTags(lien, "lien");
                            }
                        }
                    }
                    finally
                    {
                        if (asyncTaskCaller != null)
                        {
                            Description = string.Empty;
                            IsBusy = false;
                            asyncTaskCaller.UnregisterAsyncTask(this);
                        }
                    }
                }
            }

            // Reached when offline or when the response charset was not UTF-8.
            return null;
        }
        #endregion
    }
}
