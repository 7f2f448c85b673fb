namespace Demat.View.Helpers
{
    /// <summary>
    /// Indicateurs partagés entre pages.
    /// </summary>
    public static class VMLocator
    {
        /// <summary>
        /// Demande de remise à zéro de l'application (couleurs du menu d'accueil).
        /// </summary>
        public static class ResetAppVM
        {
            public static bool _resetApp;
        }
    }
}
