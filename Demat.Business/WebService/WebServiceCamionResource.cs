namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe contenant les ressources pour les camions
    /// </summary>
    public static class WebServiceCamionResource
    {
        #region Constantes

        /// <summary>
        /// Immatriculation maximale en caractères
        /// </summary>
        public const int ImmatriculationMaxLength = 20;

        /// <summary>
        /// Path relative to the web service base address.
        /// </summary>
        internal const string GetByChauffeur = "liste_camion.php";

        #endregion
    }
}
