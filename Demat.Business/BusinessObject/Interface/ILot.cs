/*
 * Lot of one pig type on a pickup note. It holds the breeder, planned, loaded and unloaded counts,
 * a tattoo and a weight.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Lot d'animaux d'un bon d'enlèvement.
    /// </summary>
    public interface ILot : IBusinessObject
    {
        int IDBonEnlevement { get; set; }
        int IDTypePorc { get; set; }
        ITypePorc TypePorc { get; set; }
        int? NombreEleveur { get; set; }
        int? NombrePrevu { get; set; }
        int? NombreCharge { get; set; }
        int? NombreDecharge { get; set; }
        string Tatouage { get; set; }
        /// <summary>
        /// The weight is nullable, and ITypePorc carries a PoidsObligatoire flag.
        /// </summary>
        int? Poids { get; set; }
    }
}
