/*
 * Stage of a driver's tour, linked by IDTournee and ordered within the tour by Ordre. It holds a
 * flat copy of the site's details, planned and actual times, death counts by cause, a photo, a
 * signature, a GPS position and its own send state.
 */
using System;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Etape d'une tournée.
    /// </summary>
    public interface IEtape : IBusinessObject
    {
        int IDTournee { get; set; }
        TypeEtape Type { get; set; }
        string Lien { get; set; }
        EtatEtape Etat { get; set; }
        int Ordre { get; set; }
        int? IDOperateurTransport { get; set; }
        TypeSite TypeSite { get; set; }
        string IDBdPorcSite { get; set; }
        string NomImmatriculationSite { get; set; }
        string CodePaysSite { get; set; }
        string RaisonSocialeSite { get; set; }
        string AdresseSite { get; set; }
        string CodePostalSite { get; set; }
        string CommuneSite { get; set; }
        /// <summary>
        /// DateHeurePrevu and DateHeureEtape are non-nullable, while Duree and DateHeureEnvoi are
        /// nullable.
        /// </summary>
        DateTime DateHeurePrevu { get; set; }
        DateTime DateHeureEtape { get; set; }
        TimeSpan? Duree { get; set; }
        string Commentaire { get; set; }
        TypeCommercialisation TypeCommercialisation { get; set; }
        int? IDGroupement { get; set; }
        bool? ElevageIndependant { get; set; }
        byte[] Photo { get; set; }
        bool? CamionVideAvant { get; set; }
        bool? CamionVideApres { get; set; }
        /// <summary>
        /// Death counts are plain ints here, while INombre holds the same causes as nullable ints.
        /// </summary>
        int NombreMortsChetifs { get; set; }
        int NombreMortsTransport { get; set; }
        int NombreMortsAccident { get; set; }
        int NombreMortsEuthanasie { get; set; }
        double? Longitude { get; set; }
        double? Latitude { get; set; }
        DateTime? DateHeureEnvoi { get; set; }
        string NumeroCertificat { get; set; }
        /// <summary>
        /// Nullable ints here, whereas IGroupement holds the same two settings as plain ints.
        /// </summary>
        int? InterdictionChauffeur { get; set; }
        int? SaisieDchChauffeur { get; set; }
        byte[] SignatureDestinataire { get; set; }
    }
}
