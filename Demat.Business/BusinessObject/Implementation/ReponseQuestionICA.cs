/*
 * Stores one answer to a named question for a removal order, keyed by IDBonEnlevement and
 * NomQuestion.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    class ReponseQuestionICA : BusinessObjectBase, IReponseQuestionICA
    {
        #region IReponseQuestionICA Members
        private int _idBonEnlevement;
        public int IDBonEnlevement
        {
            get { return _idBonEnlevement; }
            set { Set(ref _idBonEnlevement, value); }
        }
        private string _nomQuestion;
        public string NomQuestion
        {
            get { return _nomQuestion; }
            set { Set(ref _nomQuestion, value); }
        }
        /// <summary>
        /// Always text, whatever the question type. Question.GetReponseType gives the type to
        /// convert to and from, for example int for an Entier question.
        /// </summary>
        private string _valeurReponse;
        public string ValeurReponse
        {
            get { return _valeurReponse; }
            set { Set(ref _valeurReponse, value); }
        }
        #endregion IReponseQuestionICA Members

    }
}
