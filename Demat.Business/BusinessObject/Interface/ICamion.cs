/*
 * Driver's truck identified by its plate, with a manual-addition flag and a favourite flag.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Camion d'un chauffeur.
    /// </summary>
    public interface ICamion : IBusinessObject
    {
        string Immatriculation { get; set; }
        /// <summary>
        /// The driver id is a string.
        /// </summary>
        string IDChauffeur { get; set; }
        bool EstAjouteManuellement { get; set; }
        bool Favori { get; set; }
    }
}
