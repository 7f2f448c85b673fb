/*
 * Holds one round as a row of the Tournee table: an optional truck id, the driver id, the type,
 * the state, creation data and the sending time. The step list is ignored by sqlite-net, so it is
 * null after a read until other code assigns it.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Tournée d'un chauffeur (table Tournee) ; ses étapes sont chargées par les services.
    /// </summary>
    class Tournee : BusinessObjectBase, ITournee
    {
        /// <summary>
        /// IDCamion is nullable, so a round can be stored without a truck; the driver id is a
        /// string.
        /// </summary>
        private int? _idCamion;
        private string _idChauffeur;
        private TypeTournee _type;
        private EtatTournee _etat;
        private DateTime _dateHeureCreation;
        private string _creePar;
        /// <summary>
        /// DateHeureCreation is required, while CreeLe and DateHeureEnvoi are nullable; a null
        /// DateHeureEnvoi leaves the sending time unset.
        /// </summary>
        private DateTime? _creeLe;
        private DateTime? _dateHeureEnvoi;
        private IList<IEtape> _etapes;

        public int? IDCamion
        {
            get { return _idCamion; }
            set { Set(ref _idCamion, value); }
        }

        public string IDChauffeur
        {
            get { return _idChauffeur; }
            set { Set(ref _idChauffeur, value); }
        }

        public TypeTournee Type
        {
            get { return _type; }
            set { Set(ref _type, value); }
        }

        public EtatTournee Etat
        {
            get { return _etat; }
            set { Set(ref _etat, value); }
        }

        public DateTime DateHeureCreation
        {
            get { return _dateHeureCreation; }
            set { Set(ref _dateHeureCreation, value); }
        }

        public string CreePar
        {
            get { return _creePar; }
            set { Set(ref _creePar, value); }
        }

        public DateTime? CreeLe
        {
            get { return _creeLe; }
            set { Set(ref _creeLe, value); }
        }

        public DateTime? DateHeureEnvoi
        {
            get { return _dateHeureEnvoi; }
            set { Set(ref _dateHeureEnvoi, value); }
        }

        [Ignore]
        public IList<IEtape> Etapes
        {
            get { return _etapes; }
            set { Set(ref _etapes, value); }
        }
    }
}
