/*
 * Stores one message row tied to an audit, a questionnaire, a page and a question through four
 * integer ids. Nothing here checks that those ids match existing rows. In memory these rows are
 * gathered in Audit.MessageServeurs.
 */
using System;
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Message du serveur sur une question d'audit (table MessageServeur).
    /// </summary>
    class MessageServeur : BusinessObjectBase, IMessageServeur
    {
        private int _auditId;
        private int _questionnaireId;
        private int _pageId;
        private int _questionId;
        /// <summary>
        /// Message and Commentaire are two independent text fields; either one may be null.
        /// </summary>
        private string _message;
        private string _commentaire;
        /// <summary>
        /// DateMaj is a non-nullable DateTime, so a row created without setting it holds
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _dateMaj;

        public int AuditId
        {
            get { return _auditId; }
            set { Set(ref _auditId, value); }
        }

        public int QuestionnaireId
        {
            get { return _questionnaireId; }
            set { Set(ref _questionnaireId, value); }
        }

        public int PageId
        {
            get { return _pageId; }
            set { Set(ref _pageId, value); }
        }

        public int QuestionId
        {
            get { return _questionId; }
            set { Set(ref _questionId, value); }
        }

        public string Message
        {
            get { return _message; }
            set { Set(ref _message, value); }
        }

        public string Commentaire
        {
            get { return _commentaire; }
            set { Set(ref _commentaire, value); }
        }

        public DateTime DateMaj
        {
            get { return _dateMaj; }
            set { Set(ref _dateMaj, value); }
        }
    }
}
