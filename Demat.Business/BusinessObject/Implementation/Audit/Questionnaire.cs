/*
 * Describes one questionnaire row: code, type, title, version, publication date, availability and
 * two parameter strings. The page list is ignored by sqlite-net and stays null until other code
 * assigns the pages. Pages hold their questions and questions hold their proposed answers in the
 * same ignored way, so the whole tree is built in memory.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Questionnaire d'audit (table Questionnaire) ; une ligne par code et version.
    /// </summary>
    class Questionnaire : BusinessObjectBase, IQuestionnaire
    {
        private string _codeQuestionnaire;
        private string _typeQuestionnaire;
        /// <summary>
        /// DatePublication is a DateTimeOffset, unlike the DateTime fields of Audit, so it keeps
        /// its offset from UTC.
        /// </summary>
        private DateTimeOffset _datePublication;
        private string _titre;
        /// <summary>
        /// Version is a plain int, and nothing in this class enforces uniqueness of a code and
        /// version pair.
        /// </summary>
        private int _version;
        private int _hasCommentaire;
        /// <summary>
        /// Disponible is a true bool, while HasCommentaire is kept as an int like the flags of Page
        /// and Question.
        /// </summary>
        private bool _disponible;
        private string _parametres;
        private string _parametresTypeQuestionnaire;
        private string _idBdPorc;
        private IList<IPage> _listePages;

        public string CodeQuestionnaire
        {
            get { return _codeQuestionnaire; }
            set { Set(ref _codeQuestionnaire, value); }
        }

        public string TypeQuestionnaire
        {
            get { return _typeQuestionnaire; }
            set { Set(ref _typeQuestionnaire, value); }
        }

        public DateTimeOffset DatePublication
        {
            get { return _datePublication; }
            set { Set(ref _datePublication, value); }
        }

        public string Titre
        {
            get { return _titre; }
            set { Set(ref _titre, value); }
        }

        public int Version
        {
            get { return _version; }
            set { Set(ref _version, value); }
        }

        public int HasCommentaire
        {
            get { return _hasCommentaire; }
            set { Set(ref _hasCommentaire, value); }
        }

        public bool Disponible
        {
            get { return _disponible; }
            set { Set(ref _disponible, value); }
        }

        public string Parametres
        {
            get { return _parametres; }
            set { Set(ref _parametres, value); }
        }

        public string ParametresTypeQuestionnaire
        {
            get { return _parametresTypeQuestionnaire; }
            set { Set(ref _parametresTypeQuestionnaire, value); }
        }

        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        [Ignore]
        public IList<IPage> ListePages
        {
            get { return _listePages; }
            set { Set(ref _listePages, value); }
        }
    }
}
