/*
 * Quality scheme attached to a pickup note, with a nullable link to a site scheme, a free-text
 * label and a photo.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Démarche qualité d'un bon d'enlèvement.
    /// </summary>
    public interface IBonEnlevementDemarcheQualite : IBusinessObject
    {
        int IDBonEnlevement { get; set; }
        /// <summary>
        /// Nullable, so a row may have no site scheme.
        /// </summary>
        int? IDSiteDemarcheQualite { get; set; }
        ISiteDemarcheQualite SiteDemarcheQualite { get; set; }
        string LibelleDemarcheQualiteAutre { get; set; }
        byte[] Photo { get; set; }
    }
}
