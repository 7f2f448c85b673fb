/*
 * Queries a remote web service for sites, either by identifier and country code or by GPS
 * position, and for the quality approaches of a loaded site. Each query builds a request object,
 * posts it to a named endpoint, and turns the XML reply into local objects. Nothing is sent when
 * IsConnected is false, and the method then returns null. The two site searches can register this
 * instance with an IAsyncTaskCaller, exposing IsBusy and Description while the request runs, and
 * undo that in a finally block so the status is reset even when the request throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Demat.Business.WebService.Service.Interface;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService.Object;
using Valderel.Core;
using System.Threading.Tasks;
using Demat.Business.Properties;
using System.ComponentModel;
using ISite = Demat.Business.BusinessObject.Interface.ISite;
using Valderel.Core.Async;
using System.Net.Http;
using Demat.Business.Helpers;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;
using Demat.Business.BusinessService;
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.WebService.Service.Implementation
{
    /// <summary>
    /// Serves as the web client and also as the task object handed to the async caller, so its
    /// status properties are shared by every search run on the same instance.
    /// </summary>
    internal class SiteWebService : WebServiceBase, ISiteWebService
    {
        /// <summary>
        /// Result has three shapes: null when not connected, an empty list when the reply lacks the
        /// site collection name, otherwise the converted sites. Request failures propagate to the
        /// caller after the finally block runs.
        /// </summary>
        public async Task<IList<ISite>> FindByIDM(string utilisateur, string password, string idmSiteRecherche, string codePays, IAsyncTaskCaller asyncTaskCaller = null)
        {
            IList<ISite> sites = null;
            if (IsConnected)
            {
                if (asyncTaskCaller != null)
                {
                    // Status is set before registering, so the caller receives the task with its
                    // description already filled in.
                    IsBusy = true;
                    Description = string.Format(BusinessResources.RechercheSite, idmSiteRecherche);
                    asyncTaskCaller.RegisterAsyncTask(this);
                }
                try
                {
                    // A null or empty country code becomes "FR"; the same default is used by
                    // GetDemarcheQualiteBySiteAsync.
                    if (string.IsNullOrEmpty(codePays))
                        codePays = "FR";

                    // Sends the running application version with the credentials and the search
                    // criteria.
                    RemoteSiteRequestByIDM remoteSiteRequestByIDM = new RemoteSiteRequestByIDM
                    {
                        Utilisateur = utilisateur,
                        Password = password,
                        IDMSiteRecherche = idmSiteRecherche,
                        CodePaysSite = codePays,
                        Version = Valderel.Core.AppUpdateService.Instance.CurrentVersion.ToString()
                    };

                    using (HttpClient client = CreateHttpClient())
                    using (HttpContent content = CreateHttpContent(remoteSiteRequestByIDM))
                    {
                        HttpContent httpContent = await GetResponseContentAsync(client, content, "check_site.php", utilisateur).ConfigureAwait(false);
                        sites = new List<ISite>();

                        // The reply is read as text only to check that it contains the name
                        // declared on the RemoteSites collection contract. Any other reply leaves
                        // the result as an empty list rather than failing deserialization. The
                        // content is then read a second time as a stream for parsing.
                        if ((await httpContent.ReadAsStringAsync().ConfigureAwait(false)).Contains(typeof(RemoteSites).GetTypeInfo().GetCustomAttribute<CollectionDataContractAttribute>().Name))
                        {
                            Stream stream = await httpContent.ReadAsStreamAsync().ConfigureAwait(false);
                            IList<RemoteSite> remoteSites = XmlSerializerUtils.DeserializeList<RemoteSites, RemoteSite>(stream);
                            RemoteSiteConverter remoteSiteConverter = new RemoteSiteConverter();
                            // Fills the empty list created above from the deserialized remote
                            // sites.
                            remoteSiteConverter.UpdateLocalObjects(sites, remoteSites);
                        }
                    }
                }
                finally
                {
                    // Teardown happens only when a caller was given, matching the setup above, so
                    // a search without a caller never changes IsBusy.
                    if (asyncTaskCaller != null)
                    {
                        asyncTaskCaller.UnregisterAsyncTask(this);
                        this.Description = string.Empty;
                        this.IsBusy = false;
                    }
                }
            }
            return sites;
        }

        /// <summary>
        /// Unlike the site searches, this method has no status reporting and no try/finally. The
        /// site and its IDM must be non-null, or the request build throws. Parsing of the reply is
        /// left entirely to RemoteSiteDemarcheQualite.
        /// </summary>
        public async Task<IList<RemoteDemarcheQualite>> GetDemarcheQualiteBySiteAsync(string utilisateur, string password, ISiteChargement site)
        {
            IList<RemoteDemarcheQualite> remotesDemarcheQualite = null;

            if (IsConnected)
            {
                string codePays = "FR";

                if (!string.IsNullOrEmpty(site.CodePays))
                    codePays = site.CodePays;

                // Adds the current user profile, and upper-cases the IDM before sending it.
                RemoteSiteRequestByIDM remoteSiteRequestByIDM = new RemoteSiteRequestByIDM
                {
                    Utilisateur = utilisateur,
                    Password = password,
                    Profil = ProfilUtilisateurConverter.ConvertToRemoteProfilUtilisateur(BusinessServices.SettingsService.ProfilUtilisateur),
                    IDMSiteRecherche = site.IDM.ToUpper(),
                    CodePaysSite = codePays,
                    Version = Valderel.Core.AppUpdateService.Instance.CurrentVersion.ToString()
                };

                using (HttpClient client = CreateHttpClient())
                using (HttpContent content = CreateHttpContent(remoteSiteRequestByIDM))
                {
                    HttpContent httpContent = await GetResponseContentAsync(client, content, "site_qualite.php", utilisateur).ConfigureAwait(false);
                    Stream stream = await httpContent.ReadAsStreamAsync().ConfigureAwait(false);
                    remotesDemarcheQualite = RemoteSiteDemarcheQualite.GetRemotesDemarchesQualite(stream);
                }
            }

            return remotesDemarcheQualite;
        }

        /// <summary>
        /// Follows the same flow and result rules as FindByIDM, posting to a different endpoint
        /// with coordinates in place of an identifier.
        /// </summary>
        public async Task<IList<ISite>> FindByCoordonneesGPS(string utilisateur, string password, double latitude, double longitude, IAsyncTaskCaller asyncTaskCaller = null)
        {
            IList<ISite> sites = null;
            if (IsConnected)
            {
                if (asyncTaskCaller != null)
                {
                    IsBusy = true;
                    Description = BusinessResources.RechercheSiteProximite;
                    asyncTaskCaller.RegisterAsyncTask(this);
                }
                try
                {
                    // Each coordinate is sent as a magnitude plus a cardinal computed from its
                    // sign. For example, a latitude of -12.5 sends 12.5, with the cardinal taken
                    // from GetRemoteLatitudeCardinal(-12.5).
                    RemoteSiteRequestByCoordonneesGPS remoteSiteRequestByCoordonneesGPS = new RemoteSiteRequestByCoordonneesGPS
                    {
                        Utilisateur = utilisateur,
                        Password = password,
                        Latitude = Math.Abs(latitude),
                        LatitudeCardinal = RemoteSiteRequestByCoordonneesGPS.GetRemoteLatitudeCardinal(latitude),
                        Longitude = Math.Abs(longitude),
                        LongitudeCardinal = RemoteSiteRequestByCoordonneesGPS.GetRemoteLongitudeCardinal(longitude)
                    };
                    using (HttpClient client = CreateHttpClient())
                    using (HttpContent content = CreateHttpContent(remoteSiteRequestByCoordonneesGPS))
                    {
                        HttpContent httpContent = await GetResponseContentAsync(client, content, "sites_geo.php", utilisateur).ConfigureAwait(false);
                        sites = new List<ISite>();
                        if ((await httpContent.ReadAsStringAsync().ConfigureAwait(false)).Contains(typeof(RemoteSites).GetTypeInfo().GetCustomAttribute<CollectionDataContractAttribute>().Name))
                        {
                            Stream stream = await httpContent.ReadAsStreamAsync().ConfigureAwait(false);
                            IList<RemoteSite> remoteSites = XmlSerializerUtils.DeserializeList<RemoteSites, RemoteSite>(stream);
                            RemoteSiteConverter remoteSiteConverter = new RemoteSiteConverter();
                            remoteSiteConverter.UpdateLocalObjects(sites, remoteSites);
                        }
                    }
                }
                finally
                {
                    if (asyncTaskCaller != null)
                    {
                        asyncTaskCaller.UnregisterAsyncTask(this);
                        Description = string.Empty;
                        IsBusy = false;
                    }
                }
            }
            return sites;
        }

        /// <summary>
        /// Starts as true, so IsBusy reports busy until a search run with a caller finishes and
        /// clears it.
        /// </summary>
        private bool _isBusy = true;

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                // IsForegroundAndBusy has no backing field, so its change is raised here whenever
                // Set reports that IsBusy changed.
                if (Set(ref _isBusy, value, "IsBusy"))
                    RaisePropertyChanged("IsForegroundAndBusy");
            }
        }

        /// <summary>
        /// Fixed values: this task is always foreground and indeterminate, which means
        /// IsForegroundAndBusy simply follows IsBusy.
        /// </summary>
        public bool IsForeground { get { return true; } }

        public bool IsForegroundAndBusy { get { return IsForeground && IsBusy; } }

        public bool IsIndeterminate { get { return true; } }

        private string _description;

        public string Description
        {
            get { return _description; }
            // The private setter means only the search methods change the description.
            private set { Set(ref _description, value, "Description"); }
        }

        /// <summary>
        /// Constant -1, paired with IsIndeterminate being always true.
        /// </summary>
        public double ProgressValue { get { return -1; } }
    }
}
