/*
 * Carries a civility, name and postal address for a CentreRassemblement, plus an IDBdPorc key,
 * with each setter routed through the base class Set helper.
 */
using Demat.Business.BusinessObject.Interface;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.BusinessObject;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Implementing IBdPorcObject alongside ICentreRassemblement lets code written against
    /// IBdPorcObject handle this type as well.
    /// </summary>
    class CentreRassemblement : BusinessObjectBase, ICentreRassemblement, IBdPorcObject
    {
        #region Attributs
        /// <summary>
        /// IDBdPorc is a string, so an instance that has not been filled in has null here rather
        /// than a zero key.
        /// </summary>
        private string _idBdPorc;
        private string _civilite;
        private string _nom;
        private string _adresse;
        /// <summary>
        /// Keeping the postal code as a string rather than a number preserves any leading zeros.
        /// </summary>
        private string _codePostal;
        private string _commune;
        #endregion

        #region Ctors
        #endregion

        #region Methods
        #endregion

        #region Properties
        public string IDBdPorc { get { return _idBdPorc; } set { Set(ref _idBdPorc, value); } }
        public string Civilite { get { return _civilite; } set { Set(ref _civilite, value); } }
        public string Nom { get { return _nom; } set { Set(ref _nom, value); } }
        public string Adresse { get { return _adresse; } set { Set(ref _adresse, value); } }
        public string CodePostal { get { return _codePostal; } set { Set(ref _codePostal, value); } }
        public string Commune { get { return _commune; } set { Set(ref _commune, value); } }
        #endregion

        #region Events
        #endregion

        #region EventHandlers
        #endregion
    }
}
