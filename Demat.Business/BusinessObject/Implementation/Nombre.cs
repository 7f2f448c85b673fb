/*
 * Holds one set of counts of a given TypeNombre for a removal order and pig type, optionally tied
 * to a step. It records the number of animals, announced, dead and extra animals, the total piglet
 * weight, deaths by cause and a counting error. Only IDTypePorc is persisted for the type.
 * TypePorc is an [Ignore] object that is filled in separately. ReadOnlyEtape exposes these objects
 * through its Nombres list.
 */
using System;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Every setter goes through BusinessObjectBase's Set helper.
    /// </summary>
    class Nombre : BusinessObjectBase, INombre
    {
        private TypeNombre _type;

        public TypeNombre Type
        {
            get { return _type; }
            set { Set(ref _type, value); }
        }

        /// <summary>
        /// Nullable, so a Nombre can belong to a removal order without being tied to any step.
        /// </summary>
        private Nullable<int> _idEtape;

        public Nullable<int> IDEtape
        {
            get { return _idEtape; }
            set { Set(ref _idEtape, value); }
        }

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
        /// Left out of the sqlite-net mapping. Setting it does not change IDTypePorc, and setting
        /// IDTypePorc does not reload it.
        /// </summary>
        private ITypePorc _typePorc;

        [Ignore]
        public ITypePorc TypePorc
        {
            get { return _typePorc; }
            set { Set(ref _typePorc, value); }
        }

        /// <summary>
        /// Every count in this class is int?, so null marks a value that was not entered. A sum
        /// over several Nombre objects has to choose whether null counts as 0.
        /// </summary>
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

        private Nullable<int> _poidsTotalPorcelet;

        public Nullable<int> PoidsTotalPorcelet
        {
            get { return _poidsTotalPorcelet; }
            set { Set(ref _poidsTotalPorcelet, value); }
        }

        private Nullable<int> _nombreSupplementaires;
        
        public Nullable<int> NombreSupplementaires
        {
            get { return _nombreSupplementaires; }
            set { Set(ref _nombreSupplementaires, value); }
        }

        /// <summary>
        /// Same four death causes as on Etape, but nullable here, where Etape reads 0 for a missing
        /// value.
        /// </summary>
        private Nullable<int> _nombreMortsChetifs;
        public Nullable<int> NombreMortsChetifs
        {
            get { return _nombreMortsChetifs; }
            set { Set(ref _nombreMortsChetifs, value); }
        }
        private Nullable<int> _nombreMortsTransport;
        public Nullable<int> NombreMortsTransport
        {
            get { return _nombreMortsTransport; }
            set { Set(ref _nombreMortsTransport, value); }
        }
        private Nullable<int> _nombreMortsAccident;
        public Nullable<int> NombreMortsAccident
        {
            get { return _nombreMortsAccident; }
            set { Set(ref _nombreMortsAccident, value); }
        }
        private Nullable<int> _nombreMortsEuthanasie;
        public Nullable<int> NombreMortsEuthanasie
        {
            get { return _nombreMortsEuthanasie; }
            set { Set(ref _nombreMortsEuthanasie, value); }
        }

        /// <summary>
        /// Nullable like the other counts; nothing in this class checks it against NombreAnimaux or
        /// NombreAnnonces.
        /// </summary>
        private Nullable<int> _erreurComptage;
        public Nullable<int> ErreurComptage
        {
            get { return _erreurComptage; }
            set { Set(ref _erreurComptage, value); }
        }
    }
}
