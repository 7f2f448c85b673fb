/*
 * Holds per-removal-order, per-pig-type totals of breeders, planned, loaded and unloaded animals
 * and of weight, with the type's label for display. It derives from MvvmLight's ObservableObject
 * rather than BusinessObjectBase, so it has no persistence base.
 */
using Demat.Business.BusinessObject.Interface;
using GalaSoft.MvvmLight;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// ObservableObject.Set writes the field and raises PropertyChanged only when the new value
    /// differs from the old one, so bound views refresh on real changes only.
    /// </summary>
    class ReadOnlyLotRegroupe : ObservableObject, IReadOnlyLotRegroupe
    {
        #region Champs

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

        private string _libelleTypePorc;

        public string LibelleTypePorc
        {
            get { return _libelleTypePorc; }
            set { Set(ref _libelleTypePorc, value); }
        }

        /// <summary>
        /// The totals are nullable and nothing here computes them. They hold whatever is assigned,
        /// and null stays distinct from a total of 0.
        /// </summary>
        private int? _totalEleveur;
        public int? TotalEleveur
        {
            get { return _totalEleveur; }
            set { Set(ref _totalEleveur, value); }
        }

        private int? _totalPrevu;
        public int? TotalPrevu
        {
            get { return _totalPrevu; }
            set { Set(ref _totalPrevu, value); }
        }

        private int? _totalCharge;
        public int? TotalCharge
        {
            get { return _totalCharge; }
            set { Set(ref _totalCharge, value); }
        }

        private int? _totalDecharge;
        public int? TotalDecharge
        {
            get { return _totalDecharge; }
            set { Set(ref _totalDecharge, value); }
        }

        private int? _totalPoids;
        public int? TotalPoids
        {
            get { return _totalPoids; }
            set { Set(ref _totalPoids, value); }
        }
        #endregion Champs
    }
}
