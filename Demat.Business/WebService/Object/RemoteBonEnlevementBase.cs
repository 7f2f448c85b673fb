#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Demat.Business.Extension;

#endregion

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// Elements carry no XML namespace, so the names below must match the server's tags exactly.
    /// Members without an Order are written by DataContractSerializer in alphabetical order of
    /// these names, after any base-class members.
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class RemoteBonEnlevementBase
    {
        #region Variables

        /// <summary>
        /// Each constant is the element name used by the matching DataMember below. Changing a
        /// value renames the tag on the wire, not only in code.
        /// </summary>
        public const string TypeBonEnlevementXmlName = "typeBon";

        /// <summary>
        /// Wire names do not always echo the C# names: the property is CodePaysSiteEngraisseur but
        /// the tag is paysSiteEngraisseur, so match server XML against these strings rather than
        /// against property names.
        /// </summary>
        public const string CodePaysSiteEngraisseurXmlName = "paysSiteEngraisseur";

        public const string IDMSiteEngraisseurXmlName = "idmSiteEngraisseur";

        /// <summary>
        /// "quand" is also the creation-date tag in RemoteBonEnlevementGetRequest, so both
        /// contracts must change together.
        /// </summary>
        public const string DateCreationXmlName = "quand";

        /// <summary>
        /// The tag spells Bdporc with a lowercase p even though the constant says BdPorc; XML
        /// element matching is case-sensitive, so the string's casing is what counts.
        /// </summary>
        public const string IDBdPorcGroupementXmlName = "idBdporcGroupement";

        public const string GroupementXmlName = "groupement";

        public const string IDBdPorcAbattoirXmlName = "idBdporcAbattoir";

        public const string AbattoirXmlName = "abattoir";

        public const string IDBdporcUsagerXmlName = "idBdporcUsager";

        public const string UsagerXmlName = "usager";

        public const string RaisonEngraisseurXmlName = "raisonEngraisseur";

        public const string NomEngraisseurXmlName = "nomEngraisseur";

        /// <summary>
        /// A first address line uses the bare adresse prefix and a second line adds a 2
        /// (adresseEngraisseur, adresse2Engraisseur); the owner and destination blocks below follow
        /// the same pattern.
        /// </summary>
        public const string AdresseLigne1EngraisseurXmlName = "adresseEngraisseur";

        public const string AdresseLigne2EngraisseurXmlName = "adresse2Engraisseur";

        public const string CodePostalEngraisseurXmlName = "codePostalEngraisseur";

        public const string CommuneEngraisseurXmlName = "communeEngraisseur";

        /// <summary>
        /// The owner and destination blocks repeat the fattener block's tag stems with a different
        /// suffix, so a field added to one block needs its own constant in each block that should
        /// carry it.
        /// </summary>
        public const string CodePaysSiteProprietaireXmlName = "paysSiteProprietaire";

        public const string IDMSiteProprietaireXmlName = "idmSiteProprietaire";

        public const string RaisonProprietaireXmlName = "raisonProprietaire";

        public const string NomProprietaireXmlName = "nomProprietaire";

        /// <summary>
        /// certificatTraces exists only in the owner block; neither the fattener nor the
        /// destination block has a matching tag.
        /// </summary>
        public const string CertificatTracesXmlName = "certificatTraces";

        public const string AdresseLigne1ProprietaireXmlName = "adresseProprietaire";

        public const string AdresseLigne2ProprietaireXmlName = "adresse2Proprietaire";

        public const string CodePostalProprietaireXmlName = "codePostalProprietaire";

        public const string CommuneProprietaireXmlName = "communeProprietaire";

        public const string CodePaysSiteDestinationXmlName = "paysSiteDestination";

        public const string IDMSiteDestinationXmlName = "idmSiteDestination";

        public const string RaisonDestinationXmlName = "raisonDestination";

        public const string NomDestinationXmlName = "nomDestination";

        public const string AdresseLigne1DestinationXmlName = "adresseDestination";

        public const string AdresseLigne2DestinationXmlName = "adresse2Destination";

        public const string CodePostalDestinationXmlName = "codePostalDestination";

        public const string CommuneDestinationXmlName = "communeDestination";

        public const string DonneurOrdreTransportXmlName = "donneurOrdreTransport";

        public const string TransporteurXmlName = "transporteur";

        public const string NumeroAgrementXmlName = "numeroAgrement";

        /// <summary>
        /// The tag is just chauffeur, although the property is CodeChauffeur.
        /// </summary>
        public const string CodeChauffeurXmlName = "chauffeur";

        public const string ImmatriculationXmlName = "immatriculation";

        /// <summary>
        /// enlevement and dechargement carry date-times even though their tags contain no date
        /// word.
        /// </summary>
        public const string DateHeureEnlevementXmlName = "enlevement";

        public const string DureeChargementXmlName = "dureeChargement";

        /// <summary>
        /// Constant and tag are plural (commentairesChauffeur) while the property they feed is the
        /// singular CommentaireChauffeur.
        /// </summary>
        public const string CommentairesChauffeurXmlName = "commentairesChauffeur";

        public const string CamionVideAvantChargementXmlName = "camionVideAvantChargement";

        public const string CamionVideApresChargementXmlName = "camionVideApresChargement";

        public const string TransfertCamionOuPassageCentreAllotementXmlName = "transfertCamionOuPassageCentreAllotement";

        public const string DateHeureDechargementXmlName = "dechargement";

        public const string SignatureEleveurXmlName = "signatureEleveur";

        public const string SignatureChauffeurXmlName = "signatureChauffeur";

        public const string SignatureAbattoirXmlName = "signatureAbattoir";

        public const string LotsXmlName = "lots";

        public const string NombresXmlName = "nombres";

        /// <summary>
        /// The step tags all start with etape and put the specific part after it, whereas the C#
        /// names put Etape last.
        /// </summary>
        public const string IdentifiantEtapeXmlName = "etapeIdentifiant";

        public const string LieuEtapeXmlName = "etapeTypeLieu";

        public const string DateHeureEtapeXmlName = "etapeDateHeure";

        public const string IdentifiantEtapeChargementXmlName = "etapeIdentifiantChargement";

        public const string DateHeureEtapeChargementXmlName = "etapeDateHeureChargement";

        public const string NombresEtapeXmlName = "etapeNombres";

        /// <summary>
        /// KML is uppercase in the tag, unlike the camelCase used by the other tags.
        /// </summary>
        public const string GeolocalisationKmlXmlName = "geolocalisationKML";

        /// <summary>
        /// The tag reads aDesInformationsATransmettre, with a "Des" that the constant name leaves
        /// out.
        /// </summary>
        public const string AInformationsATransmettreXmlName = "aDesInformationsATransmettre";

        public const string EstIndemneTrichineXmlName = "indemneTrichine";

        public const string PleinAirXmlName = "pleinAir";

        public const string DioxineXmlName = "dioxine";

        public const string FuraneXmlName = "furane";

        public const string PcbXmlName = "pcb";

        public const string CadmiumXmlName = "cadmium";

        public const string PlombXmlName = "plomb";

        public const string RadionucleidesXmlName = "radionucleides";

        /// <summary>
        /// The ICA count tags put the item first and the animal kind last, the reverse of the
        /// constant names. For example, NombrePorcsAiguillesCassees maps to
        /// aiguillesCasseesNombrePorcs.
        /// </summary>
        public const string NombrePorcsAiguillesCasseesXmlName = "aiguillesCasseesNombrePorcs";

        public const string NombreReformesAiguillesCasseesXmlName = "aiguillesCasseesNombreReformes";

        /// <summary>
        /// The tag uses the plural antecedents while the constant and property use the singular
        /// Antecedent.
        /// </summary>
        public const string NombrePorcsAntecedentSalmonelloseXmlName = "antecedentsSalmonelloseNombrePorcs";

        public const string NombreReformesAntecedentSalmonelloseXmlName = "antecedentsSalmonelloseNombreReformes";

        /// <summary>
        /// The tag carries the fuller wording mesureGestionParticuliere, which the constant
        /// shortens to MesureParticuliere.
        /// </summary>
        public const string NombrePorcsMesureParticuliereXmlName = "mesureGestionParticuliereNombrePorcs";

        public const string NombreReformesMesureParticuliereXmlName = "mesureGestionParticuliereNombreReformes";

        /// <summary>
        /// In the same way, mesureCaractereExceptionnel in the tag appears as MesureExceptionnelle
        /// in the constant.
        /// </summary>
        public const string NombrePorcsMesureExceptionnelleXmlName = "mesureCaractereExceptionnelNombrePorcs";

        public const string NombreReformesMesureExceptionnelleXmlName = "mesureCaractereExceptionnelNombreReformes";

        /// <summary>
        /// The tag is the single word precisez and does not follow the item-then-kind pattern of
        /// the counts around it.
        /// </summary>
        public const string PrecisionMesureExceptionnelleXmlName = "precisez";

        public const string NombrePorcsAbcesBoiterieXmlName = "abcesBoiterieNombrePorcs";

        public const string NombreReformesAbcesBoiterieXmlName = "abcesBoiterieNombreReformes";

        public const string NombrePorcsHernieXmlName = "hernieNombrePorcs";

        public const string NombreReformesHernieXmlName = "hernieNombreReformes";

        public const string NombrePorcsMorsureQueueXmlName = "morsureQueueNombrePorcs";

        public const string NombreReformesMorsureQueueXmlName = "morsureQueueNombreReformes";

        public const string NombrePorcsRetournementVaginXmlName = "retournementVaginNombrePorcs";

        public const string NombreReformesRetournementVaginXmlName = "retournementVaginNombreReformes";

        /// <summary>
        /// The constant spells RetournementeRectum with an extra e that the tag does not have; only
        /// the string decides the wire name, so renaming the constant changes nothing on the wire,
        /// but editing the string does.
        /// </summary>
        public const string NombrePorcsRetournementeRectumXmlName = "retournementRectumNombrePorcs";

        public const string NombreReformesRetournementeRectumXmlName = "retournementRectumNombreReformes";

        public const string NombrePorcsLesionCutaneeXmlName = "lesionCutaneeNombrePorcs";

        public const string NombreReformesLesionCutaneeXmlName = "lesionCutaneeNombreReformes";

        /// <summary>
        /// Both totals use the plural Porcs/Reformes and lowercase Ica in the tag, unlike the ICA
        /// casing of the constant names.
        /// </summary>
        public const string TotalICAPorcXmlName = "totalIcaPorcs";

        public const string TotalICAReformeXmlName = "totalIcaReformes";

        public const string CommentaireICAXmlName = "commentairesIca";

        /// <summary>
        /// These two tags put the noun first and Date or Heure last (dernierRepasDate,
        /// miseSurQuaiHeure), the opposite of the property names.
        /// </summary>
        public const string DateHeureDernierRepasXmlName = "dernierRepasDate";

        public const string HeureMiseSurQuaiXmlName = "miseSurQuaiHeure";

        public const string QualitesXmlName = "qualites";

        public const string CommentaireGeneralXmlName = "commentairesGeneraux";

        public const string CommercialisationXmlName = "commercialisation";

        /// <summary>
        /// The tag is just delegation; the Chauffeur part exists only on the C# side.
        /// </summary>
        public const string DelegationChauffeurXmlName = "delegation";

        public const string IDTerminalXmlName = "idTerminal";

        public const string TypeTerminalXmlName = "typeTerminal";

        public const string ComplementsXmlName = "complements";

        public const string QrCodeXmlName = "qrCode";

        /// <summary>
        /// pasdepdf is entirely lowercase, the one tag here that does not use camelCase word
        /// breaks.
        /// </summary>
        public const string PasPdfXmlName = "pasdepdf";

        /// <summary>
        /// This name is the only signature tag here whose property is a byte array; the other three
        /// signatures are strings.
        /// </summary>
        public const string SignatureDestinataireXmlName = "signatureEleveurDestinataire";

        /// <summary>
        /// Return the name of the photo demarche qualite XML balise
        /// </summary>
        public static string GetBalisePhotoDemarcheQualite(string libelleDemarcheQualite)
        {
            // Supprime les caractères spéciaux et les éventuels espaces
            var libelle = Regex.Replace(libelleDemarcheQualite, "[^0-9a-zA-Z]+", string.Empty);

            // Retourne le libellé avec la mise en forme
            return new System.Text.StringBuilder("photoQualite")
                .Append(libelle.ToLower().FirstLetterToUpperCase()).ToString();
        }

        #endregion

        #region Properties

        /// <summary>
        /// TypeBonEnlevement is a non-nullable enum, so it is always written. A slip built without
        /// setting it is sent with the enum's default value.
        /// </summary>
        [DataMember(Name = TypeBonEnlevementXmlName)]
        public RemoteTypeBonEnlevement TypeBonEnlevement { get; set; }

        /// <summary>
        /// Null strings are not dropped. No DataMember in this class sets EmitDefaultValue to
        /// false, so DataContractSerializer writes a null reference-type member as an empty element
        /// marked xsi:nil, and each tag declared here appears on every send.
        /// </summary>
        [DataMember(Name = CodePaysSiteEngraisseurXmlName)]
        public string CodePaysSiteEngraisseur { get; set; }

        /// <summary>
        /// Site identifiers are strings, so no format or length is checked before sending.
        /// </summary>
        [DataMember(Name = IDMSiteEngraisseurXmlName)]
        public string IDMSiteEngraisseur { get; set; }

        /// <summary>
        /// DateCreation is non-nullable and always serialized. An unset value goes out as
        /// DateTime.MinValue rather than being omitted.
        /// </summary>
        [DataMember(Name = DateCreationXmlName)]
        public DateTime DateCreation { get; set; }

        /// <summary>
        /// The C# names here use Id while the constants use ID; only the Name argument decides the
        /// element name.
        /// </summary>
        [DataMember(Name = IDBdPorcGroupementXmlName)]
        public string IdBdPorcGroupement { get; set; }

        [DataMember(Name = GroupementXmlName)]
        public string Groupement { get; set; }

        [DataMember(Name = IDBdPorcAbattoirXmlName)]
        public string IdBdPorcAbattoir { get; set; }

        [DataMember(Name = AbattoirXmlName)]
        public string Abattoir { get; set; }

        /// <summary>
        /// The property spells Bdporc with a lowercase p, matching its constant, while the
        /// groupement and abattoir properties use BdPorc.
        /// </summary>
        [DataMember(Name = IDBdporcUsagerXmlName)]
        public string IdBdporcUsager { get; set; }

        [DataMember(Name = UsagerXmlName)]
        public string Usager { get; set; }

        [DataMember(Name = RaisonEngraisseurXmlName)]
        public string RaisonEngraisseur { get; set; }

        [DataMember(Name = NomEngraisseurXmlName)]
        public string NomEngraisseur { get; set; }

        [DataMember(Name = AdresseLigne1EngraisseurXmlName)]
        public string AdresseLigne1Engraisseur { get; set; }

        [DataMember(Name = AdresseLigne2EngraisseurXmlName)]
        public string AdresseLigne2Engraisseur { get; set; }

        [DataMember(Name = CodePostalEngraisseurXmlName)]
        public string CodePostalEngraisseur { get; set; }

        [DataMember(Name = CommuneEngraisseurXmlName)]
        public string CommuneEngraisseur { get; set; }

        [DataMember(Name = CodePaysSiteProprietaireXmlName)]
        public string CodePaysSiteProprietaire { get; set; }

        [DataMember(Name = IDMSiteProprietaireXmlName)]
        public string IDMSiteProprietaire { get; set; }

        [DataMember(Name = RaisonProprietaireXmlName)]
        public string RaisonProprietaire { get; set; }

        [DataMember(Name = NomProprietaireXmlName)]
        public string NomProprietaire { get; set; }

        /// <summary>
        /// The certificate sits between the owner's name and address in code, but that placement
        /// has no effect on the wire order.
        /// </summary>
        [DataMember(Name = CertificatTracesXmlName)]
        public string CertificatTraces { get; set; }

        [DataMember(Name = AdresseLigne1ProprietaireXmlName)]
        public string AdresseLigne1Proprietaire { get; set; }

        [DataMember(Name = AdresseLigne2ProprietaireXmlName)]
        public string AdresseLigne2Proprietaire { get; set; }

        [DataMember(Name = CodePostalProprietaireXmlName)]
        public string CodePostalProprietaire { get; set; }

        [DataMember(Name = CommuneProprietaireXmlName)]
        public string CommuneProprietaire { get; set; }

        /// <summary>
        /// The destination block repeats the fattener block's field types one for one, all as
        /// strings.
        /// </summary>
        [DataMember(Name = CodePaysSiteDestinationXmlName)]
        public string CodePaysSiteDestination { get; set; }

        [DataMember(Name = IDMSiteDestinationXmlName)]
        public string IDMSiteDestination { get; set; }

        [DataMember(Name = RaisonDestinationXmlName)]
        public string RaisonDestination { get; set; }

        [DataMember(Name = NomDestinationXmlName)]
        public string NomDestination { get; set; }

        [DataMember(Name = AdresseLigne1DestinationXmlName)]
        public string AdresseLigne1Destination { get; set; }

        [DataMember(Name = AdresseLigne2DestinationXmlName)]
        public string AdresseLigne2Destination { get; set; }

        [DataMember(Name = CodePostalDestinationXmlName)]
        public string CodePostalDestination { get; set; }

        [DataMember(Name = CommuneDestinationXmlName)]
        public string CommuneDestination { get; set; }

        [DataMember(Name = DonneurOrdreTransportXmlName)]
        public string DonneurOrdreTransport { get; set; }

        [DataMember(Name = TransporteurXmlName)]
        public string Transporteur { get; set; }

        /// <summary>
        /// Held as a string, so any leading zeros or letters in the number pass through unchanged.
        /// </summary>
        [DataMember(Name = NumeroAgrementXmlName)]
        public string NumeroAgrement { get; set; }

        [DataMember(Name = CodeChauffeurXmlName)]
        public string CodeChauffeur { get; set; }

        /// <summary>
        /// The registration is free text; nothing here normalises spacing or case before it is
        /// sent.
        /// </summary>
        [DataMember(Name = ImmatriculationXmlName)]
        public string Immatriculation { get; set; }

        /// <summary>
        /// Nullable times and booleans distinguish "not filled in" (null) from a real value. Keep
        /// them nullable so an unanswered field is not sent as false or as a default date.
        /// </summary>
        [DataMember(Name = DateHeureEnlevementXmlName)]
        public DateTime? DateHeureEnlevement { get; set; }

        /// <summary>
        /// TimeSpan is written by DataContractSerializer as an xsd:duration string, for example
        /// PT1H30M for an hour and a half.
        /// </summary>
        [DataMember(Name = DureeChargementXmlName)]
        public TimeSpan? DureeChargement { get; set; }

        [DataMember(Name = CommentairesChauffeurXmlName)]
        public string CommentaireChauffeur { get; set; }

        /// <summary>
        /// The three truck checks are tri-state: true, false, or unanswered.
        /// </summary>
        [DataMember(Name = CamionVideAvantChargementXmlName)]
        public bool? CamionVideAvantChargement { get; set; }

        [DataMember(Name = CamionVideApresChargementXmlName)]
        public bool? CamionVideApresChargement { get; set; }

        [DataMember(Name = TransfertCamionOuPassageCentreAllotementXmlName)]
        public bool? TransfertCamionOuPassageCentreAllotement { get; set; }

        /// <summary>
        /// DataContractSerializer writes a DateTime with its Kind: a Utc value ends in Z, a Local
        /// value gets the machine's offset, and an Unspecified value gets no offset, so the same
        /// wall-clock time can reach the server in different forms.
        /// </summary>
        [DataMember(Name = DateHeureDechargementXmlName)]
        public DateTime? DateHeureDechargement { get; set; }

        /// <summary>
        /// The three signatures above SignatureDestinataire are plain strings, so whatever encoding
        /// the caller uses is sent unchanged.
        /// </summary>
        [DataMember(Name = SignatureEleveurXmlName)]
        public string SignatureEleveur { get; set; }

        [DataMember(Name = SignatureChauffeurXmlName)]
        public string SignatureChauffeur { get; set; }

        [DataMember(Name = SignatureAbattoirXmlName)]
        public string SignatureAbattoir { get; set; }

        /// <summary>
        /// The setter can replace the instance created in the constructor. Assigning null makes the
        /// slip send an xsi:nil lots element instead of an empty one.
        /// </summary>
        [DataMember(Name = LotsXmlName)]
        public RemoteLots Lots { get; set; }

        /// <summary>
        /// Like Lots, this starts as an empty instance on a newly built slip.
        /// </summary>
        [DataMember(Name = NombresXmlName)]
        public RemoteNombres Nombres { get; set; }

        [DataMember(Name = IdentifiantEtapeXmlName)]
        public string IdentifiantEtape { get; set; }

        [DataMember(Name = LieuEtapeXmlName)]
        public string LieuEtape { get; set; }

        /// <summary>
        /// The step date follows the same nullable rule as the other dates: null means not
        /// recorded, not a default date.
        /// </summary>
        [DataMember(Name = DateHeureEtapeXmlName)]
        public DateTime? DateHeureEtape { get; set; }

        [DataMember(Name = IdentifiantEtapeChargementXmlName)]
        public string IdentifiantEtapeChargement { get; set; }

        [DataMember(Name = DateHeureEtapeChargementXmlName)]
        public DateTime? DateHeureEtapeChargement { get; set; }

        /// <summary>
        /// This is the third Remote* member that the constructor pre-creates.
        /// </summary>
        [DataMember(Name = NombresEtapeXmlName)]
        public RemoteNombresEtape NombresEtape { get; set; }

        /// <summary>
        /// Unlike Lots, Nombres and NombresEtape, the constructor does not create this member, so a
        /// newly built slip sends a nil geolocalisationKML element until a caller sets it.
        /// </summary>
        [DataMember(Name = GeolocalisationKmlXmlName)]
        public RemoteGeolocalisation GeolocalisationKml { get; set; }

        /// <summary>
        /// Unlike most flags here, this one is a plain bool, so it is always sent and defaults to
        /// false.
        /// </summary>
        [DataMember(Name = AInformationsATransmettreXmlName)]
        public bool AInformationsATransmettre { get; set; }

        #region ICA

        /// <summary>
        /// The residue and trichina flags are nullable, so "not declared" stays distinct from a
        /// declared "no".
        /// </summary>
        [DataMember(Name = EstIndemneTrichineXmlName)]
        public bool? EstIndemneTrichine { get; set; }

        /// <summary>
        /// PleinAir is grouped with the residue flags and is nullable like them.
        /// </summary>
        [DataMember(Name = PleinAirXmlName)]
        public bool? PleinAir { get; set; }

        [DataMember(Name = DioxineXmlName)]
        public bool? Dioxine { get; set; }

        [DataMember(Name = FuraneXmlName)]
        public bool? Furane { get; set; }

        [DataMember(Name = PcbXmlName)]
        public bool? Pcb { get; set; }

        [DataMember(Name = CadmiumXmlName)]
        public bool? Cadmium { get; set; }

        [DataMember(Name = PlombXmlName)]
        public bool? Plomb { get; set; }

        [DataMember(Name = RadionucleidesXmlName)]
        public bool? Radionucleides { get; set; }

        /// <summary>
        /// The ICA counts are plain ints and are always serialized, so 0 means both "none" and "not
        /// entered". Each item has a pig count and a cull-sow count that are kept separately.
        /// </summary>
        [DataMember(Name = NombrePorcsAiguillesCasseesXmlName)]
        public int NombrePorcsAiguillesCassees { get; set; }

        /// <summary>
        /// The cull-sow count for broken needles sits next to its pig count, and each other ICA
        /// item below is paired the same way.
        /// </summary>
        [DataMember(Name = NombreReformesAiguillesCasseesXmlName)]
        public int NombreReformesAiguillesCassees { get; set; }

        [DataMember(Name = NombrePorcsAntecedentSalmonelloseXmlName)]
        public int NombrePorcsAntecedentSalmonellose { get; set; }

        [DataMember(Name = NombreReformesAntecedentSalmonelloseXmlName)]
        public int NombreReformesAntecedentSalmonellose { get; set; }

        [DataMember(Name = NombrePorcsMesureParticuliereXmlName)]
        public int NombrePorcsMesureParticuliere { get; set; }

        [DataMember(Name = NombreReformesMesureParticuliereXmlName)]
        public int NombreReformesMesureParticuliere { get; set; }

        [DataMember(Name = NombrePorcsMesureExceptionnelleXmlName)]
        public int NombrePorcsMesureExceptionnelle { get; set; }

        /// <summary>
        /// The pair just above has a free-text companion, precisez, which no other ICA pair has.
        /// </summary>
        [DataMember(Name = NombreReformesMesureExceptionnelleXmlName)]
        public int NombreReformesMesureExceptionnelle { get; set; }

        /// <summary>
        /// Free-text detail for the exceptional-measure counts just above.
        /// </summary>
        [DataMember(Name = PrecisionMesureExceptionnelleXmlName)]
        public string PrecisionMesureExceptionnelle { get; set; }

        /// <summary>
        /// The count pairs continue here after the free-text field.
        /// </summary>
        [DataMember(Name = NombrePorcsAbcesBoiterieXmlName)]
        public int NombrePorcsAbcesBoiterie { get; set; }

        [DataMember(Name = NombreReformesAbcesBoiterieXmlName)]
        public int NombreReformesAbcesBoiterie { get; set; }

        [DataMember(Name = NombrePorcsHernieXmlName)]
        public int NombrePorcsHernie { get; set; }

        [DataMember(Name = NombreReformesHernieXmlName)]
        public int NombreReformesHernie { get; set; }

        [DataMember(Name = NombrePorcsMorsureQueueXmlName)]
        public int NombrePorcsMorsureQueue { get; set; }

        [DataMember(Name = NombreReformesMorsureQueueXmlName)]
        public int NombreReformesMorsureQueue { get; set; }

        [DataMember(Name = NombrePorcsRetournementVaginXmlName)]
        public int NombrePorcsRetournementVagin { get; set; }

        [DataMember(Name = NombreReformesRetournementVaginXmlName)]
        public int NombreReformesRetournementVagin { get; set; }

        [DataMember(Name = NombrePorcsRetournementeRectumXmlName)]
        public int NombrePorcsRetournementeRectum { get; set; }

        [DataMember(Name = NombreReformesRetournementeRectumXmlName)]
        public int NombreReformesRetournementeRectum { get; set; }

        /// <summary>
        /// This is the last per-item pair; the two totals follow.
        /// </summary>
        [DataMember(Name = NombrePorcsLesionCutaneeXmlName)]
        public int NombrePorcsLesionCutanee { get; set; }

        [DataMember(Name = NombreReformesLesionCutaneeXmlName)]
        public int NombreReformesLesionCutanee { get; set; }

        /// <summary>
        /// The two totals are stored as sent. Nothing in this class recomputes them from the
        /// per-item counts, so callers must keep them consistent.
        /// </summary>
        [DataMember(Name = TotalICAPorcXmlName)]
        public int TotalICAPorc { get; set; }

        /// <summary>
        /// The cull-sow total has the same rule as the pig total: it is sent as set, so 0 goes out
        /// if the caller never fills it.
        /// </summary>
        [DataMember(Name = TotalICAReformeXmlName)]
        public int TotalICAReforme { get; set; }

        /// <summary>
        /// A single comment field covers the whole ICA section.
        /// </summary>
        [DataMember(Name = CommentaireICAXmlName)]
        public string CommentaireICA { get; set; }

        #endregion

        /// <summary>
        /// The last-meal time is nullable like the other times, so an unknown meal time is sent as
        /// nil, not as DateTime.MinValue.
        /// </summary>
        [DataMember(Name = DateHeureDernierRepasXmlName)]
        public DateTime? DateHeureDernierRepas { get; set; }

        /// <summary>
        /// Although the tag says Heure, the type is a full DateTime?, so a date is sent with the
        /// hour.
        /// </summary>
        [DataMember(Name = HeureMiseSurQuaiXmlName)]
        public DateTime? HeureMiseSurQuai { get; set; }

        /// <summary>
        /// The fifth member the constructor pre-creates, so a new slip starts with an empty list
        /// rather than null.
        /// </summary>
        [DataMember(Name = QualitesXmlName)]
        public RemoteDemarcheList Qualites { get; set; }

        [DataMember(Name = CommentaireGeneralXmlName)]
        public string CommentaireGeneral { get; set; }

        /// <summary>
        /// Commercialisation is a free string; nothing here restricts it to a fixed set of values.
        /// </summary>
        [DataMember(Name = CommercialisationXmlName)]
        public string Commercialisation { get; set; }

        /// <summary>
        /// Delegation is tri-state like the truck checks: null means not answered, which differs
        /// from a declared false.
        /// </summary>
        [DataMember(Name = DelegationChauffeurXmlName)]
        public bool? DelegationChauffeur { get; set; }

        /// <summary>
        /// The terminal id is a string sent as set, with no format check here.
        /// </summary>
        [DataMember(Name = IDTerminalXmlName)]
        public string IdTerminal { get; set; }

        /// <summary>
        /// Typed as RemoteTypeTerminal; a caller that never sets it sends that type's default
        /// value.
        /// </summary>
        [DataMember(Name = TypeTerminalXmlName)]
        public RemoteTypeTerminal TypeTerminal { get; set; }

        /// <summary>
        /// Values are typed as object, so each value's runtime type must be one the serializer
        /// knows; otherwise serialization fails.
        /// </summary>
        [DataMember(Name = ComplementsXmlName)]
        public Dictionary<string, object> Complements { get; set; }

        /// <summary>
        /// The QR code is carried as a string.
        /// </summary>
        [DataMember(Name = QrCodeXmlName)]
        public string QrCode { get; set; }

        /// <summary>
        /// Although its tag is pasdepdf, this is a string, so whatever text the caller assigns is
        /// sent unchanged.
        /// </summary>
        [DataMember(Name = PasPdfXmlName)]
        public string PasPdf { get; set; }

        /// <summary>
        /// A byte array is serialized as base64 text inside the element.
        /// </summary>
        [DataMember(Name = SignatureDestinataireXmlName)]
        public byte[] SignatureDestinataire { get; set; }


        #endregion

        #region Constructors

        /// <summary>
        /// These collections start empty so that a new slip can be filled without null checks.
        /// DataContractSerializer does not run constructors when deserializing, so on a received
        /// slip they are null if the matching element is absent.
        /// </summary>
        public RemoteBonEnlevementBase()
        {
            // Created first so that a caller can add quality entries right after construction
            // without a null check.
            Qualites = new RemoteDemarcheList();
            // Each of these instances is new per slip, so two slips never share one collection
            // through the constructor.
            Lots = new RemoteLots();
            // A new slip built in code sends an empty nombres element unless a caller replaces or
            // fills this.
            Nombres = new RemoteNombres();
            // Like the members above, this is pre-created only on slips built in code.
            NombresEtape = new RemoteNombresEtape();
            // The dictionary starts empty. On the wire each entry is written as a key/value pair
            // inside the complements element, so an empty dictionary gives an empty element rather
            // than a nil one.
            Complements = new Dictionary<string, object>();
        }

        #endregion
    }
}
