/*
 * Builds the XML body of a save request for a removal slip (IBonEnlevement) and returns it as a
 * string. ConvertToXmlAsync first starts the lookups for the related records, then fills three
 * dictionaries. One holds the flat properties, one holds photo and certificate complements, and
 * one holds the geolocation. It awaits each lookup only where its result is needed. The results go
 * onto a TransientRemoteBonEnlevementSaveRequest, which WriteToXml walks to write the root element
 * and its sections in a fixed order. A missing user or password, an over-long comment, or an
 * unsupported profile or platform ends the call with an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Runtime.Serialization;
using Demat.Business.BusinessObject.Interface;
using Plugin.DeviceInfo;
using System.Reflection;
using Demat.Business.BusinessService;
using Demat.Business.Helpers;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService.Converter;
using Demat.Business.WebService;
using Valderel.Core.Exceptions;
using Demat.Business.Properties;

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// WriteToXml reads Name from this attribute by reflection to name the root element, so
    /// changing it renames the root of every request sent.
    /// </summary>
    [DataContract(Namespace = "", Name = "be")]
    internal class RemoteBonEnlevementSaveRequest : RemoteBonEnlevementBase
    {
        /// <summary>
        /// À utiliser en XML.
        /// </summary>
        public const string UtilisateurXmlName = "user";
        /// <summary>
        /// À utiliser en XML.
        /// </summary>
        public const string PasswordXmlName = "password";
        /// <summary>
        /// À utiliser en XML.
        /// </summary>
        public const string ProfilUtilisateurXmlName = "profil";
        /// <summary>
        /// À utiliser en XML.
        /// </summary>
        public const string ModeEnregistrementXmlName = "mode";
        /// <summary>
        /// À utiliser en XML.
        /// </summary>
        public const string DateAbattageXmlName = "abattageDate";

        /// <summary>
        /// The XmlName constants name both these contract members and the dictionary keys that
        /// ConvertToXmlAsync adds, so the XML written by hand uses the same element names as the
        /// contract.
        /// </summary>
        [DataMember(Name = UtilisateurXmlName)]
        public String Utilisateur { get; set; }
        [DataMember(Name = PasswordXmlName)]
        public String Password { get; set; }
        [DataMember(Name = ProfilUtilisateurXmlName)]
        public RemoteProfilUtilisateurBonEnlevement ProfilUtilisateur { get; set; }
        [DataMember(Name = ModeEnregistrementXmlName)]
        public RemoteModeEnregistrement ModeEnregistrement { get; set; }
        [DataMember(Name = DateAbattageXmlName)]
        public DateTime DateAbattage { get; set; }


        /// <summary>
        /// Optional credentials override the stored settings; when left null they are filled in
        /// only on the branch where a loading site is found. Returns null without querying anything
        /// when bonEnlevement is null.
        /// </summary>
        public async static Task<string> ConvertToXmlAsync(IBonEnlevement bonEnlevement, string utilisateur = null, string password = null)
        {
            if (bonEnlevement != null)
            {
                // Sites chargement / déchargement
                Task<ISiteChargement> siteChargementTask = null;
                // No task is created without an ID, so siteChargementTask stays null and the
                // loading-site data later comes from the slip's own fields.
                if (bonEnlevement.IDSiteChargement.HasValue)

                    siteChargementTask = BusinessServices.SiteChargementService.GetByIDAsync(bonEnlevement.IDSiteChargement.Value);

                // These six queries are started but not awaited here, so they run while the
                // groupement, slaughterhouse and transport operator lookups below are awaited one
                // after another. Each is awaited just before its result is used.
                var lots = BusinessServices.LotService.FindWithTypePorcByBonEnlevementAsync(bonEnlevement.ID);
                var nombresNonEtape = BusinessServices.NombreService.FindByIdBonEnlevementAsync(bonEnlevement.ID);
                var nombresEtape = BusinessServices.NombreService.FindByEtapeIdBonEnlevementAsync(bonEnlevement.ID);
                var reponsesICA = BusinessServices.ReponseQuestionICAService.FindReponseByIDBonEnlevementAsync(bonEnlevement.ID);
                var demarchesQualite = BusinessServices.BonEnlevementDemarcheQualiteService.FindByIdBonEnlevementAsync(bonEnlevement.ID);
                var contremarques = BusinessServices.ContremarqueService.FindByIDBonEnlevementAsync(bonEnlevement.ID);

                // Collects the property dictionary and the awaited lists for WriteToXml, which
                // writes them in the order they are held.
                TransientRemoteBonEnlevementSaveRequest transientRemoteBonEnlevement = new TransientRemoteBonEnlevementSaveRequest();

                // Propriétés
                var properties = new Dictionary<string, string>();

                var complementsPhotos = new Dictionary<string, string>();

                // Sent with a fixed value as the first property of every request.
                properties.Add("pasdepdf", "1");

                // Both groupement fields are sent only when the slip carries a groupement ID.
                if (bonEnlevement.IDGroupement.HasValue)
                {
                    var groupement = await BusinessServices.GroupementService.GetByIDAsync(bonEnlevement.IDGroupement.Value);
                    properties.Add("idBdporcGroupement", groupement.IDBdPorc);
                    properties.Add("groupement", groupement.Nom);
                }

                // A null SiteDechargementInconnu counts as false, so the destination is described
                // unless it is explicitly marked unknown.
                if (!bonEnlevement.SiteDechargementInconnu.GetValueOrDefault())
                {
                    // A Transfert slip takes the else branch even when it has an unloading site
                    // ID. An Abattoir slip without an ID, and any other type, add no destination
                    // fields.
                    if (bonEnlevement.IDSiteDechargement.HasValue && bonEnlevement.TypeBonEnlevement == BusinessObject.Interface.TypeBonEnlevement.Abattoir)
                    {
                        var siteDechargement = await BusinessServices.AbattoirService.GetByIDAsync(bonEnlevement.IDSiteDechargement.Value);
                        // When the slaughterhouse lookup returns null, no slaughterhouse fields
                        // are added and the build continues.
                        if (siteDechargement != null)
                        {
                            properties.Add("idBdporcAbattoir", siteDechargement.IDBdPorc);
                            properties.Add("abattoir", siteDechargement.Nom);
                        }
                    }
                    else if (bonEnlevement.TypeBonEnlevement == BusinessObject.Interface.TypeBonEnlevement.Transfert)
                    {
                        // For a transfer, the destination comes from the text fields stored on the
                        // slip rather than from a lookup.
                        properties.Add("paysSiteDestination", bonEnlevement.CodePaysSiteDechargement);
                        properties.Add("idmSiteDestination", bonEnlevement.IDBdPorcSiteDechargement);
                        properties.Add("raisonDestination", bonEnlevement.RaisonSocialeSiteDechargement);
                        properties.Add("nomDestination", bonEnlevement.NomImmatriculationSiteDechargement);

                        if (!string.IsNullOrWhiteSpace(bonEnlevement.AdresseSiteDechargement))
                        {
                            // Split breaks on each character of Environment.NewLine separately,
                            // and only the first two pieces are sent. For example, "1 rue A\nBât.
                            // B\nEtage 2" on a "\n" platform gives three pieces, so the third line
                            // is dropped.
                            var adresses = bonEnlevement.AdresseSiteDechargement.Split(Environment.NewLine.ToCharArray());
                            var adressesCount = adresses.Count();
                            if (adressesCount > 0)
                            {
                                properties.Add("adresseDestination", adresses[0]);
                                // A one-line address still sends adresse2Destination, as an empty
                                // string.
                                properties.Add("adresse2Destination", adressesCount > 1 ? adresses[1] : string.Empty);
                            }
                        }

                        properties.Add("codePostalDestination", bonEnlevement.CodePostalSiteDechargement);
                        properties.Add("communeDestination", bonEnlevement.CommuneSiteDechargement);
                    }
                }

                if (!string.IsNullOrWhiteSpace(bonEnlevement.NomUsagerAbatteur))
                {
                    properties.Add("usager", bonEnlevement.NomUsagerAbatteur);
                }

                if (bonEnlevement.SignatureDestinataire != null)
                {
                    properties.Add("signatureEleveurDestinataire", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.SignatureDestinataire));
                }

                // The transport operator is looked up through the groupement service, and only its
                // name is sent.
                if (bonEnlevement.IDOperateurTransport.HasValue)
                {
                    var operateurTransport = await BusinessServices.GroupementService.GetByIDAsync(bonEnlevement.IDOperateurTransport.Value);
                    if (operateurTransport != null)
                    {
                        properties.Add("donneurOrdreTransport", operateurTransport.Nom);
                    }
                }

                // Awaiting the task started earlier; null both when no ID was set and when the
                // lookup finds nothing.
                var siteChargement = siteChargementTask == null ? null : await siteChargementTask;

                // Engraisseur
                if (siteChargement != null)
                {
                    // Settings credentials are used only inside this branch. Without a loading
                    // site, the caller must pass both values or the check before the credentials
                    // are added throws.
                    if (utilisateur == null)
                    {
                        utilisateur = BusinessServices.SettingsService.Identifiant;
                    }

                    if (password == null)
                    {
                        // The stored password is decrypted before it is added to the request.
                        password = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);
                    }

                    properties.Add("paysSiteEngraisseur", siteChargement.CodePays);
                    properties.Add("idmSiteEngraisseur", siteChargement.IDM);
                    properties.Add("raisonEngraisseur", siteChargement.Civilite);
                    properties.Add("nomEngraisseur", siteChargement.Nom);

                    if (!string.IsNullOrWhiteSpace(siteChargement.Adresse))
                    {
                        var adresses = siteChargement.Adresse.Split(Environment.NewLine.ToCharArray());
                        var adresseLignes = adresses.Count();
                        if (adresseLignes > 0)
                        {
                            properties.Add("adresseEngraisseur", adresses[0]);
                            properties.Add("adresse2Engraisseur", adresseLignes > 1 ? adresses[1] : string.Empty);
                        }
                    }

                    properties.Add("codePostalEngraisseur", siteChargement.CodePostal);
                    properties.Add("communeEngraisseur", siteChargement.Commune);
                }
                // The fallback uses the loading-site fields stored on the slip, so the same
                // Engraisseur keys are sent whichever source is used.
                if (siteChargement == null)
                {
                    // When the loading country is empty, the owner's country code is sent in its
                    // place.
                    if (!string.IsNullOrEmpty(bonEnlevement.CodePaysSiteChargement))
                    {
                        properties.Add("paysSiteEngraisseur", bonEnlevement.CodePaysSiteChargement);
                    }
                    else
                    {
                        properties.Add("paysSiteEngraisseur", bonEnlevement.CodePaysSiteProprietaire);
                    }
                    // Unlike the address lines, these values are added even when null. A null
                    // value is written as an empty element.
                    properties.Add("idmSiteEngraisseur", bonEnlevement.IDBdPorcSiteChargement);
                    properties.Add("raisonEngraisseur", bonEnlevement.RaisonSocialeSiteChargement);
                    properties.Add("nomEngraisseur", bonEnlevement.NomImmatriculationSiteChargement);

                    if (!string.IsNullOrWhiteSpace(bonEnlevement.AdresseSiteChargement))
                    {
                        var adresses = bonEnlevement.AdresseSiteChargement.Split(Environment.NewLine.ToCharArray());
                        var adresseLignes = adresses.Count();
                        if (adresseLignes > 0)
                        {
                            properties.Add("adresseEngraisseur", adresses[0]);
                            properties.Add("adresse2Engraisseur", adresseLignes > 1 ? adresses[1] : string.Empty);
                        }
                    }

                    properties.Add("codePostalEngraisseur", bonEnlevement.CodePostalSiteChargement);
                    properties.Add("communeEngraisseur", bonEnlevement.CommuneSiteChargement);
                }

                // Proprietaire
                properties.Add("paysSiteProprietaire", bonEnlevement.CodePaysSiteProprietaire);
                // Owner fields are always sent and use the same two-line address split as the
                // other sites.
                properties.Add("idmSiteProprietaire", bonEnlevement.IDMSiteProprietaire);
                properties.Add("raisonProprietaire", bonEnlevement.RaisonSocialeSiteProprietaire);
                properties.Add("nomProprietaire", bonEnlevement.NomSiteProprietaire);

                if (!string.IsNullOrWhiteSpace(bonEnlevement.AdresseSiteProprietaire))
                {
                    var adresses = bonEnlevement.AdresseSiteProprietaire.Split(Environment.NewLine.ToCharArray());
                    var adresseLignes = adresses.Count();
                    if (adresseLignes > 0)
                    {
                        properties.Add("adresseProprietaire", adresses[0]);
                        properties.Add("adresse2Proprietaire", adresseLignes > 1 ? adresses[1] : string.Empty);
                    }
                }

                properties.Add("codePostalProprietaire", bonEnlevement.CodePostalSiteProprietaire);
                properties.Add("communeProprietaire", bonEnlevement.CommuneSiteProprietaire);

                // The commercialisation element is left out entirely when the type is NonSpecifie.
                if (bonEnlevement.TypeCommercialisation != TypeCommercialisation.NonSpecifie)
                {
                    var converter = new RemoteTypeCommercialisationConverter();
                    properties.Add("commercialisation", converter.ConvertToRemoteTypeCommercialisation(bonEnlevement.TypeCommercialisation));
                }

                // Lots
                var resultLots = await lots;
                // The first of the queries started earlier is awaited here, just before its result
                // is stored.
                transientRemoteBonEnlevement.Lots = resultLots;

                // Nombres
                var resultNombres = await nombresNonEtape;
                transientRemoteBonEnlevement.Nombres = resultNombres;

                var resultNombresEtape = await nombresEtape;
                transientRemoteBonEnlevement.NombresEtape = resultNombresEtape;

                // EleveurTransport
                if (bonEnlevement.EleveurTransportLuiMeme.GetValueOrDefault(false))
                {
                    // En cas d'abattoir
                    if (bonEnlevement.Transporteur != BusinessResources.EleveurTransportDestinatino_Valeur)
                    {
                        // Here the stored transporter is the destination resource value. Both
                        // fields are then replaced by the EleveurTransportLuiMeme resource text.
                        properties.Add("transporteur", BusinessResources.EleveurTransportLuiMeme_Valeur);
                        properties.Add("chauffeur", BusinessResources.EleveurTransportLuiMeme_Valeur);
                    }
                    // En cas de transfert
                    else
                    {
                        // Here the stored transporter is the destination resource value, which is
                        // kept as the transporter while the driver is the EleveurTransportLuiMeme
                        // text.
                        properties.Add("transporteur", bonEnlevement.Transporteur);
                        properties.Add("chauffeur", BusinessResources.EleveurTransportLuiMeme_Valeur);
                    }
                }
                else
                {
                    // When the breeder does not transport, the stored transporter and driver code
                    // are sent as they are, possibly null.
                    properties.Add("transporteur", bonEnlevement.Transporteur);
                    properties.Add("chauffeur", bonEnlevement.CodeChauffeur);
                }

                // Enlevement
                if (bonEnlevement.DateHeureEnlevement.HasValue)
                {
                    // Each optional date or duration is added only when it has a value; the absent
                    // ones produce no element at all.
                    properties.Add("enlevement", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.DateHeureEnlevement));
                }

                if (bonEnlevement.DureeChargement.HasValue)
                {
                    properties.Add("dureeChargement", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.DureeChargement));
                }

                properties.Add("numeroAgrement", bonEnlevement.NumeroAgrement);
                properties.Add("immatriculation", bonEnlevement.Immatriculation);

                if (bonEnlevement.DateHeureDechargement.HasValue)
                {
                    properties.Add("dechargement", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.DateHeureDechargement));
                }

                // Both truck-empty flags are always sent, converted by XmlSerializerUtils.
                properties.Add("camionVideAvantChargement", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.CamionVideAvant));
                properties.Add("camionVideApresChargement", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.CamionVideApres));

                // Etape
                if (!string.IsNullOrEmpty(bonEnlevement.IdentifiantEtape))
                {
                    // The stage flag is always true when sent. It is tied to a non-empty
                    // IdentifiantEtape, and the stage place type and time are added only if they
                    // are also set.
                    properties.Add("transfertCamionOuPassageCentreAllotement", XmlSerializerUtils.ConvertToXmlType(true));
                    properties.Add("etapeIdentifiant", bonEnlevement.IdentifiantEtape);

                    if (bonEnlevement.TypeLieuEtape.HasValue)
                    {
                        var converter = new RemoteTypeLieuEtapeConverter();
                        properties.Add("etapeTypeLieu", converter.ConvertToRemoteTypeLieuEtape(bonEnlevement.TypeLieuEtape));
                    }
                    if (bonEnlevement.DateHeureEtape.HasValue)
                    {
                        properties.Add("etapeDateHeure", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.DateHeureEtape));
                    }
                }

                // Sent even when null, outside the stage block, so the loading-stage element is
                // always present.
                properties.Add("etapeIdentifiantChargement", bonEnlevement.IdentifiantEtapeChargement);

                if (bonEnlevement.DateHeureEtapeChargement.HasValue)
                {
                    properties.Add("etapeDateHeureChargement", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.DateHeureEtapeChargement));
                }

                // CommentairesChauffeur limit to 200 characters
                var commentaireChauffeur = bonEnlevement.CommentaireChauffeur;
                // The driver's comment is never truncated: one longer than CommentaireMaxLength
                // aborts the whole build with a ContenuInvalide WebServiceException.
                if (commentaireChauffeur != null && commentaireChauffeur.Length > WebServiceBonEnlevementResource.CommentaireMaxLength)
                {
                    throw new WebServiceException(TypeErreurWebService.ContenuInvalide, string.Format(BusinessResources.ErreurMaxLengthCommentaire, WebServiceBonEnlevementResource.CommentaireMaxLength), null, true);
                }
                properties.Add("commentairesChauffeur", commentaireChauffeur);

                //ICA

                properties.Add("aDesInformationsATransmettre", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.ICAATransmettre));
                properties.Add("indemneTrichine", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.EstIndemneTrichine));
                properties.Add("totalIcaPorcs", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.TotalPorcsICA));
                properties.Add("totalIcaReformes", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.TotalReformesICA));

                var reponsesICAs = await reponsesICA;

                // Answers are keyed by question name. The "photoIca" answer goes to the
                // complements section, and every other answer becomes a property.
                foreach (var reponse in reponsesICAs)
                {
                    if (reponse.NomQuestion == "photoIca")
                    {
                        complementsPhotos.Add(reponse.NomQuestion, XmlSerializerUtils.ConvertToXmlType(reponse.ValeurReponse));
                    }
                    else
                    {
                        // Dictionary.Add throws ArgumentException on a key already present. An
                        // answer whose question name matches an existing property, such as
                        // "transporteur", is skipped, and the earlier value is kept.
                        try
                        {
                            properties.Add(reponse.NomQuestion, XmlSerializerUtils.ConvertToXmlType(reponse.ValeurReponse));
                        }
                        catch (ArgumentException) { }
                    }
                }

                // Holds one label per quality scheme; WriteToXml writes them as the items of the
                // quality section.
                var tatouages = new List<string>();

                // Demarche Qualite
                var demarchesQualiteResult = await demarchesQualite;
                string libelleDemarcheQualite;
                foreach (var demarcheQualite in demarchesQualiteResult)
                {
                    // A scheme linked to a site uses that site's label; otherwise the free-text
                    // "other" label is used.
                    if (demarcheQualite.SiteDemarcheQualite != null)
                    {
                        libelleDemarcheQualite = demarcheQualite.SiteDemarcheQualite.Libelle;
                    }
                    else
                    {
                        libelleDemarcheQualite = demarcheQualite.LibelleDemarcheQualiteAutre;
                    }

                    if (libelleDemarcheQualite.Length > WebServiceBonEnlevementResource.LibelleDemarcheQualiteMaxLength)// 95=6 char "autre_" + 89 car libellé = 95 => tag49
                    {
                        libelleDemarcheQualite = libelleDemarcheQualite.Substring(0, WebServiceBonEnlevementResource.LibelleDemarcheQualiteMaxLength);
                    }

                    // The label is stored after truncation.
                    tatouages.Add(libelleDemarcheQualite);

                    if (demarcheQualite.Photo != null)
                    {
                        // The photo key is built from the same truncated label, so each photo can
                        // be matched to the label sent for its scheme.
                        complementsPhotos.Add(GetBalisePhotoDemarcheQualite(libelleDemarcheQualite), XmlSerializerUtils.ConvertToXmlType(demarcheQualite.Photo));
                    }
                }

                transientRemoteBonEnlevement.DemarchesQualite = tatouages;

                // Dernier Repas
                if (bonEnlevement.DateHeureDernierRepas.HasValue)
                {
                    properties.Add("dernierRepasDate", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.DateHeureDernierRepas));
                }
                // The dock time is sent under its own key, independently of the last-meal date.
                if (bonEnlevement.HeureMiseQuai.HasValue)
                {
                    properties.Add("miseSurQuaiHeure", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.HeureMiseQuai));
                }

                // Starts from the lot comment, and a null comment gives an empty builder; the
                // contremarque lines are appended to it.
                var commentairesGeneraux = new StringBuilder(bonEnlevement.CommentaireLot);

                // Contremarques
                var resultContremarque = await contremarques;
                string contremarqueLabel = "Contremarques :";
                // Example: lot comment "Lot A" with contremarques (3, "T1") and (5, "T2") gives
                // "Lot A", "Contremarques :", "3 T1" and "5 T2" on four lines. If the comment
                // already contains the label, the label is not repeated and only the lines are
                // appended.
                if (resultContremarque.Count > 0)
                {
                    if (string.IsNullOrEmpty(bonEnlevement.CommentaireLot) || !bonEnlevement.CommentaireLot.Contains(contremarqueLabel))
                    {
                        if (commentairesGeneraux.Length > 0)
                        {
                            commentairesGeneraux.Append(Environment.NewLine);
                        }
                        commentairesGeneraux.Append(contremarqueLabel);
                    }

                    foreach (var contremarque in resultContremarque)
                    {
                        commentairesGeneraux.Append(Environment.NewLine).Append(contremarque.Nombre.ToString()).Append(" ").Append(contremarque.Tatouage);
                    }
                }

                // The limit is checked after the contremarque lines are added, so many
                // contremarques can push an otherwise short comment over it and abort the build.
                var commentairesGenerauxValue = commentairesGeneraux.ToString();
                //tag59 en 200 chars
                if (commentairesGenerauxValue.Length > WebServiceBonEnlevementResource.CommentaireMaxLength)
                {
                    throw new WebServiceException(TypeErreurWebService.ContenuInvalide, string.Format(BusinessResources.ErreurMaxLengthCommentaire, WebServiceBonEnlevementResource.CommentaireMaxLength), null, true);
                }
                properties.Add("commentairesGeneraux", commentairesGenerauxValue);

                // Complements
                complementsPhotos.Add("photoCommentaire", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.PhotoLot));
                complementsPhotos.Add("photoChauffeur", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.PhotoChauffeur));

                // The certificate number is carried in the complements section, not with the other
                // properties, and only when it is non-empty.
                if (!string.IsNullOrEmpty(bonEnlevement.NumeroCertificat) )
                {
                    complementsPhotos.Add("numeroCertificatTraces", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.NumeroCertificat));
                }

                // Stays empty unless both coordinates exist. For example, Latitude 48.1 and
                // Longitude -1.68 give "48.1;-1.68".
                var geolocalisationKml = new Dictionary<string, string>();
                // Coordinates are sent only when both latitude and longitude are present, with a
                // dot as the decimal separator whatever the device locale.
                if (bonEnlevement.Latitude.HasValue && bonEnlevement.Longitude.HasValue)
                {
                    geolocalisationKml.Add("coord", string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0};{1}", bonEnlevement.Latitude, bonEnlevement.Longitude));
                }

                // The delegation flag is always sent.
                properties.Add("delegation", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.NotificationEstDeleguee));

                // This check comes after every query and every other property, so missing
                // credentials are detected only at the end of the build.
                if (string.IsNullOrEmpty(utilisateur) || string.IsNullOrEmpty(password))
                    throw new Valderel.Core.Exceptions.BusinessException(Demat.Business.Properties.BusinessResources.UtilisateurOuMotPasseAbsent, null, true);

                // Utilisateur, Password
                properties.Add(UtilisateurXmlName, utilisateur);
                properties.Add(PasswordXmlName, password);

                // Mode
                var converterMode = new RemoteModeEnregistrementConverter();
                // The save mode is derived from the slip's Etat through the converter.
                var mode = converterMode.ConvertToRemoteModeEnregistrement(bonEnlevement.Etat);
                properties.Add(ModeEnregistrementXmlName, XmlSerializerUtils.ConvertToXmlType(mode));
                // Profil utilisateur
                properties.Add(ProfilUtilisateurXmlName, XmlSerializerUtils.ConvertToXmlType(GetProfilUtilisateur(bonEnlevement.ProfilUtilisateur)));

                // Type Bon Enlevement
                var converterTypeBonEnlevement = new RemoteTypeBonEnlevementConverter();
                var remoteTypeBonEnlevement = converterTypeBonEnlevement.ConvertToRemoteTypeBonEnlevement(bonEnlevement.TypeBonEnlevement);

                //  Propriétés d'enregistrement
                properties.Add("typeBon", XmlSerializerUtils.ConvertToXmlType(remoteTypeBonEnlevement));
                properties.Add("quand", XmlSerializerUtils.ConvertToXmlType(bonEnlevement.DateCreation));
                // The device ID is sent as given by the DeviceInfo plugin, with no conversion.
                properties.Add("idTerminal", CrossDeviceInfo.Current.Id);
                properties.Add("typeTerminal", XmlSerializerUtils.ConvertToXmlType(GetRemoteTypeTerminal()));

                // All three dictionaries are attached only once they are complete, just before
                // serialisation.
                transientRemoteBonEnlevement.Proprietes = properties;
                transientRemoteBonEnlevement.Complements = complementsPhotos;
                transientRemoteBonEnlevement.GeolocalisationKml = geolocalisationKml;

                WriteToXml(transientRemoteBonEnlevement);

                return WriteToXml(transientRemoteBonEnlevement);
            }
            return null;
        }

        /// <summary>
        /// Maps only the two profiles a slip can be saved under. Any other value throws
        /// NotSupportedException, which ends ConvertToXmlAsync with no XML.
        /// </summary>
        private static RemoteProfilUtilisateurBonEnlevement GetProfilUtilisateur(ProfilUtilisateur profilUtilisateur)
        {
            switch (profilUtilisateur)
            {
                case BusinessService.Interface.ProfilUtilisateur.Eleveur:
                    return RemoteProfilUtilisateurBonEnlevement.Eleveur;
                case BusinessService.Interface.ProfilUtilisateur.Chauffeur:
                    return RemoteProfilUtilisateurBonEnlevement.Chauffeur;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Writes the sections in a fixed order: properties, lots, non-stage counts, stage counts,
        /// quality labels, complements and geolocation. Properties and complements are written as
        /// &lt;key&gt;value&lt;/key&gt; in the dictionary's enumeration order.
        /// </summary>
        private static string WriteToXml(TransientRemoteBonEnlevementSaveRequest transientRemoteBonEnlevement)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // With OmitXmlDeclaration set, WriteStartDocument emits no <?xml ... ?> line, so the
            // string starts at the root element.
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                Encoding = Encoding.UTF8,
                OmitXmlDeclaration = true
            };

            using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, settings))
            {
                xmlWriter.WriteStartDocument();
                //write tags
                xmlWriter.WriteStartElement(typeof(RemoteBonEnlevementSaveRequest).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name);

                //<be>

                // Propriétés
                foreach (var item in transientRemoteBonEnlevement.Proprietes)
                {
                    // <key>value</key>
                    xmlWriter.WriteElementString(item.Key, item.Value);
                }

                // Lots
                xmlWriter.WriteStartElement(LotsXmlName);

                var remoteConverter = new RemoteTypePorcConverter();
                // Each lot's element name is read from RemoteLot's DataContract, so the contract
                // and this writer stay in step.
                string lotXmlName = typeof(RemoteLot).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name;

                // The lots section is written even when there are no lots, as an empty element.
                foreach (var lot in transientRemoteBonEnlevement.Lots)
                {
                    //write element <lot>
                    xmlWriter.WriteStartElement(lotXmlName);

                    //write subelements
                    RemoteTypePorcs remoteTypePorc = remoteConverter.ConvertToRemoteTypePorc(lot.TypePorc);
                    // Each lot's type is converted to its remote code before it is written.
                    xmlWriter.WriteElementString("lotType", XmlSerializerUtils.ConvertToXmlType(remoteTypePorc));//<lotType>Mg</lotType>
                    xmlWriter.WriteElementString("lotNombre", XmlSerializerUtils.ConvertToXmlType(lot.NombreEleveur));//<lotNombre>15</lotNombre>
                    xmlWriter.WriteElementString("lotTatouage", lot.Tatouage);//<lotTatouage />
                    xmlWriter.WriteElementString("poids", XmlSerializerUtils.ConvertToXmlType(lot.Poids));//<poids>45.8</poids>

                    //write close tag </lotevirgin>
                    xmlWriter.WriteEndElement();
                }

                //write close tag </lotsvirgins>
                xmlWriter.WriteEndElement();

                // Nombres

                // Si aucun nombre on ne poste pas le noeud entier <nombresnonetape>
                if (transientRemoteBonEnlevement.Nombres.Count > 0)
                {
                    // The non-stage counts section is the only one left out when empty. An empty
                    // list writes no element at all, not an empty element.
                    xmlWriter.WriteStartElement(NombresXmlName);

                    string nombreNombreXmlName = typeof(RemoteNombre).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name;
                    foreach (var nombre in transientRemoteBonEnlevement.Nombres)
                    {
                        //write element <nombrenonetape>
                        xmlWriter.WriteStartElement(nombreNombreXmlName);

                        RemoteTypePorcs remoteNombreTypePorc = remoteConverter.ConvertToRemoteTypePorc(nombre.TypePorc);
                        xmlWriter.WriteElementString("typeAnimaux", XmlSerializerUtils.ConvertToXmlType(remoteNombreTypePorc));
                        xmlWriter.WriteElementString("chauffeurNombre", XmlSerializerUtils.ConvertToXmlType(nombre.NombreAnimaux));
                        // Null counts are sent as 0 through GetValueOrDefault, so each of these
                        // child elements is always present.
                        xmlWriter.WriteElementString("chauffeurMort", XmlSerializerUtils.ConvertToXmlType(nombre.NombreMorts.GetValueOrDefault()));
                        xmlWriter.WriteElementString("annonceNombre", XmlSerializerUtils.ConvertToXmlType(nombre.NombreAnnonces.GetValueOrDefault()));
                        xmlWriter.WriteElementString("poidsTotalPorcelet", XmlSerializerUtils.ConvertToXmlType(nombre.PoidsTotalPorcelet.GetValueOrDefault()));
                        xmlWriter.WriteElementString("chauffeurSupplementaire", XmlSerializerUtils.ConvertToXmlType(nombre.NombreSupplementaires.GetValueOrDefault()));
                        xmlWriter.WriteElementString("chauffeurMortAccident", XmlSerializerUtils.ConvertToXmlType(nombre.NombreMortsAccident.GetValueOrDefault()));
                        xmlWriter.WriteElementString("chauffeurMortChetifs", XmlSerializerUtils.ConvertToXmlType(nombre.NombreMortsChetifs.GetValueOrDefault()));
                        xmlWriter.WriteElementString("chauffeurMortEuthanasie", XmlSerializerUtils.ConvertToXmlType(nombre.NombreMortsEuthanasie.GetValueOrDefault()));
                        xmlWriter.WriteElementString("chauffeurMortTransport", XmlSerializerUtils.ConvertToXmlType(nombre.NombreMortsTransport.GetValueOrDefault()));
                        xmlWriter.WriteElementString("erreurComptage", XmlSerializerUtils.ConvertToXmlType(nombre.ErreurComptage.GetValueOrDefault()));

                        //write close tag </nombrenonetape>
                        xmlWriter.WriteEndElement();
                    }

                    //write close tag </nombresnonetape>
                    xmlWriter.WriteEndElement();
                }

                // Nombres étape
                xmlWriter.WriteStartElement(NombresEtapeXmlName);
                // Stage counts carry only the animal type and number, and the section is written
                // even when the list is empty.
                string nombreEtapeNombreXmlName = typeof(RemoteNombreEtape).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name;
                foreach (var nombre in transientRemoteBonEnlevement.NombresEtape)
                {
                    //write element <nombreetape>
                    xmlWriter.WriteStartElement(nombreEtapeNombreXmlName);

                    RemoteTypePorcs remoteNombreTypePorc = remoteConverter.ConvertToRemoteTypePorc(nombre.TypePorc);
                    xmlWriter.WriteElementString("typeAnimaux", XmlSerializerUtils.ConvertToXmlType(remoteNombreTypePorc));
                    xmlWriter.WriteElementString("nombreAnimaux", XmlSerializerUtils.ConvertToXmlType(nombre.NombreAnimaux));

                    //write close tag </nombreetape>
                    xmlWriter.WriteEndElement();
                }
                //write close tag </nombresetape>
                xmlWriter.WriteEndElement();

                // TatouagesQualite
                xmlWriter.WriteStartElement(QualitesXmlName);
                // The quality item name comes from the ItemName of the CollectionDataContract on
                // RemoteDemarcheList.
                string tatouagesItemName = typeof(RemoteDemarcheList).GetTypeInfo().GetCustomAttribute<CollectionDataContractAttribute>().ItemName;
                foreach (var tatouage in transientRemoteBonEnlevement.DemarchesQualite)
                {
                    //write element <tatouagequaliteNombreXmlName>
                    xmlWriter.WriteElementString(tatouagesItemName, tatouage);
                }
                //write close tag </tatouageQualiteNombreXmlName>
                xmlWriter.WriteEndElement();

                // Complements
                xmlWriter.WriteStartElement(ComplementsXmlName);
                // Writes the photo, ICA photo and certificate entries collected in
                // ConvertToXmlAsync, one element per key.
                foreach (var complement in transientRemoteBonEnlevement.Complements)
                {
                    // <key>value</key>
                    xmlWriter.WriteElementString(complement.Key, complement.Value);
                }
                //write close tag </complementsNombreXmlName>
                xmlWriter.WriteEndElement();

                // Geolocalisation kml
                xmlWriter.WriteStartElement(GeolocalisationKmlXmlName);
                // Writes an empty geolocation element when no coordinates were set.
                foreach (var geolocalisation in transientRemoteBonEnlevement.GeolocalisationKml)
                {
                    // <key>value</key>
                    xmlWriter.WriteElementString(geolocalisation.Key, geolocalisation.Value);
                }
                //write close tag </geolocalisationkml>
                xmlWriter.WriteEndElement();


                //</be>
                xmlWriter.WriteEndDocument();
            }

            // WriteEndDocument closes the root element and any others still open, and disposing
            // the writer flushes everything into the builder before it is read.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Maps the platform reported by DeviceInfo to the terminal type sent as typeTerminal.
        /// </summary>
        private static RemoteTypeTerminal GetRemoteTypeTerminal()
        {
            var platform = CrossDeviceInfo.Current.Platform;
            switch(platform)
            {
                case Plugin.DeviceInfo.Abstractions.Platform.Android:
                    return RemoteTypeTerminal.Android;
                case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                    return RemoteTypeTerminal.iOS;
                // Windows Phone, Windows and Unknown are all reported as Windows. Any other
                // platform value throws NotSupportedException, so the request is not built.
                case Plugin.DeviceInfo.Abstractions.Platform.WindowsPhone:
                case Plugin.DeviceInfo.Abstractions.Platform.Windows:
                case Plugin.DeviceInfo.Abstractions.Platform.Unknown:
                    return RemoteTypeTerminal.Windows;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
