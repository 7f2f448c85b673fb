/*
 * Holds a site's identity and postal address plus two boolean attributes, and serves as the base
 * whose members SiteChargement and SiteHistorique inherit. It has no access modifier, so it is
 * internal to its assembly. Every setter passes through the base class's Set.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Site d'élevage (non enregistré en base) ; SiteChargement et SiteHistorique en dérivent.
    /// </summary>
    class Site : BusinessObjectBase, ISite
    {
        private string _idm;
        private string _codePays;
        private string _civilite;
        private string _nom;
        private string _adresse;
        private string _codePostal;
        private string _commune;
        /// <summary>
        /// Both flags are real bools and read false on a new site until they are set.
        /// </summary>
        private bool _estIndemneTrichine;
        private bool _pleinAir;
        /// <summary>
        /// Linked sending and receiving sites are each held in a single string, not a collection,
        /// and any parsing of these values happens outside this class.
        /// </summary>
        private string _idmSitesEmetteursLies;
        private string _idmSitesRecepteursLies;

        public string IDM
        {
            get { return _idm; }
            set { Set(ref _idm, value); }
        }

        public string CodePays
        {
            get { return _codePays; }
            set { Set(ref _codePays, value); }
        }

        public string Civilite
        {
            get { return _civilite; }
            set { Set(ref _civilite, value); }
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

        public bool EstIndemneTrichine
        {
            get { return _estIndemneTrichine; }
            set { Set(ref _estIndemneTrichine, value); }
        }

        public bool PleinAir
        {
            get { return _pleinAir; }
            set { Set(ref _pleinAir, value); }
        }

        public string IDMSitesEmetteursLies
        {
            get { return _idmSitesEmetteursLies; }
            set { Set(ref _idmSitesEmetteursLies, value); }
        }

        public string IDMSitesRecepteursLies
        {
            get { return _idmSitesRecepteursLies; }
            set { Set(ref _idmSitesRecepteursLies, value); }
        }
    }
}
