/*
 * Driver's tour made of IEtape stages, with a type, a state, creation times and a send time.
 */
using System;
using System.Collections.Generic;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Tournée d'un chauffeur.
    /// </summary>
    public interface ITournee : IBusinessObject
    {
        /// <summary>
        /// The truck link is nullable, and the driver is a string id, as on ICamion.
        /// </summary>
        int? IDCamion { get; set; }
        string IDChauffeur { get; set; }
        TypeTournee Type { get; set; }
        EtatTournee Etat { get; set; }
        DateTime DateHeureCreation { get; set; }
        string CreePar { get; set; }
        /// <summary>
        /// CreeLe and DateHeureEnvoi are nullable, but DateHeureCreation is not.
        /// </summary>
        DateTime? CreeLe { get; set; }
        DateTime? DateHeureEnvoi { get; set; }
        IList<IEtape> Etapes { get; set; }
    }
}
