/*
 * Animal counts for one pig type on a pickup note, either a driver count or a stage count as set
 * by Type. The counts are nullable, so an unset count differs from zero.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Nombre d'animaux par type de porc (saisie chauffeur ou étape).
    /// </summary>
    public interface INombre : IBusinessObject
    {
        TypeNombre Type { get; set; }
        /// <summary>
        /// Nullable link to a stage.
        /// </summary>
        int? IDEtape { get; set; }
        int IDBonEnlevement { get; set; }
        int IDTypePorc { get; set; }
        ITypePorc TypePorc { get; set; }
        int? NombreAnimaux { get; set; }
        int? NombreAnnonces { get; set; }
        int? NombreMorts { get; set; }
        int? PoidsTotalPorcelet { get; set; }
        int? NombreSupplementaires { get; set; }
        /// <summary>
        /// Death counts by cause, matching the non-nullable ones on IEtape.
        /// </summary>
        int? NombreMortsChetifs { get; set; }
        int? NombreMortsTransport { get; set; }
        int? NombreMortsAccident { get; set; }
        int? NombreMortsEuthanasie { get; set; }
        int? ErreurComptage { get; set; }
    }
}
