/*
 * Describes a truck by its registration, the driver identifier it belongs to, and two flags, with
 * each setter routed through the base class Set helper.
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
    class Camion : BusinessObjectBase, ICamion
    {
        #region Attributs
        private string _immatriculation;
        /// <summary>
        /// The driver identifier is a string, unlike the int IDBonEnlevement keys elsewhere, so any
        /// comparison with it has to use string values.
        /// </summary>
        private string _idChauffeur;
        /// <summary>
        /// No constructor sets either flag, so a new truck starts with both false until a setter
        /// changes them.
        /// </summary>
        private bool _estAjouteManuellement;
        private bool _favori;
        #endregion

        #region Ctors
        #endregion

        #region Methods
        #endregion

        #region Properties
        public string Immatriculation { get { return _immatriculation; } set { Set(ref _immatriculation, value); } }
        public string IDChauffeur { get { return _idChauffeur; } set { Set(ref _idChauffeur, value); } }
        public bool EstAjouteManuellement { get { return _estAjouteManuellement; } set { Set(ref _estAjouteManuellement, value); } }
        public bool Favori { get { return _favori; } set { Set(ref _favori, value); } }
        #endregion

        #region Events
        #endregion

        #region EventHandlers
        #endregion
    }
}
