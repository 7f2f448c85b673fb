/*
 * Farm site identified by its IDM and country code, with an address and trichinella-free and
 * outdoor flags.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Site d'élevage (identifié par son IDM).
    /// </summary>
    public interface ISite : IBusinessObject
    {
        string IDM { get; set; }
        string CodePays { get; set; }
        string Civilite { get; set; }
        string Nom { get; set; }
        string Adresse { get; set; }
        string CodePostal { get; set; }
        string Commune { get; set; }
        bool EstIndemneTrichine { get; set; }
        bool PleinAir { get; set; }
        /// <summary>
        /// The linked sender sites and the linked receiver sites are each held in a single string.
        /// </summary>
        string IDMSitesEmetteursLies { get; set; }
        string IDMSitesRecepteursLies { get; set; }
    }
}
