namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe des différents noms de service de l'API REST
    /// </summary>
    public static class WebServiceSiteResource
    {
        /// <summary>
        /// Internal paths are only reachable from inside this assembly; the public length limits
        /// are meant for input validation in the UI layer.
        /// </summary>
        internal const string FindByIDM = "check_site.php";
        internal const string CheckAjoutSite = "authentification.php?type=check_ajout_site";
        internal const string GetDemarcheQualite = "site_qualite.php";
        internal const string FindByCoordonneesGPS = "sites_geo.php";

        /// <summary>
        /// A site is identified by its country code plus its IDM, so both limits apply together.
        /// </summary>
        public const int CodePaysSiteMaxLength = 2;
        public const int IDMLength = 5;
    }
}
