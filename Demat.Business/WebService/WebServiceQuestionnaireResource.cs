/*
 * Holds the relative paths of the questionnaire REST endpoints and two integer settings as
 * compile-time constants.
 */
namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe des différents noms de service de l'API REST Questionnaire
    /// </summary>
    public static class WebServiceQuestionnaireResource
    {
        public const string GetAll = "services_questionnaires.php/global/getGlobal";
        /// <summary>
        /// These two paths end with a slash, unlike the others, so anything appended follows the
        /// slash directly.
        /// </summary>
        public const string GetElevageByIdm = "check_site.php/";
        public const string CheckCreationAudit = "check_creation_audit.php/";
        public const string PostAudit = "services_questionnaires.php/audit/insert";
        public const string GetAudit = "services_questionnaires.php/audit/audit";
        public const string GetPreAudit = "services_questionnaires.php/audit/preaudit";
        public const string GetCvAudit = "services_questionnaires.php/audit/auditcv";
        public const string DeleteAudit = "services_questionnaires.php/audit/delete";
        public const string SetStatusAudit = "services_questionnaires.php/audit/startAudit";
        /// <summary>
        /// Public const values are copied into callers at compile time, so changing them requires
        /// rebuilding the dependent assemblies.
        /// </summary>
        public const int nbRowStation = 5;
        public const int nbVersionListStation = 1;
        
    }
}
