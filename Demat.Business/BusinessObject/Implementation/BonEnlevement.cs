/*
 * Holds every field of one pickup slip: sites, sale, ICA, quality-scheme, meal, driver and step
 * data. Each scalar property returns its backing field and writes through the inherited Set, so
 * sqlite-net maps it as a column and bound screens hear of changes. The six child collections and
 * ProfilUtilisateur carry [Ignore], so none of them becomes a column. The collections stay null
 * until a caller loads them from their own tables and assigns them after reading the row.
 * ProfilUtilisateur and ToString derive their results from stored fields on each call and keep
 * nothing of their own.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.BusinessObject;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Pickup slip stored as one SQLite row. Setters go through Set, so bound views are told only
    /// when a value really changes. Child lists are not stored on this row.
    /// </summary>
    class BonEnlevement : BusinessObjectBase, IBonEnlevement
    {
        #region Attributs
        // Générics
        private EtatBonEnlevement _etat = EtatBonEnlevement.EnCreation;
        /// <summary>
        /// The type stays unknown until it is chosen.
        /// </summary>
        private TypeBonEnlevement _typeBonEnlevement = TypeBonEnlevement.Inconnu;

        /// <summary>
        /// Loading site block: a nullable integer id next to a text id, then the site's name,
        /// country, company name and address parts held as plain text on this row.
        /// </summary>
        private int? _idSiteChargement;
        private string _idBdPorcSiteChargement;
        private string _nomImmatriculationSiteChargement;
        private string _codePaysSiteChargement;
        private string _raisonSocialeSiteChargement;
        private string _adresseSiteChargement;
        private string _codePostalSiteChargement;
        private string _communeSiteChargement;

        /// <summary>
        /// Owner site block follows the same pattern as the loading site but has only a text id and
        /// no integer id.
        /// </summary>
        private string _idmSiteProprietaire;
        private string _nomSiteProprietaire;
        private string _codePaysSiteProprietaire;
        private string _raisonSocialeSiteProprietaire;
        private string _adresseSiteProprietaire;
        private string _codePostalSiteProprietaire;
        private string _communeSiteProprietaire;

        /// <summary>
        /// Nullable so that "not answered yet" is kept apart from an explicit yes or no.
        /// </summary>
        private bool? _siteDechargementInconnu;
        /// <summary>
        /// Unloading site block, same shape as the loading site; all of it may stay empty while the
        /// site is marked unknown.
        /// </summary>
        private int? _idSiteDechargement;
        private string _idBdPorcSiteDechargement;
        private string _nomImmatriculationSiteDechargement;
        private string _codePaysSiteDechargement;
        private string _lien;
        private string _raisonSocialeSiteDechargement;
        private string _adresseSiteDechargement;
        private string _codePostalSiteDechargement;
        private string _communeSiteDechargement;

        /// <summary>
        /// Not nullable, unlike most answers here, so a new slip starts at the enum's default value
        /// rather than in an unanswered state.
        /// </summary>
        private TypeCommercialisation _typeCommercialisation;
        private bool? _elevageIndependant;
        private int? _idGroupement;
        /// <summary>
        /// The flag, the id and the name are set one by one; nothing in this class keeps them
        /// consistent with each other.
        /// </summary>
        private bool? _usagerAbatteurRenseigne;
        private int? _idUsagerAbatteur;
        private string _nomUsagerAbatteur;

        private bool? _icaATransmettre;
        private bool? _estIndemneTrichine;
        private bool? _pleinAir;
        /// <summary>
        /// Stored totals start at 0 and are never recomputed from the child lists; ToString sums
        /// Lots and does not read them.
        /// </summary>
        private int _totalPorcsICA;
        private int _totalReformesICA;

        private bool _demarcheQualiteInitialisee;

        private bool _saisieContremarqueAutorisee;
        private bool? _contremarqueRenseignee;

        /// <summary>
        /// The last meal keeps a full date and time, while the dock time is a TimeSpan with no date
        /// part.
        /// </summary>
        private DateTime? _dateHeureDernierRepas;
        private TimeSpan? _heureMiseQuai;
        private string _commentaireLot;
        private byte[] _photoLot;
        /// <summary>
        /// True by default, so a new slip delegates notification unless it is turned off.
        /// </summary>
        private bool _notificationEstDeleguee = true;

        /// <summary>
        /// Not nullable, so if it is never assigned it holds default(DateTime), and ToString then
        /// prints 01/01/01 when there is no pickup date either.
        /// </summary>
        private DateTime _dateCreation;
        private DateTime? _dateEnvoi;
        /// <summary>
        /// When set, ToString shows this date instead of the creation date.
        /// </summary>
        private DateTime? _dateHeureEnlevement;
        private int? _idOperateurTransport;
        /// <summary>
        /// These two step ids alone decide ProfilUtilisateur; see that getter.
        /// </summary>
        private int? _idEtapeChargement;
        private int? _idEtapeDechargement;
        private TimeSpan? _dureeChargement;

        private string _transporteur;
        private string _numeroAgrement;
        private string _codeChauffeur;
        private string _immatriculation;
        private string _commentaireChauffeur;
        private byte[] _photoChauffeur;

        private DateTime? _dateHeureDechargement;
        private string _identifiantEtape;
        private TypeLieuEtape? _typeLieuEtape;
        private DateTime? _dateHeureEtape;
        private string _identifiantEtapeChargement;
        private DateTime? _dateHeureEtapeChargement;
        /// <summary>
        /// Each coordinate is nullable by itself, so one can be set while the other stays null.
        /// </summary>
        private double? _longitude;
        private double? _latitude;

        /// <summary>
        /// Nullable, so "not checked" stays apart from an explicit yes or no, before and after the
        /// load.
        /// </summary>
        private bool? _camionVideAvant;
        private bool? _camionVideApres;

        private bool? _eleveurTransportLuiMeme;

        // [Begin] Navigation
        //voir http://sqlite-net.wikispaces.com/Usage+Notes
        // Ne pas persister un objet contenant une liste des enfants . Et utiliser un booleen pour inférer le chargement.
        // Lié à la présence d'un type complexe dans SQLite qui fixe à null s'il n'est pas ignoré
        [Ignore]
        public IList<IReponseQuestionICA> ReponsesQuestionsICA
        {
            // The child lists stay null until the caller loads them. Code that reads them must
            // allow for null, as ToString does for Lots.
            get { return _reponsesQuestionsICA; }
            // Only assigning a new list goes through Set; adding or removing items in the list
            // already held never passes through this setter.
            set { Set(ref _reponsesQuestionsICA, value); }
        }
        /// <summary>
        /// Same rule as above: SQLite must ignore the list, or it would set it back to null.
        /// </summary>
        [Ignore]
        public IList<ILot> Lots
        {
            get { return _lots; }
            set { Set(ref _lots, value); }
        }
        [Ignore]
        public IList<INombre> Nombres
        {
            get { return _nombres; }
            set { Set(ref _nombres, value); }
        }
        [Ignore]
        public IList<INombre> NombresEtape
        {
            get { return _nombresEtapes; }
            set { Set(ref _nombresEtapes, value); }
        }
        [Ignore]
        public IList<IBonEnlevementDemarcheQualite> DemarchesQualite
        {
            get { return _demarchesQualite; }
            set { Set(ref _demarchesQualite, value); }
        }
        [Ignore]
        public IList<IContremarque> Contremarques
        {
            get { return _contremarques; }
            set { Set(ref _contremarques, value); }
        }
        // [End] Navigation

        // [Begin] Attributs de navigation
        private IList<IReponseQuestionICA> _reponsesQuestionsICA;
        /// <summary>
        /// Backing fields for the navigation properties above; they start null, and nothing in this
        /// class creates an empty list.
        /// </summary>
        private IList<ILot> _lots;
        private IList<INombre> _nombres;
        private IList<INombre> _nombresEtapes;
        private IList<IBonEnlevementDemarcheQualite> _demarchesQualite;
        private IList<IContremarque> _contremarques;
        // [End] Attributs de navigation

        // Accès calculé
        [Ignore]
        public ProfilUtilisateur ProfilUtilisateur
        {
            // Example: IDEtapeChargement 7 with IDEtapeDechargement null gives Chauffeur, and both
            // null gives Eleveur. The value is worked out on every read, and no setter in this
            // class announces a change to ProfilUtilisateur.
            get
            {
                // Either step id is enough. Clearing only one of them does not switch the profile
                // back to breeder.
                if (IDEtapeChargement.HasValue || IDEtapeDechargement.HasValue)
                    return ProfilUtilisateur.Chauffeur;
                else
                    return ProfilUtilisateur.Eleveur;
            }
        }

        /// <summary>
        /// Backing field for NumeroCertificat, declared apart from the other fields.
        /// </summary>
        private string _numeroCertificat;
        #endregion

        #region Ctors
        #endregion

        #region Methods
        #endregion

        #region Properties
        /// <summary>
        /// Starts at EnCreation from the field initializer; no method in this class moves it on, so
        /// any change of state comes through this setter.
        /// </summary>
        public EtatBonEnlevement Etat { get { return _etat; } set { Set(ref _etat, value); } }
        /// <summary>
        /// Stays Inconnu until a caller sets it; nothing here derives it from other fields.
        /// </summary>
        public TypeBonEnlevement TypeBonEnlevement { get { return _typeBonEnlevement; } set { Set(ref _typeBonEnlevement, value); } }

        /// <summary>
        /// The integer id and the text id are independent: setting one neither fills nor clears the
        /// other.
        /// </summary>
        public int? IDSiteChargement { get { return _idSiteChargement; } set { Set(ref _idSiteChargement, value); } }
        public string IDBdPorcSiteChargement { get { return _idBdPorcSiteChargement; } set { Set(ref _idBdPorcSiteChargement, value); } }
        public string NomImmatriculationSiteChargement { get { return _nomImmatriculationSiteChargement; } set { Set(ref _nomImmatriculationSiteChargement, value); } }
        public string CodePaysSiteChargement { get { return _codePaysSiteChargement; } set { Set(ref _codePaysSiteChargement, value); } }
        public string RaisonSocialeSiteChargement { get { return _raisonSocialeSiteChargement; } set { Set(ref _raisonSocialeSiteChargement, value); } }
        public string AdresseSiteChargement { get { return _adresseSiteChargement; } set { Set(ref _adresseSiteChargement, value); } }
        public string CodePostalSiteChargement { get { return _codePostalSiteChargement; } set { Set(ref _codePostalSiteChargement, value); } }
        public string CommuneSiteChargement { get { return _communeSiteChargement; } set { Set(ref _communeSiteChargement, value); } }

        /// <summary>
        /// Owner properties have no integer id; the site is identified only by IDMSiteProprietaire.
        /// </summary>
        public string IDMSiteProprietaire { get { return _idmSiteProprietaire; } set { Set(ref _idmSiteProprietaire, value); } }
        public string NomSiteProprietaire { get { return _nomSiteProprietaire; } set { Set(ref _nomSiteProprietaire, value); } }
        public string CodePaysSiteProprietaire { get { return _codePaysSiteProprietaire; } set { Set(ref _codePaysSiteProprietaire, value); } }
        public string RaisonSocialeSiteProprietaire { get { return _raisonSocialeSiteProprietaire; } set { Set(ref _raisonSocialeSiteProprietaire, value); } }
        public string AdresseSiteProprietaire { get { return _adresseSiteProprietaire; } set { Set(ref _adresseSiteProprietaire, value); } }
        public string CodePostalSiteProprietaire { get { return _codePostalSiteProprietaire; } set { Set(ref _codePostalSiteProprietaire, value); } }
        public string CommuneSiteProprietaire { get { return _communeSiteProprietaire; } set { Set(ref _communeSiteProprietaire, value); } }

        /// <summary>
        /// Set independently of IDSiteDechargement: marking the site unknown does not clear the id
        /// or the address fields that follow.
        /// </summary>
        public bool? SiteDechargementInconnu { get { return _siteDechargementInconnu; } set { Set(ref _siteDechargementInconnu, value); } }
        public int? IDSiteDechargement { get { return _idSiteDechargement; } set { Set(ref _idSiteDechargement, value); } }
        public string IDBdPorcSiteDechargement { get { return _idBdPorcSiteDechargement; } set { Set(ref _idBdPorcSiteDechargement, value); } }
        public string NomImmatriculationSiteDechargement { get { return _nomImmatriculationSiteDechargement; } set { Set(ref _nomImmatriculationSiteDechargement, value); } }
        public string CodePaysSiteDechargement { get { return _codePaysSiteDechargement; } set { Set(ref _codePaysSiteDechargement, value); } }
        public string RaisonSocialeSiteDechargement { get { return _raisonSocialeSiteDechargement; } set { Set(ref _raisonSocialeSiteDechargement, value); } }
        public string Lien { get { return _lien; } set { Set(ref _lien, value); } }
        public string AdresseSiteDechargement { get { return _adresseSiteDechargement; } set { Set(ref _adresseSiteDechargement, value); } }
        public string CodePostalSiteDechargement { get { return _codePostalSiteDechargement; } set { Set(ref _codePostalSiteDechargement, value); } }
        public string CommuneSiteDechargement { get { return _communeSiteDechargement; } set { Set(ref _communeSiteDechargement, value); } }

        public Interface.TypeCommercialisation TypeCommercialisation { get { return _typeCommercialisation; } set { Set(ref _typeCommercialisation, value); } }
        public bool? ElevageIndependant { get { return _elevageIndependant; } set { Set(ref _elevageIndependant, value); } }
        public int? IDGroupement { get { return _idGroupement; } set { Set(ref _idGroupement, value); } }
        public bool? UsagerAbatteurRenseigne { get { return _usagerAbatteurRenseigne; } set { Set(ref _usagerAbatteurRenseigne, value); } }
        public int? IDUsagerAbatteur { get { return _idUsagerAbatteur; } set { Set(ref _idUsagerAbatteur, value); } }
        public string NomUsagerAbatteur { get { return _nomUsagerAbatteur; } set { Set(ref _nomUsagerAbatteur, value); } }

        /// <summary>
        /// The ICA flags are nullable answers, but the two totals are plain ints that read 0 when
        /// nothing was entered.
        /// </summary>
        public bool? ICAATransmettre { get { return _icaATransmettre; } set { Set(ref _icaATransmettre, value); } }
        public bool? EstIndemneTrichine { get { return _estIndemneTrichine; } set { Set(ref _estIndemneTrichine, value); } }
        public bool? PleinAir { get { return _pleinAir; } set { Set(ref _pleinAir, value); } }
        public int TotalPorcsICA { get { return _totalPorcsICA; } set { Set(ref _totalPorcsICA, value); } }
        public int TotalReformesICA { get { return _totalReformesICA; } set { Set(ref _totalReformesICA, value); } }

        /// <summary>
        /// Plain bool that defaults to false; it is not checked against the DemarchesQualite list.
        /// </summary>
        public bool DemarcheQualiteInitialisee { get { return _demarcheQualiteInitialisee; } set { Set(ref _demarcheQualiteInitialisee, value); } }

        public bool SaisieContremarqueAutorisee { get { return _saisieContremarqueAutorisee; } set { Set(ref _saisieContremarqueAutorisee, value); } }
        /// <summary>
        /// SaisieContremarqueAutorisee defaults to false while this answer can stay null; neither
        /// is compared with the Contremarques list here.
        /// </summary>
        public bool? ContremarqueRenseignee { get { return _contremarqueRenseignee; } set { Set(ref _contremarqueRenseignee, value); } }

        public DateTime? DateHeureDernierRepas { get { return _dateHeureDernierRepas; } set { Set(ref _dateHeureDernierRepas, value); } }
        public TimeSpan? HeureMiseQuai { get { return _heureMiseQuai; } set { Set(ref _heureMiseQuai, value); } }
        public string CommentaireLot { get { return _commentaireLot; } set { Set(ref _commentaireLot, value); } }

        /// <summary>
        /// Photo bytes are stored inline in the slip row.
        /// </summary>
        public byte[] PhotoLot { get { return _photoLot; } set { Set(ref _photoLot, value); } }

        /// <summary>
        /// Starts true from its field initializer, so an unset slip reports delegated notification.
        /// </summary>
        public bool NotificationEstDeleguee
        {
            get { return _notificationEstDeleguee; }
            set { Set(ref _notificationEstDeleguee, value); }
        }

        /// <summary>
        /// No code in this class assigns it, so a caller must set it before saving, or the row
        /// keeps default(DateTime).
        /// </summary>
        public DateTime DateCreation { get { return _dateCreation; } set { Set(ref _dateCreation, value); } }
        /// <summary>
        /// Stays null until a caller records a send date.
        /// </summary>
        public DateTime? DateEnvoi { get { return _dateEnvoi; } set { Set(ref _dateEnvoi, value); } }
        public DateTime? DateHeureEnlevement { get { return _dateHeureEnlevement; } set { Set(ref _dateHeureEnlevement, value); } }
        public int? IDOperateurTransport { get { return _idOperateurTransport; } set { Set(ref _idOperateurTransport, value); } }
        /// <summary>
        /// Changing either step id changes what ProfilUtilisateur returns on its next read.
        /// </summary>
        public int? IDEtapeChargement { get { return _idEtapeChargement; } set { Set(ref _idEtapeChargement, value); } }
        public int? IDEtapeDechargement { get { return _idEtapeDechargement; } set { Set(ref _idEtapeDechargement, value); } }
        /// <summary>
        /// Nullable, so an unknown loading duration stays apart from a zero duration.
        /// </summary>
        public TimeSpan? DureeChargement { get { return _dureeChargement; } set { Set(ref _dureeChargement, value); } }
        public string Transporteur { get { return _transporteur; } set { Set(ref _transporteur, value); } }
        public string NumeroAgrement { get { return _numeroAgrement; } set { Set(ref _numeroAgrement, value); } }
        public string CodeChauffeur { get { return _codeChauffeur; } set { Set(ref _codeChauffeur, value); } }
        public string Immatriculation { get { return _immatriculation; } set { Set(ref _immatriculation, value); } }
        public string CommentaireChauffeur { get { return _commentaireChauffeur; } set { Set(ref _commentaireChauffeur, value); } }
        /// <summary>
        /// Photo bytes are held inline in the row, like PhotoLot.
        /// </summary>
        public byte[] PhotoChauffeur { get { return _photoChauffeur; } set { Set(ref _photoChauffeur, value); } }
        public DateTime? DateHeureDechargement { get { return _dateHeureDechargement; } set { Set(ref _dateHeureDechargement, value); } }
        public string IdentifiantEtape { get { return _identifiantEtape; } set { Set(ref _identifiantEtape, value); } }
        public TypeLieuEtape? TypeLieuEtape { get { return _typeLieuEtape; } set { Set(ref _typeLieuEtape, value); } }
        public DateTime? DateHeureEtape { get { return _dateHeureEtape; } set { Set(ref _dateHeureEtape, value); } }
        public string IdentifiantEtapeChargement { get { return _identifiantEtapeChargement; } set { Set(ref _identifiantEtapeChargement, value); } }
        public DateTime? DateHeureEtapeChargement { get { return _dateHeureEtapeChargement; } set { Set(ref _dateHeureEtapeChargement, value); } }
        /// <summary>
        /// Coordinates are stored as given; no range check is done here.
        /// </summary>
        public double? Longitude { get { return _longitude; } set { Set(ref _longitude, value); } }
        public double? Latitude { get { return _latitude; } set { Set(ref _latitude, value); } }
        /// <summary>
        /// Both truck checks are optional and set independently of each other.
        /// </summary>
        public bool? CamionVideAvant { get { return _camionVideAvant; } set { Set(ref _camionVideAvant, value); } }
        public bool? CamionVideApres { get { return _camionVideApres; } set { Set(ref _camionVideApres, value); } }

        public bool? EleveurTransportLuiMeme { get { return _eleveurTransportLuiMeme; } set { Set(ref _eleveurTransportLuiMeme, value); } }

        /// <summary>
        /// Written through Set like the other properties, though its field sits after the computed
        /// profile.
        /// </summary>
        public string NumeroCertificat
        {
            get { return _numeroCertificat; }
            set { Set(ref _numeroCertificat, value); }
        }
        
        /// <summary>
        /// Auto-property with no Set call, so changing it raises no property-change notice.
        /// </summary>
        public byte[] SignatureDestinataire
        {
            get;
            set;
        }
        #endregion

        #region Events
        #endregion

        #region EventHandlers
        #endregion

        #region Overrides of Object
        /// <summary>
        /// Label is "date (pig count)". The date is the pickup date if there is one, otherwise the
        /// creation date, formatted dd/MM/yy.
        /// </summary>
        public override string ToString()
        {
            // Example: pickup on 5 March 2024 gives "05/03/24 (". Note that "/" in a custom format
            // is the culture's date separator.
            var stringBuilder = new StringBuilder(DateHeureEnlevement?.ToString("dd/MM/yy") ?? DateCreation.ToString("dd/MM/yy")).Append(" (");
            // For each lot, the breeder's count is used if present, otherwise the planned count,
            // or 0 if neither is set. Lots 12/null and null/8 give 20. If Lots is null the count
            // is 0.
            return stringBuilder.AppendFormat(Properties.BusinessResources.NombrePorcs, Lots?.Sum(l => l.NombreEleveur ?? l.NombrePrevu.GetValueOrDefault()) ?? 0).Append(")").ToString();
        }
        #endregion
    }
}
