namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe contenant les ressources pour les certificats des Porcs
    /// </summary>
    public static class WebServiceCertificatTraceResource
    {
        #region Constantes

        /// <summary>
        /// Certitficats Traces maximale en caractères
        /// </summary>
        public const int CertificatTracesMaxLength = 20;

        #endregion

        /// <summary>
        /// Url pour vérifier validité des certificats de la fiche de suivi
        /// </summary>
        public const string CheckCertificat = "check_certificat.php";
    }
}
