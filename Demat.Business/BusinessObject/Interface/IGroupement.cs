/*
 * Producers' group with a name and postal address, identified locally and by a BDPorc id.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Groupement de producteurs.
    /// </summary>
    public interface IGroupement : IBusinessObject, IBdPorcObject
    {
        string Nom { get; set; }
        string Adresse { get; set; }
        string CodePostal { get; set; }
        string Commune { get; set; }
        /// <summary>
        /// Both settings are plain ints here, and IEtape holds nullable copies of them.
        /// </summary>
        int InterdictionChauffeur { get; set; }
        int SaisieDchChauffeur { get; set; }
    }
}
