/*
 * Holds one lot of a removal order (IDBonEnlevement) for one pig type. It records the counts of
 * breeders, planned, loaded and unloaded animals, plus a tattoo and a weight. Only IDTypePorc is
 * mapped as a column. The TypePorc object is marked [Ignore] and has to be assigned separately
 * after loading.
 */
using System;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    class Lot : BusinessObjectBase, ILot
    {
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

        /// <summary>
        /// Assigning TypePorc leaves IDTypePorc unchanged, so the two can disagree unless both are
        /// set.
        /// </summary>
        private ITypePorc _typePorc;

        [Ignore]
        public ITypePorc TypePorc
        {
            get { return _typePorc; }
            set
            {
                Set(ref _typePorc, value);
            }
        }

        /// <summary>
        /// The counts and Poids are nullable, so a value that was never entered stays null instead
        /// of reading 0. Any total built from them has to decide how to treat null.
        /// </summary>
        private Nullable<int> _nombreEleveur;
        public Nullable<int> NombreEleveur
        {
            get { return _nombreEleveur; }
            set { Set(ref _nombreEleveur, value); }
        }
        private Nullable<int> _nombrePrevu;
        public Nullable<int> NombrePrevu
        {
            get { return _nombrePrevu; }
            set { Set(ref _nombrePrevu, value); }
        }
        private Nullable<int> _nombreCharge;
        public Nullable<int> NombreCharge
        {
            get { return _nombreCharge; }
            set { Set(ref _nombreCharge, value); }
        }
        private Nullable<int> _nombreDecharge;
        public Nullable<int> NombreDecharge
        {
            get { return _nombreDecharge; }
            set { Set(ref _nombreDecharge, value); }
        }
        private string _tatouage;
        public string Tatouage
        {
            get { return _tatouage; }
            set { Set(ref _tatouage, value); }
        }
        private Nullable<int> _poids;
        public Nullable<int> Poids
        {
            get { return _poids; }
            set { Set(ref _poids, value); }
        }
    }
}
