/*
 * Extends ReadOnlyEtape with a flat copy of one Nombre's key and count fields placed directly on
 * the step. The inherited Nombres list is still there.
 */
using System;

namespace Demat.Business.BusinessObject.Implementation
{
    class ReadOnlyEtapeTemporaire : ReadOnlyEtape
    {
        #region Nombres
        /// <summary>
        /// These fields hide nothing from the base class, but they also do not fill or read
        /// Nombres. A count set here does not appear in that list, and a count in the list does not
        /// appear here.
        /// </summary>
        private int _idBonEnlevement;
        public int IDBonEnlevement
        {
            get { return _idBonEnlevement; }
            set { Set(ref _idBonEnlevement, value); }
        }

        private int _idTypePorc;
        public int IDTypePorc
        {
            get { return _idTypePorc; }
            set { Set(ref _idTypePorc, value); }
        }

        private Nullable<int> _nombreAnimaux;
        public Nullable<int> NombreAnimaux
        {
            get { return _nombreAnimaux; }
            set { Set(ref _nombreAnimaux, value); }
        }

        private Nullable<int> _nombreAnnonces;
        public Nullable<int> NombreAnnonces
        {
            get { return _nombreAnnonces; }
            set { Set(ref _nombreAnnonces, value); }
        }

        private Nullable<int> _nombreMorts;
        public Nullable<int> NombreMorts
        {
            get { return _nombreMorts; }
            set { Set(ref _nombreMorts, value); }
        }
        #endregion
    }
}
