/*
 * Groups child records marked for deletion into one list per kind, so they can be passed around as
 * a single value.
 */
using Demat.Business.BusinessObject.Interface;
using System.Collections.Generic;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Because this is a struct, a copy shares the same list references, and a default instance has
    /// every list null.
    /// </summary>
    struct BonsEnlevementDonneesEnfantsToDelete
    {
        public IList<ILot> LotsToDelete { get; set; }
        public IList<INombre> NombresToDelete { get; set; }
        public IList<INombre> NombresEtapeToDelete { get; set; }
        public IList<IBonEnlevementDemarcheQualite> DemarchesQualiteToDelete { get; set; }
        public IList<IReponseQuestionICA> ReponseQuestionICAToDelete { get; set; }
        public IList<IContremarque> ContremarquesToDelete { get; set; }
    }
}
