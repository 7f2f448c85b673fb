/*
 * Message from the server on one audit question. It is found by audit, questionnaire, page and
 * question ids, and holds a comment and a last-update time.
 */
using System;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Message du serveur sur une question d'audit.
    /// </summary>
    public interface IMessageServeur : IBusinessObject
    {
        int AuditId { get; set; }
        int QuestionnaireId { get; set; }
        int PageId { get; set; }
        int QuestionId { get; set; }
        string Message { get; set; }
        string Commentaire { get; set; }
        DateTime DateMaj { get; set; }
    }
}
