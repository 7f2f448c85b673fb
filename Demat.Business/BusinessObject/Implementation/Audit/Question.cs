/*
 * Holds one audit question: its code, order, label, input format, help content, webhook, mask and
 * template settings, and its page through PageId. The proposed answers and Affichee are ignored by
 * sqlite-net and exist only in memory. ListeReponses is null until other code loads and assigns
 * the answers.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Question d'audit (table Question) ; Affichee est calculée d'après les réponses.
    /// </summary>
    public class Question : BusinessObjectBase, IQuestion
    {
        private string _codeQuestion;
        private int _ordre;
        private string _libelle;
        private string _attribut;
        /// <summary>
        /// Format is a free string even though a FormatQuestion enum exists; any conversion between
        /// the two is left to the code that reads it.
        /// </summary>
        private string _format;
        /// <summary>
        /// Commentaire and Obligatoire are int columns, not bool, and their values are not checked
        /// here.
        /// </summary>
        private int _commentaire;
        private int _obligatoire;
        private string _display;
        private string _bulleAide;
        private string _aideWeb;
        /// <summary>
        /// Help can be held in three separate columns (BulleAide, AideWeb and these image bytes),
        /// so a question may carry any mix of them.
        /// </summary>
        private byte[] _bulleAideImg;
        /// <summary>
        /// Webhook, Mask and JsonTemplate are free strings interpreted elsewhere. Webresult rows
        /// refer back to a question through their QuestionId.
        /// </summary>
        private string _webhook;
        private string _mask;
        private string _autre;
        private string _planActionDefault;
        private string _jsonTemplate;
        private string _idBdPorc;
        private int _pageId;
        private IList<IReponse> _listeReponses;
        /// <summary>
        /// Starts false and is never read from the table, so a question that has just been reloaded
        /// reads false until its display state is computed again.
        /// </summary>
        private bool _affichee;

        public string CodeQuestion
        {
            get { return _codeQuestion; }
            set { Set(ref _codeQuestion, value); }
        }

        public int Ordre
        {
            get { return _ordre; }
            set { Set(ref _ordre, value); }
        }

        public string Libelle
        {
            get { return _libelle; }
            set { Set(ref _libelle, value); }
        }

        public string Attribut
        {
            get { return _attribut; }
            set { Set(ref _attribut, value); }
        }

        public string Format
        {
            get { return _format; }
            set { Set(ref _format, value); }
        }

        public int Commentaire
        {
            get { return _commentaire; }
            set { Set(ref _commentaire, value); }
        }

        public int Obligatoire
        {
            get { return _obligatoire; }
            set { Set(ref _obligatoire, value); }
        }

        public string Display
        {
            get { return _display; }
            set { Set(ref _display, value); }
        }

        public string BulleAide
        {
            get { return _bulleAide; }
            set { Set(ref _bulleAide, value); }
        }

        public string AideWeb
        {
            get { return _aideWeb; }
            set { Set(ref _aideWeb, value); }
        }

        public byte[] BulleAideImg
        {
            get { return _bulleAideImg; }
            set { Set(ref _bulleAideImg, value); }
        }

        public string Webhook
        {
            get { return _webhook; }
            set { Set(ref _webhook, value); }
        }

        public string Mask
        {
            get { return _mask; }
            set { Set(ref _mask, value); }
        }

        public string Autre
        {
            get { return _autre; }
            set { Set(ref _autre, value); }
        }

        public string PlanActionDefault
        {
            get { return _planActionDefault; }
            set { Set(ref _planActionDefault, value); }
        }

        public string JsonTemplate
        {
            get { return _jsonTemplate; }
            set { Set(ref _jsonTemplate, value); }
        }

        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        public int PageId
        {
            get { return _pageId; }
            set { Set(ref _pageId, value); }
        }

        [Ignore]
        public IList<IReponse> ListeReponses
        {
            get { return _listeReponses; }
            set { Set(ref _listeReponses, value); }
        }

        [Ignore]
        public bool Affichee
        {
            get { return _affichee; }
            set { Set(ref _affichee, value); }
        }
    }
}
