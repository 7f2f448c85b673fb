/*
 * Holds one audit as a row of the Audit table, together with data that exists only in memory.
 * Every setter passes the backing field by reference to the base class's Set, so all changes
 * follow one path. Properties marked with sqlite-net's Ignore attribute get no column. These are
 * the questionnaire, the parameter list, the user answers, the server messages and the three
 * progress values. After a row is read they stay null or zero until other code fills them.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Audit (table Audit) ; questionnaire, paramètres, réponses et messages sont chargés par les services.
    /// </summary>
    class Audit : BusinessObjectBase, IAudit
    {
        private string _utilisateur;
        private EtatAudit _etat;
        private int _isPlanActionByQuestion;
        private int _hideBackgroundRecap;
        private DateTime _dateCreation;
        /// <summary>
        /// Nullable, unlike DateCreation, so a missing retrieval or synchronisation date is kept as
        /// null rather than as DateTime.MinValue.
        /// </summary>
        private DateTime? _dateRecuperation;
        private DateTime? _dateSynchronisation;
        private string _ancienneNote;
        private string _etape;
        private string _nom;
        /// <summary>
        /// The three signatures are kept as raw bytes here. AuditAnswerForJson carries the same
        /// three as strings, so they are converted when the JSON form is built.
        /// </summary>
        private byte[] _signature;
        private byte[] _signature1;
        private byte[] _signature2;
        private string _parametres;
        private string _idBdPorcAuditParent;
        private string _idBdPorc;
        /// <summary>
        /// The stored link to the questionnaire is this integer, because the Questionnaire object
        /// below has no column.
        /// </summary>
        private int _idQuestionnaire;
        /// <summary>
        /// _enCours is an int column separate from Etat, even though EtatAudit also has an EnCours
        /// member; the two are set independently and nothing here keeps them in step.
        /// </summary>
        private int _enCours;
        private IQuestionnaire _questionnaire;
        private IList<IParametrageAudit> _parametrageAudit;
        private IList<IUtilisateurReponse> _utilisateurReponses;
        private IList<IMessageServeur> _messageServeurs;
        /// <summary>
        /// The three progress fields live only in memory. Nothing in this class derives one from
        /// another, so whoever sets one has to set the others to keep them consistent.
        /// </summary>
        private int _avancement;
        private float _avancementDecimal;
        private string _avancementPourcentage;

        public string Utilisateur
        {
            get { return _utilisateur; }
            set { Set(ref _utilisateur, value); }
        }

        public EtatAudit Etat
        {
            get { return _etat; }
            set { Set(ref _etat, value); }
        }

        public int IsPlanActionByQuestion
        {
            get { return _isPlanActionByQuestion; }
            set { Set(ref _isPlanActionByQuestion, value); }
        }

        public int HideBackgroundRecap
        {
            get { return _hideBackgroundRecap; }
            set { Set(ref _hideBackgroundRecap, value); }
        }

        public DateTime DateCreation
        {
            get { return _dateCreation; }
            set { Set(ref _dateCreation, value); }
        }

        public DateTime? DateRecuperation
        {
            get { return _dateRecuperation; }
            set { Set(ref _dateRecuperation, value); }
        }

        public DateTime? DateSynchronisation
        {
            get { return _dateSynchronisation; }
            set { Set(ref _dateSynchronisation, value); }
        }

        public string AncienneNote
        {
            get { return _ancienneNote; }
            set { Set(ref _ancienneNote, value); }
        }

        public string Etape
        {
            get { return _etape; }
            set { Set(ref _etape, value); }
        }

        public string Nom
        {
            get { return _nom; }
            set { Set(ref _nom, value); }
        }

        public byte[] Signature
        {
            get { return _signature; }
            set { Set(ref _signature, value); }
        }

        public byte[] Signature1
        {
            get { return _signature1; }
            set { Set(ref _signature1, value); }
        }

        public byte[] Signature2
        {
            get { return _signature2; }
            set { Set(ref _signature2, value); }
        }

        public string Parametres
        {
            get { return _parametres; }
            set { Set(ref _parametres, value); }
        }

        public string IDBdPorcAuditParent
        {
            get { return _idBdPorcAuditParent; }
            set { Set(ref _idBdPorcAuditParent, value); }
        }

        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        public int IdQuestionnaire
        {
            get { return _idQuestionnaire; }
            set { Set(ref _idQuestionnaire, value); }
        }

        public int EnCours
        {
            get { return _enCours; }
            set { Set(ref _enCours, value); }
        }

        /// <summary>
        /// Ignored by sqlite-net: after a read this stays null even when IdQuestionnaire is set,
        /// until other code assigns it.
        /// </summary>
        [Ignore]
        public IQuestionnaire Questionnaire
        {
            get { return _questionnaire; }
            set { Set(ref _questionnaire, value); }
        }

        /// <summary>
        /// ParametrageAudit is not declared on IAudit, so only code holding the concrete Audit type
        /// can reach it.
        /// </summary>
        [Ignore]
        public IList<IParametrageAudit> ParametrageAudit
        {
            get { return _parametrageAudit; }
            set { Set(ref _parametrageAudit, value); }
        }

        /// <summary>
        /// The answer list has no initializer and is not read from the table, so it is null until a
        /// list is assigned; adding to it before then fails.
        /// </summary>
        [Ignore]
        public IList<IUtilisateurReponse> UtilisateurReponses
        {
            get { return _utilisateurReponses; }
            set { Set(ref _utilisateurReponses, value); }
        }

        [Ignore]
        public IList<IMessageServeur> MessageServeurs
        {
            get { return _messageServeurs; }
            set { Set(ref _messageServeurs, value); }
        }

        [Ignore]
        public int Avancement
        {
            get { return _avancement; }
            set { Set(ref _avancement, value); }
        }

        [Ignore]
        public float AvancementDecimal
        {
            get { return _avancementDecimal; }
            set { Set(ref _avancementDecimal, value); }
        }

        [Ignore]
        public string AvancementPourcentage
        {
            get { return _avancementPourcentage; }
            set { Set(ref _avancementPourcentage, value); }
        }
    }
}
