/*
 * Holds a slaughterhouse's identifying and address fields as a business object. Each property is
 * backed by a private field and is written through the inherited Set helper rather than by direct
 * assignment.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    class Abattoir : BusinessObjectBase, IAbattoir
    {
        private string _idBdPorc;
        private string _nom;
        private string _adresse;
        private string _codePostal;
        private string _commune;

        /// <summary>
        /// A text identifier kept apart from any numeric key. It is stored as given, with no format
        /// check here.
        /// </summary>
        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        public string Nom
        {
            get { return _nom; }
            set { Set(ref _nom, value); }
        }

        public string Adresse
        {
            get { return _adresse; }
            set { Set(ref _adresse, value); }
        }

        public string CodePostal
        {
            get { return _codePostal; }
            set { Set(ref _codePostal, value); }
        }

        public string Commune
        {
            get { return _commune; }
            set { Set(ref _commune, value); }
        }
    }
}
