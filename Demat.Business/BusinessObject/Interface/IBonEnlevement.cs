/*
 * Pickup note for pigs. It carries its child collections (lots, counts, ICA answers, quality
 * schemes and counter-marks), its state and type, and flat copies of the loading, owner and
 * unloading site details. Loading and unloading each point to a tour stage by id, and the driver's
 * data (vehicle, times, photo, signature, position) sits next to the breeder's. Many fields are
 * nullable, so an unanswered value stays distinct from false or zero.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Bon d'enlèvement.
    /// </summary>
    public interface IBonEnlevement : IBusinessObject
    {
        /// <summary>
        /// ICA answers are stored as question name and value pairs (see IReponseQuestionICA).
        /// </summary>
        IList<IReponseQuestionICA> ReponsesQuestionsICA { get; set; }
        IList<ILot> Lots { get; set; }
        /// <summary>
        /// Nombres and NombresEtape both hold INombre rows. INombre.Type tells a driver count from
        /// a stage count.
        /// </summary>
        IList<INombre> Nombres { get; set; }
        IList<INombre> NombresEtape { get; set; }
        IList<IBonEnlevementDemarcheQualite> DemarchesQualite { get; set; }
        IList<IContremarque> Contremarques { get; set; }
        /// <summary>
        /// Get-only: the profile comes from the implementation and cannot be assigned through this
        /// interface.
        /// </summary>
        ProfilUtilisateur ProfilUtilisateur { get; }
        EtatBonEnlevement Etat { get; set; }
        TypeBonEnlevement TypeBonEnlevement { get; set; }
        /// <summary>
        /// Loading site: IDSiteChargement is the local id and IDBdPorcSiteChargement the BDPorc
        /// string id. The fields that follow are copies of its details.
        /// </summary>
        int? IDSiteChargement { get; set; }
        string IDBdPorcSiteChargement { get; set; }
        string NomImmatriculationSiteChargement { get; set; }
        string CodePaysSiteChargement { get; set; }
        string RaisonSocialeSiteChargement { get; set; }
        string AdresseSiteChargement { get; set; }
        string CodePostalSiteChargement { get; set; }
        string CommuneSiteChargement { get; set; }
        /// <summary>
        /// The owner site is identified by an IDM, as ISite is, rather than by a BDPorc id.
        /// </summary>
        string IDMSiteProprietaire { get; set; }
        string NomSiteProprietaire { get; set; }
        string CodePaysSiteProprietaire { get; set; }
        string RaisonSocialeSiteProprietaire { get; set; }
        string AdresseSiteProprietaire { get; set; }
        string CodePostalSiteProprietaire { get; set; }
        string CommuneSiteProprietaire { get; set; }
        /// <summary>
        /// Nullable flag marking the unloading site as unknown.
        /// </summary>
        bool? SiteDechargementInconnu { get; set; }
        int? IDSiteDechargement { get; set; }
        string IDBdPorcSiteDechargement { get; set; }
        string NomImmatriculationSiteDechargement { get; set; }
        string CodePaysSiteDechargement { get; set; }
        string RaisonSocialeSiteDechargement { get; set; }
        string Lien { get; set; }
        string AdresseSiteDechargement { get; set; }
        string CodePostalSiteDechargement { get; set; }
        string CommuneSiteDechargement { get; set; }
        TypeCommercialisation TypeCommercialisation { get; set; }
        bool? ElevageIndependant { get; set; }
        int? IDGroupement { get; set; }
        bool? UsagerAbatteurRenseigne { get; set; }
        int? IDUsagerAbatteur { get; set; }
        string NomUsagerAbatteur { get; set; }
        bool? ICAATransmettre { get; set; }
        /// <summary>
        /// The trichinella-free and outdoor flags are nullable here, unlike the non-nullable ones
        /// on ISite.
        /// </summary>
        bool? EstIndemneTrichine { get; set; }
        bool? PleinAir { get; set; }
        /// <summary>
        /// The ICA totals are plain ints, so an unset total reads as 0.
        /// </summary>
        int TotalPorcsICA { get; set; }
        int TotalReformesICA { get; set; }
        bool DemarcheQualiteInitialisee { get; set; }
        /// <summary>
        /// Non-nullable, unlike ContremarqueRenseignee below.
        /// </summary>
        bool SaisieContremarqueAutorisee { get; set; }
        bool? ContremarqueRenseignee { get; set; }
        DateTime? DateHeureDernierRepas { get; set; }
        TimeSpan? HeureMiseQuai { get; set; }
        string CommentaireLot { get; set; }
        byte[] PhotoLot { get; set; }
        bool NotificationEstDeleguee { get; set; }
        DateTime DateCreation { get; set; }
        DateTime? DateEnvoi { get; set; }
        DateTime? DateHeureEnlevement { get; set; }
        int? IDOperateurTransport { get; set; }
        /// <summary>
        /// Ids of the loading and unloading IEtape records.
        /// </summary>
        int? IDEtapeChargement { get; set; }
        int? IDEtapeDechargement { get; set; }
        TimeSpan? DureeChargement { get; set; }
        string Transporteur { get; set; }
        string NumeroAgrement { get; set; }
        string CodeChauffeur { get; set; }
        string Immatriculation { get; set; }
        string CommentaireChauffeur { get; set; }
        byte[] PhotoChauffeur { get; set; }
        DateTime? DateHeureDechargement { get; set; }
        string IdentifiantEtape { get; set; }
        /// <summary>
        /// Camion or CentreAllotement, or null when not set.
        /// </summary>
        TypeLieuEtape? TypeLieuEtape { get; set; }
        DateTime? DateHeureEtape { get; set; }
        string IdentifiantEtapeChargement { get; set; }
        DateTime? DateHeureEtapeChargement { get; set; }
        /// <summary>
        /// The coordinates are nullable doubles and may both be absent.
        /// </summary>
        double? Longitude { get; set; }
        double? Latitude { get; set; }
        bool? CamionVideAvant { get; set; }
        bool? CamionVideApres { get; set; }
        bool? EleveurTransportLuiMeme { get; set; }
        string NumeroCertificat { get; set; }
        byte[] SignatureDestinataire { get; set; }
    }
}
