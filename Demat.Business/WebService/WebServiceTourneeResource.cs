namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe des différents noms de service de l'API REST
    /// </summary>
    public static class WebServiceTourneeResource
    {
        /// <summary>
        /// Maximum length of a place name on a collection round, checked before sending.
        /// </summary>
        public const int NomLieuMaxLength = 30;
        public const string GetAll = "get_tournee_xml.php";
        internal const string Save = "valide_tournee.php";
    }
}
