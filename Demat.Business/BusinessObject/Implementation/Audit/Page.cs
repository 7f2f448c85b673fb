/*
 * Describes one questionnaire page: its code, name, position and several flags, linked to its
 * questionnaire through QuestionnaireId. The question list is ignored by sqlite-net, so a page's
 * questions are read separately and assigned to ListeQuestions, which stays null until then.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Page d'un questionnaire d'audit (table Page).
    /// </summary>
    class Page : BusinessObjectBase, IPage
    {
        private int _questionnaireId;
        private string _codePage;
        private string _nomPage;
        /// <summary>
        /// Ordre is only a stored position value. This class neither sorts pages nor checks the
        /// value for gaps or duplicates, so ordering is up to the code that reads the pages.
        /// </summary>
        private int _ordre;
        /// <summary>
        /// The Has and Is flags are int columns rather than bool, and this class does not restrict
        /// them to particular values.
        /// </summary>
        private int _hasCommentaire;
        private int _hasPlanAction;
        private int _isAddon;
        private string _idBdPorc;
        private IList<IQuestion> _listeQuestions;

        public int QuestionnaireId
        {
            get { return _questionnaireId; }
            set { Set(ref _questionnaireId, value); }
        }

        public string CodePage
        {
            get { return _codePage; }
            set { Set(ref _codePage, value); }
        }

        public string NomPage
        {
            get { return _nomPage; }
            set { Set(ref _nomPage, value); }
        }

        public int Ordre
        {
            get { return _ordre; }
            set { Set(ref _ordre, value); }
        }

        public int HasCommentaire
        {
            get { return _hasCommentaire; }
            set { Set(ref _hasCommentaire, value); }
        }

        public int HasPlanAction
        {
            get { return _hasPlanAction; }
            set { Set(ref _hasPlanAction, value); }
        }

        public int IsAddon
        {
            get { return _isAddon; }
            set { Set(ref _isAddon, value); }
        }

        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        [Ignore]
        public IList<IQuestion> ListeQuestions
        {
            get { return _listeQuestions; }
            set { Set(ref _listeQuestions, value); }
        }
    }
}
