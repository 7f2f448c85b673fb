/*
 * Audit question on a page, with display, help, mask and webhook settings and its proposed
 * answers. PageId ties it back to its IPage.
 */
using System.Collections.Generic;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Question d'audit.
    /// </summary>
    public interface IQuestion : IBusinessObject, IBdPorcObject
    {
        string CodeQuestion { get; set; }
        int Ordre { get; set; }
        string Libelle { get; set; }
        string Attribut { get; set; }
        string Format { get; set; }
        /// <summary>
        /// Commentaire and Obligatoire are ints, not bools. The help image is held as raw bytes in
        /// BulleAideImg.
        /// </summary>
        int Commentaire { get; set; }
        int Obligatoire { get; set; }
        string Display { get; set; }
        string BulleAide { get; set; }
        string AideWeb { get; set; }
        byte[] BulleAideImg { get; set; }
        string Webhook { get; set; }
        string Mask { get; set; }
        string Autre { get; set; }
        string PlanActionDefault { get; set; }
        string JsonTemplate { get; set; }
        int PageId { get; set; }
        IList<IReponse> ListeReponses { get; set; }
        /// <summary>
        /// Affichee is the only bool member of this interface.
        /// </summary>
        bool Affichee { get; set; }
    }
}
