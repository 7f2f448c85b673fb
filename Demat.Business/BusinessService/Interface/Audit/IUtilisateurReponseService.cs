using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface.Audit
{
    /// <summary>
    /// Interface du service de table Réponse utilisateur, portant les méthodes de manipulation de données
    /// </summary>
    public interface IUtilisateurReponseService : ITableService<IUtilisateurReponse>
    {
        /// <summary>
        /// Retourne les réponses associées à l'audit passé en paramètre
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<IList<IUtilisateurReponse>> FindByAudit(int id);

        /// <summary>
        /// Retourne les réponses d'un audit associées à la question passée en paramètre
        /// </summary>
        /// <param name="AuditId"></param>
        /// <param name="QuestionIdBdPorc"></param>
        /// <returns></returns>
        Task<IList<IUtilisateurReponse>> FindByQuestionId(int AuditId, string QuestionIdBdPorc);

        /// <summary>
        /// Retourne les réponses d'un audit associées à la question passée en paramètre
        /// </summary>
        /// <param name="AuditId"></param>
        /// <param name="CodeQuestion"></param>
        /// <returns></returns>
        Task<IList<IUtilisateurReponse>> FindByQuestionCode(int AuditId, string CodeQuestion);

        /// <summary>
        /// Retourne les réponses d'un audit associées à une question de type 
        /// </summary>
        /// <param name="AuditId"></param>
        /// <param name="Type"></param>
        /// <param name="poidsMin"></param>
        /// <returns></returns>
        Task<IList<IUtilisateurReponse>> FindByQuestionType(int AuditId, string Type, int poidsMin = -1);

        /// <summary>
        /// Retourne toutes les réponses utilisateurs
        /// </summary>
        /// <returns></returns>
        Task<IList<IUtilisateurReponse>> FindAll();


        /// <summary>
        /// Sauvegarde ou met à jour les reponses utilisateurs
        /// </summary>
        /// <param name="utilisateurReponse"></param>
        /// <returns></returns>
        Task UpsertReponse(IUtilisateurReponse utilisateurReponse);

        /// <summary>
        /// Sauvegarde ou met à jour les reponses utilisateurs
        /// </summary>
        /// <param name="utilisateurReponse"></param>
        /// <returns></returns>
        Task UpsertMultiReponse(IList<IUtilisateurReponse> utilisateurReponse, int AuditId, int PageId, int QuestionId);



        /// <summary>
        /// Retourne les réponses d'un audit associées à une page de questionnaire
        /// </summary>
        /// <param name="AuditId"></param>
        /// <param name="PageIdBdPorc"></param>
        /// <returns></returns>
        Task<IList<IUtilisateurReponse>> FindAnswerByPageId(int AuditId, string PageIdBdPorc);



        /// <summary>
        /// Retourne les réponses d'un audit associées à un questionnaire
        /// </summary>
        /// <param name="AuditId"></param>
        /// <returns></returns>
        Task<IList<IUtilisateurReponse>> FindAnswerByQuestionnaire(int AuditId);
    }
}
