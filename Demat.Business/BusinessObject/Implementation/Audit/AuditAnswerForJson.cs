/*
 * Plain property bag with no change notification, shaped for JSON. It repeats the audit header
 * fields, gives the state as a Status string and the signatures as strings, and carries the user's
 * answers in Reponses.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using System;
using System.Collections.Generic;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// En-tête d'un audit et réponses de l'utilisateur, mis en forme pour l'envoi en JSON.
    /// </summary>
    public class AuditAnswerForJson
    {
        public string IDBdPorc { get; set; }
        public string Parametres { get; set; }
        public DateTime DateCreation { get; set; }
        public string Nom { get; set; }
        public string Status { get; set; }
        public string IDBdPorcAuditParent { get; set; }
        public string Type { get; set; }
        public int IdQuestionnaire { get; set; }
        public IList<IUtilisateurReponse> Reponses { get; set; }
        public string Signature { get; set; }
        public string Signature1 { get; set; }
        public string Signature2 { get; set; }
    }
}
