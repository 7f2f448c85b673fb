/*
 * Records, for one step (IDEtape), an origin identified by IDM, with how many animals were
 * available and how many were loaded, and their pig type. It derives from BusinessObjectBase and
 * implements INotification. TypePorc is not mapped and travels beside the stored IDTypePorc.
 */
using System;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    class OriginePorc : BusinessObjectBase, INotification
    {
        #region IOriginePorc Members
        
        private int _idEtape;
        public int IDEtape
        {
            get { return _idEtape; }
            set { Set(ref _idEtape, value); }
        }
        
        private string _idm;
        public string IDM
        {
            get { return _idm; }
            set { Set(ref _idm, value); }
        }
        
        /// <summary>
        /// NombreDisponible is nullable, but NombreCharge is a plain int that reads 0 when never
        /// set. Nothing here checks that the loaded count stays within the available one.
        /// </summary>
        private Nullable<int> _nombreDisponible;
        public Nullable<int> NombreDisponible
        {
            get { return _nombreDisponible; }
            set { Set(ref _nombreDisponible, value); }
        }
        
        private int _nombreCharge;
        public int NombreCharge
        {
            get { return _nombreCharge; }
            set { Set(ref _nombreCharge, value); }
        }

        private int _idTypePorc;
        public int IDTypePorc
        {
            get { return _idTypePorc; }
            set { Set(ref _idTypePorc, value); }
        }

        /// <summary>
        /// Excluded by [Ignore], so only IDTypePorc reaches the table, and setting this does not
        /// update it.
        /// </summary>
        private ITypePorc _typePorc;
        [Ignore]
        public ITypePorc TypePorc
        {
            get { return _typePorc; }
            set { Set(ref _typePorc, value); }
        }
        #endregion IOriginePorc Members

    }
}
