/*
 * Describes one proposed answer to a question, linked through QuestionId, with its label, value,
 * order, weight and flags. Every member is a stored column and there is no in-memory list, which
 * makes this the leaf of the questionnaire, page, question and answer tree.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Réponse proposée pour une question d'audit (table Reponse).
    /// </summary>
    public class Reponse : BusinessObjectBase, IReponse
    {
        private string _intitule;
        private string _valeur;
        private int _ordre;
        /// <summary>
        /// Poids is an integer weight kept per answer; this class computes no score from it.
        /// </summary>
        private int _poids;
        private string _attribut;
        /// <summary>
        /// IsSelected is a string, not a bool, so its meaning depends on the text the caller writes
        /// into it.
        /// </summary>
        private string _isSelected;
        private int _hasPlanAction;
        private string _idBdPorc;
        private int _questionId;

        public string Intitule
        {
            get { return _intitule; }
            set { Set(ref _intitule, value); }
        }

        public string Valeur
        {
            get { return _valeur; }
            set { Set(ref _valeur, value); }
        }

        public int Ordre
        {
            get { return _ordre; }
            set { Set(ref _ordre, value); }
        }

        public int Poids
        {
            get { return _poids; }
            set { Set(ref _poids, value); }
        }

        public string Attribut
        {
            get { return _attribut; }
            set { Set(ref _attribut, value); }
        }

        public string IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }

        public int HasPlanAction
        {
            get { return _hasPlanAction; }
            set { Set(ref _hasPlanAction, value); }
        }

        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        public int QuestionId
        {
            get { return _questionId; }
            set { Set(ref _questionId, value); }
        }
    }
}
