/*
 * Extends the base user, which only has a name, with an IDBdPorc identifier and a postal address
 * made of street, postal code and town. All four added fields are strings set through the base
 * class's Set, with no format checks.
 */
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Usager de l'abattoir saisi récemment (table UsagerAbatteurHistorique).
    /// </summary>
    class UsagerAbatteurHistorique : UsagerAbatteur, IUsagerAbatteurHistorique
    {
        private string _idBdPorc;
        private string _adresse;
        private string _codePostal;
        private string _commune;

        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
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
