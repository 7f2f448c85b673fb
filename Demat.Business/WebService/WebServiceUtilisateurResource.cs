namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe des différents noms de service de l'API REST
    /// </summary>
    public static class WebServiceUtilisateurResource
    {
        /// <summary>
        /// The query string selects the server action, so this path must stay intact, including the
        /// type value.
        /// </summary>
        internal const string Authentifier = "authentification.php?type=get_modules";

        /// <summary>
        /// Input longer than these limits should be rejected before authentication is attempted.
        /// </summary>
        public const int UtilisateurMaxLength = 150;
        public const int PasswordMaxLength = 150;
    }
}
