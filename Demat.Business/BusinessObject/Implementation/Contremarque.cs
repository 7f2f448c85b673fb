/*
 * Records a Tatouage string and a count under a parent record identified by IDBonEnlevement, with
 * each setter routed through the base class Set helper.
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
    /// Through IContremarque this type can be queued in
    /// BonsEnlevementDonneesEnfantsToDelete.ContremarquesToDelete with the other child records.
    /// </summary>
    class Contremarque : BusinessObjectBase, IContremarque
    {
        #region Attributs
        private int _idBonEnlevement;
        private string _tatouage;
        private int _nombre;
        #endregion

        #region Ctors
        #endregion

        #region Methods
        #endregion

        #region Properties
        public int IDBonEnlevement { get { return _idBonEnlevement; } set { Set(ref _idBonEnlevement, value); } }
        public string Tatouage { get { return _tatouage; } set { Set(ref _tatouage, value); } }
        /// <summary>
        /// The setter does no range check, so zero or negative counts are stored as given.
        /// </summary>
        public int Nombre { get { return _nombre; } set { Set(ref _nombre, value); } }
        #endregion

        #region Events
        #endregion

        #region EventHandlers
        #endregion
    }
}
