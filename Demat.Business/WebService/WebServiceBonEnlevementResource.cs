/*
 * Mixes internal PHP resource names, visible only inside this assembly, with public maximum
 * lengths for the site name, the démarche qualité label and the commentaire.
 */
namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe contenant les ressources spécifiques au service BonEnlevement
    /// </summary>
    public static class WebServiceBonEnlevementResource
    {
        #region Constantes

        internal const string Save = "enregistre_xml.php";
        internal const string Search = "recherche_cles_be.php";
        internal const string GetPDF = "get_pdf.php";
        internal const string GetXML = "get_xml.php";
        public const int NomSiteMaxLength = 30;
        public const int LibelleDemarcheQualiteMaxLength = 95;
        public const int CommentaireMaxLength = 200;

        #endregion

        #region ChauffeurService

        /// <summary>
        /// Unlike the other resource names in this class, this one is public.
        /// </summary>
        public const string Delete = "reset_be_chauffeur.php";

        #endregion
    }
}
