/*
 * Answer entered by the user. It is found by audit, questionnaire, page, question and chosen
 * answer ids, and holds its value, comment, action plan and update time.
 */
using System;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Réponse saisie par l'utilisateur à une question d'audit.
    /// </summary>
    public interface IUtilisateurReponse : IBusinessObject
    {
        int QuestionnaireId { get; set; }
        int PageId { get; set; }
        int ReponseId { get; set; }
        int QuestionId { get; set; }
        int AuditId { get; set; }
        string Valeur { get; set; }
        string Commentaire { get; set; }
        string PlanAction { get; set; }
        /// <summary>
        /// BloqueEnContreVisite is an int, not a bool.
        /// </summary>
        int BloqueEnContreVisite { get; set; }
        DateTime DateMaj { get; set; }
    }
}
