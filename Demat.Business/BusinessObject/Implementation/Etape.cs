/*
 * Holds one step of a tour as a persistable business object: the tour it belongs to, its type,
 * state and order, the site's identity and address, planned and actual times, counts of deaths by
 * cause, position, photo and signature bytes, and sending details. Every setter with a backing
 * field goes through the Set helper of BusinessObjectBase, except Lien's. SignatureDestinataire is
 * an auto-property and also skips Set. ToString builds a short label from the step date and the
 * site identifier.
 */
using System;
using System.Text;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// ReadOnlyEtape derives from this class, so properties added or changed here also appear on
    /// the read-only and temporary step shapes.
    /// </summary>
    class Etape : BusinessObjectBase, IEtape
    {
        #region IEtape Members
        private int _idTournee;
        public int IDTournee
        {
            get { return _idTournee; }
            set { Set(ref _idTournee, value); }
        }

        private TypeEtape _type;
        public TypeEtape Type
        {
            get { return _type; }
            set { Set(ref _type, value); }
        }

        /// <summary>
        /// Lien is the only backing field in this class written by direct assignment instead of
        /// Set, so assigning it skips whatever Set does for the other properties.
        /// </summary>
        private string lien;
        public string Lien
        {
            get { return lien; }
            set { lien = value; }
        }

        private EtatEtape _etat;
        public EtatEtape Etat
        {
            get { return _etat; }
            set { Set(ref _etat, value); }
        }

        private int _ordre;
        public int Ordre
        {
            get { return _ordre; }
            set { Set(ref _ordre, value); }
        }
        /// <summary>
        /// Nullable, so a step can exist without a transport operator; null stays distinct from an
        /// identifier of 0.
        /// </summary>
        private int? _idOperateurTransport;
        public int? IDOperateurTransport
        {
            get { return _idOperateurTransport; }
            set { Set(ref _idOperateurTransport, value); }
        }
        private TypeSite _typeSite;
        public TypeSite TypeSite
        {
            get { return _typeSite; }
            set { Set(ref _typeSite, value); }
        }
        private string _idBdPorcSite;
        public string IDBdPorcSite
        {
            get { return _idBdPorcSite; }
            set { Set(ref _idBdPorcSite, value); }
        }

        private string _nomImmatriculationSite;
        public string NomImmatriculationSite
        {
            get { return _nomImmatriculationSite; }
            set { Set(ref _nomImmatriculationSite, value); }
        }

        private string _codePaysSite;
        public string CodePaysSite
        {
            get { return _codePaysSite; }
            set { Set(ref _codePaysSite, value); }
        }
        private string _raisonSocialeSite;
        public string RaisonSocialeSite
        {
            get { return _raisonSocialeSite; }
            set { Set(ref _raisonSocialeSite, value); }
        }
        private string _adresseSite;
        public string AdresseSite
        {
            get { return _adresseSite; }
            set { Set(ref _adresseSite, value); }
        }
        private string _codePostalSite;
        public string CodePostalSite
        {
            get { return _codePostalSite; }
            set { Set(ref _codePostalSite, value); }
        }
        private string _communeSite;
        public string CommuneSite
        {
            get { return _communeSite; }
            set { Set(ref _communeSite, value); }
        }
        /// <summary>
        /// Planned time, kept separate from DateHeureEtape, the actual time that ToString prints.
        /// Both are non-nullable DateTime values, so they read DateTime.MinValue until set.
        /// </summary>
        private DateTime _dateHeureEtapePrevu;
        public DateTime DateHeurePrevu
        {
            get { return _dateHeureEtapePrevu; }
            set { Set(ref _dateHeureEtapePrevu, value); }
        }
        private DateTime _dateHeureEtape;
        public DateTime DateHeureEtape
        {
            get { return _dateHeureEtape; }
            set { Set(ref _dateHeureEtape, value); }
        }
        /// <summary>
        /// A null Duree means no duration is recorded, which differs from TimeSpan.Zero.
        /// </summary>
        private TimeSpan? _duree;
        public TimeSpan? Duree
        {
            get { return _duree; }
            set { Set(ref _duree, value); }
        }
        private string _commentaire;
        public string Commentaire
        {
            get { return _commentaire; }
            set { Set(ref _commentaire, value); }
        }
        private TypeCommercialisation _typeCommercialisation;
        public TypeCommercialisation TypeCommercialisation
        {
            get { return _typeCommercialisation; }
            set { Set(ref _typeCommercialisation, value); }
        }
        /// <summary>
        /// A null IDGroupement means the step is linked to no groupement.
        /// </summary>
        private int? _idGroupement;
        public int? IDGroupement
        {
            get { return _idGroupement; }
            set { Set(ref _idGroupement, value); }
        }
        /// <summary>
        /// ElevageIndependant, CamionVideAvant and CamionVideApres are bool?, so each has three
        /// states and null is not read as false.
        /// </summary>
        private bool? _elevageIndependant;
        public bool? ElevageIndependant
        {
            get { return _elevageIndependant; }
            set { Set(ref _elevageIndependant, value); }
        }
        /// <summary>
        /// The array reference is what gets stored, so changing the bytes inside the array later
        /// does not pass through this setter.
        /// </summary>
        private byte[] _photo;
        public byte[] Photo
        {
            get { return _photo; }
            set { Set(ref _photo, value); }
        }
        private bool? _camionVideAvant;
        public bool? CamionVideAvant
        {
            get { return _camionVideAvant; }
            set { Set(ref _camionVideAvant, value); }
        }
        private bool? _camionVideApres;
        public bool? CamionVideApres
        {
            get { return _camionVideApres; }
            set { Set(ref _camionVideApres, value); }
        }
        /// <summary>
        /// The four death counts here are plain int and read 0 when never set, so "not entered" and
        /// "zero" look the same. Nombre keeps the same four names as nullable values.
        /// </summary>
        private int _nombreMortsChetifs;
        public int NombreMortsChetifs
        {
            get { return _nombreMortsChetifs; }
            set { Set(ref _nombreMortsChetifs, value); }
        }
        private int _nombreMortsTransport;
        public int NombreMortsTransport
        {
            get { return _nombreMortsTransport; }
            set { Set(ref _nombreMortsTransport, value); }
        }
        private int _nombreMortsAccident;
        public int NombreMortsAccident
        {
            get { return _nombreMortsAccident; }
            set { Set(ref _nombreMortsAccident, value); }
        }
        private int _nombreMortsEuthanasie;
        public int NombreMortsEuthanasie
        {
            get { return _nombreMortsEuthanasie; }
            set { Set(ref _nombreMortsEuthanasie, value); }
        }
        /// <summary>
        /// Longitude and Latitude are nullable, so a step can have no recorded position.
        /// </summary>
        private double? _longitude;
        public double? Longitude
        {
            get { return _longitude; }
            set { Set(ref _longitude, value); }
        }
        private double? _latitude;
        public double? Latitude
        {
            get { return _latitude; }
            set { Set(ref _latitude, value); }
        }
        /// <summary>
        /// Null when no send time has been set.
        /// </summary>
        private DateTime? _dateHeureEnvoi;
        public DateTime? DateHeureEnvoi
        {
            get { return _dateHeureEnvoi; }
            set { Set(ref _dateHeureEnvoi, value); }
        }
        private string _numeroCertificat;
        public string NumeroCertificat
        {
            get { return _numeroCertificat; }
            set { Set(ref _numeroCertificat, value); }
        }
        /// <summary>
        /// int? here, but Groupement declares InterdictionChauffeur and SaisieDchChauffeur as plain
        /// int, where the value reads 0 instead of null.
        /// </summary>
        private int? _interdictionChauffeur;
        public int? InterdictionChauffeur
        {
            get { return _interdictionChauffeur; }
            set { Set(ref _interdictionChauffeur, value); }
        }
        private int? _saisieDchChauffeur;
        public int? SaisieDchChauffeur
        {
            get { return _saisieDchChauffeur; }
            set { Set(ref _saisieDchChauffeur, value); }
        }
        /// <summary>
        /// An auto-property, so assigning it does not call Set.
        /// </summary>
        public Byte[] SignatureDestinataire { get; set; }
        #endregion IEtape Members

        /// <summary>
        /// Gives the step date as dd/MM/yyyy, then " - ", then IDBdPorcSite. For example, day 5 of
        /// month 3 with site identifier X gives "05/03/yyyy - X". A null IDBdPorcSite appends
        /// nothing, so the text then ends with " - ".
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            // The format has no culture argument, so "/" becomes the current culture's date
            // separator.
            builder.Append(DateHeureEtape.ToString("dd/MM/yyyy"))
                .Append(" - ").Append(IDBdPorcSite);
            return builder.ToString();
        }
    }
}
