/*
 * Describes a groupement persisted through BusinessObjectBase: its IDBdPorc identifier, its name
 * and postal address, and two integer settings, InterdictionChauffeur and SaisieDchChauffeur.
 * Every setter writes through the base class Set helper.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    class Groupement : BusinessObjectBase, IGroupement
    {
        private string _idBdPorc;
        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        private string _nom;
        public string Nom
        {
            get { return _nom; }
            set { Set(ref _nom, value); }
        }

        private string _adresse;
        public string Adresse
        {
            get { return _adresse; }
            set { Set(ref _adresse, value); }
        }

        private string _codePostal;
        public string CodePostal
        {
            get { return _codePostal; }
            set { Set(ref _codePostal, value); }
        }

        private string _commune;
        public string Commune
        {
            get { return _commune; }
            set { Set(ref _commune, value); }
        }

        /// <summary>
        /// Non-nullable here, so these two settings read 0 when never set. Etape carries the same
        /// two names as int?, where null stays distinct from 0.
        /// </summary>
        private int _interdictionChauffeur;
        public int InterdictionChauffeur
        {
            get { return _interdictionChauffeur; }
            set { Set(ref _interdictionChauffeur, value); }
        }

        private int _saisieDchChauffeur;
        public int SaisieDchChauffeur
        {
            get { return _saisieDchChauffeur; }
            set { Set(ref _saisieDchChauffeur, value); }
        }
    }
}
