/*
 * Holds one quality-approach entry attached to a parent record by IDBonEnlevement, with a nullable
 * IDSiteDemarcheQualite, a free-text label and a photo as bytes. Each setter goes through the base
 * class Set helper so that bound views can see the change.
 */
using Demat.Business.BusinessObject.Interface;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.BusinessObject;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    class BonEnlevementDemarcheQualite : BusinessObjectBase, IBonEnlevementDemarcheQualite
    {
        #region Attributs
        private int _idBonEnlevement;
        private int? _idSiteDemarcheQualite;
        private ISiteDemarcheQualite _siteDemarcheQualite;
        private string _libelleDemarcheQualiteAutre;
        private byte[] _photo;
        #endregion

        #region Ctors
        #endregion

        #region Methods
        #endregion

        #region Properties
        public int IDBonEnlevement { get { return _idBonEnlevement; } set { Set(ref _idBonEnlevement, value); } }
        public int? IDSiteDemarcheQualite { get { return _idSiteDemarcheQualite; } set { Set(ref _idSiteDemarcheQualite, value); } }
        /// <summary>
        /// The sqlite-net Ignore attribute keeps this reference out of the table mapping, so only
        /// IDSiteDemarcheQualite is stored and a row read back leaves this property null unless
        /// code sets it.
        /// </summary>
        [Ignore]
        public ISiteDemarcheQualite SiteDemarcheQualite { get { return _siteDemarcheQualite; } set { Set(ref _siteDemarcheQualite, value); } }
        public string LibelleDemarcheQualiteAutre { get { return _libelleDemarcheQualiteAutre; } set { Set(ref _libelleDemarcheQualiteAutre, value); } }
        public byte[] Photo { get { return _photo; } set { Set(ref _photo, value); } }
        #endregion

        #region Events
        #endregion

        #region EventHandlers
        #endregion
    }
}
