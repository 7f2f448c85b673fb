/*
 * Flat, plain-property copy of a lot with no base class and no change notification. It carries
 * Lot's stored fields plus ID, GUID, LastUpdateDate, the type's LibelleTypePorc and a
 * PoidsObligatoire flag, so one object holds a lot together with its type details.
 */
using System;

namespace Demat.Business.BusinessObject.Implementation
{
    class LotTemporaire
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public int IDBonEnlevement { get; set; }
        public int IDTypePorc { get; set; }
        public string LibelleTypePorc { get; set; }
        public Boolean PoidsObligatoire { get; set; }
        public Nullable<int> NombreEleveur { get; set; }
        public Nullable<int> NombrePrevu { get; set; }
        public Nullable<int> NombreCharge { get; set; }
        public Nullable<int> NombreDecharge { get; set; }
        public string Tatouage { get; set; }
        public Nullable<int> Poids { get; set; }
    }
}
