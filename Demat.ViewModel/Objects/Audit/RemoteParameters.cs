/*
 * Plain data holder with the same fields as AuditAnswerForJson except IDBdPorc: name, creation
 * date, questionnaire id, holder name, site address and the user answers.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using System;
using System.Collections.Generic;

namespace Demat.ViewModel.Objects.Audit
{
    public class RemoteParameters
    {
        public string Nom { get; set; }
        public DateTime DateCreation { get; set; }
        public int IdQuestionnaire { get; set; }
        public string IDM { get; set; }
        public string NomDetenteur { get; set; }
        public string AdresseSite { get; set; }
        public IList<IUtilisateurReponse> Reponses { get; set; }
    }
}
