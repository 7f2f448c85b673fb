/*
 * Contract for an audit object. It combines IBusinessObject and IBdPorcObject with the audit's
 * stored fields and its in-memory questionnaire, answers, messages and progress values.
 */
using System;
using System.Collections.Generic;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Audit réalisé avec un questionnaire.
    /// </summary>
    public interface IAudit : IBusinessObject, IBdPorcObject
    {
        string Utilisateur { get; set; }
        EtatAudit Etat { get; set; }
        int IsPlanActionByQuestion { get; set; }
        int HideBackgroundRecap { get; set; }
        DateTime DateCreation { get; set; }
        DateTime? DateRecuperation { get; set; }
        DateTime? DateSynchronisation { get; set; }
        string AncienneNote { get; set; }
        string Etape { get; set; }
        string Nom { get; set; }
        byte[] Signature { get; set; }
        byte[] Signature1 { get; set; }
        byte[] Signature2 { get; set; }
        string Parametres { get; set; }
        string IDBdPorcAuditParent { get; set; }
        /// <summary>
        /// IdQuestionnaire and Questionnaire are separate members, so setting one does not update
        /// the other.
        /// </summary>
        int IdQuestionnaire { get; set; }
        int EnCours { get; set; }
        IQuestionnaire Questionnaire { get; set; }
        IList<IUtilisateurReponse> UtilisateurReponses { get; set; }
        IList<IMessageServeur> MessageServeurs { get; set; }
        /// <summary>
        /// The contract defines no link between the three progress members; an implementation sets
        /// each one separately.
        /// </summary>
        int Avancement { get; set; }
        float AvancementDecimal { get; set; }
        string AvancementPourcentage { get; set; }
    }
}
