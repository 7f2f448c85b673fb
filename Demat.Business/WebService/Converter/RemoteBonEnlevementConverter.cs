/*
 * Copies data from RemoteBonEnlevement objects onto local IBonEnlevement objects, pairing the two
 * lists by position. For each pair it maps scalar fields, using small converter objects and
 * awaited BusinessServices lookups (grouping, slaughterhouse, loading site, transport operator).
 * It then rebuilds each child collection (lots, counts, step counts, quality approaches, ICA
 * answers) by reusing existing children that match on a key and creating the rest. Existing
 * children left unmatched are appended to the optional childData holder so the caller can delete
 * them. AjouterICA is the shared helper that moves a matched ICA answer from the to-delete list to
 * the to-update list.
 */
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Properties;
using Demat.Business.WebService.Object;
using Valderel.Core.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Holds no fields; all working state lives in locals of UpdateLocalObjectsAsync, so an
    /// instance can be reused across calls.
    /// </summary>
    internal class RemoteBonEnlevementConverter
    {
        #region Public methods

        /// <summary>
        /// Local and remote entries are paired by index, and the loop bound is remoteObjects.Count,
        /// so localObjects needs at least that many entries. A null local entry is skipped and its
        /// remote entry ignored. When childData is null, the child lists are still replaced, but
        /// unmatched old children are not reported anywhere. Service lookups are awaited one after
        /// another, object by object.
        /// </summary>
        public async Task UpdateLocalObjectsAsync(IList<IBonEnlevement> localObjects, IList<RemoteBonEnlevement> remoteObjects, BonsEnlevementDonneesEnfantsToDelete? childData = null)
        {
            // Each converter is created once per call and shared by every pair in the loop.
            var remoteTypeBonEnlevementConverter = new RemoteTypeBonEnlevementConverter();
            var remoteTypeCommercialisationConverter = new RemoteTypeCommercialisationConverter();
            var remoteTypeLieuEtapeConverter = new RemoteTypeLieuEtapeConverter();
            var remoteLotConverter = new RemoteLotConverter();
            var remoteNombreConverter = new RemoteNombreConverter();
            var remoteNombreEtapeConverter = new RemoteNombreEtapeConverter();
            var remoteDemarcheQualiteConverter = new RemoteDemarcheQualiteConverter();
            var remoteTypePorcConverter = new RemoteTypePorcConverter();
            var remoteEtatEnlevement = new RemoteEtatBonEnlevementConverter();

            for (int i = 0; i < remoteObjects.Count; i++)
            {
                var localObject = localObjects[i]; if (localObject == null) continue;
                var remoteObject = remoteObjects[i];

                localObject.TypeBonEnlevement = remoteTypeBonEnlevementConverter.ConvertToTypeBonEnlevement(remoteObject.TypeBonEnlevement);
                localObject.DateCreation = remoteObject.DateCreation;
                // The state converter receives the whole remote object rather than a single field.
                localObject.Etat = remoteEtatEnlevement.ConvertToEtatBonEnlevement(remoteObject);
                if (remoteObject != null)
                {
                    localObject.Lien = remoteObject.Lien;
                }

                // Enlèvements

                if (localObject.IDSiteChargement == null)
                {
                    // Loading-site details are copied from the remote fattener fields only when
                    // the local object has no IDSiteChargement. Otherwise these fields keep their
                    // previous values.
                    localObject.IDBdPorcSiteChargement = remoteObject.IDMSiteEngraisseur;
                    localObject.NomImmatriculationSiteChargement = remoteObject.NomEngraisseur;
                    localObject.CodePaysSiteChargement = remoteObject.CodePaysSiteEngraisseur;
                    localObject.RaisonSocialeSiteChargement = remoteObject.RaisonEngraisseur;
                    var addressBuilder = new StringBuilder();
                    if (!string.IsNullOrWhiteSpace(remoteObject.AdresseLigne1Engraisseur))
                    {
                        addressBuilder.Append(remoteObject.AdresseLigne1Engraisseur);

                        if (!string.IsNullOrWhiteSpace(remoteObject.AdresseLigne2Engraisseur))
                        {
                            addressBuilder.Append(Environment.NewLine).Append(remoteObject.AdresseLigne2Engraisseur);
                        }
                    }
                    localObject.AdresseSiteChargement = addressBuilder.ToString();
                    localObject.CodePostalSiteChargement = remoteObject.CodePostalEngraisseur;
                    localObject.CommuneSiteChargement = remoteObject.CommuneEngraisseur;
                }

                // A blank remote grouping id and an id with no local match lead to the same
                // result: IDGroupement null and ElevageIndependant true.
                if (!string.IsNullOrWhiteSpace(remoteObject.IdBdPorcGroupement))
                {
                    var group = await BusinessServices.GroupementService.GetByIDBdPorcAsync(remoteObject.IdBdPorcGroupement);
                    if (group != null)
                    {
                        localObject.IDGroupement = group.ID;
                        localObject.ElevageIndependant = false;
                    }
                    else
                    {
                        localObject.IDGroupement = null;
                        localObject.ElevageIndependant = true;
                    }
                }
                else
                {
                    localObject.IDGroupement = null;
                    localObject.ElevageIndependant = true;
                }

                // How the unloading site is set depends on the converted type. Abattoir resolves a
                // local slaughterhouse by id. Transfert copies the destination fields inline. Any
                // other type marks the site as unknown.
                if (localObject.TypeBonEnlevement == TypeBonEnlevement.Abattoir)
                {
                    IAbattoir abattoir = null;
                    if (!string.IsNullOrWhiteSpace(remoteObject.IdBdPorcAbattoir))
                    {
                        abattoir = await BusinessServices.AbattoirService.FindByIDBdPorcAsync(remoteObject.IdBdPorcAbattoir);
                        if (abattoir != null)
                        {
                            localObject.IDSiteDechargement = abattoir.ID;
                            localObject.SiteDechargementInconnu = false;
                        }
                    }
                    // This branch covers both a blank remote id and a lookup that found nothing.
                    if (abattoir == null)
                    {
                        localObject.IDSiteDechargement = null;
                        localObject.SiteDechargementInconnu = true;
                    }
                }
                else if (localObject.TypeBonEnlevement == TypeBonEnlevement.Transfert)
                {
                    // IsNullOrEmpty is used here, so a whitespace-only destination id still counts
                    // as present and its fields are copied.
                    if (!string.IsNullOrEmpty(remoteObject.IDMSiteDestination))
                    {
                        localObject.IDBdPorcSiteDechargement = remoteObject.IDMSiteDestination;
                        localObject.NomImmatriculationSiteDechargement = remoteObject.NomDestination;
                        localObject.CodePaysSiteDechargement = remoteObject.CodePaysSiteDestination;
                        localObject.RaisonSocialeSiteDechargement = remoteObject.RaisonDestination;
                        var addressBuilder = new StringBuilder();
                        if (!string.IsNullOrWhiteSpace(remoteObject.AdresseLigne1Destination))
                        {
                            addressBuilder.Append(remoteObject.AdresseLigne1Destination);
                            if (!string.IsNullOrWhiteSpace(remoteObject.AdresseLigne2Destination))
                            {
                                addressBuilder.Append(Environment.NewLine).Append(remoteObject.AdresseLigne2Destination);
                            }
                        }
                        localObject.AdresseSiteDechargement = addressBuilder.ToString();
                        localObject.CodePostalSiteDechargement = remoteObject.CodePostalDestination;
                        localObject.CommuneSiteDechargement = remoteObject.CommuneDestination;
                        // The destination is described only by the copied fields, so no local site
                        // id is kept, and the site counts as known.
                        localObject.IDSiteDechargement = null;
                        localObject.SiteDechargementInconnu = false;
                    }
                    else
                    {
                        localObject.IDSiteDechargement = null;
                        localObject.SiteDechargementInconnu = true;
                    }
                }
                else
                {
                    localObject.IDSiteDechargement = null;
                    localObject.SiteDechargementInconnu = true;
                }

                localObject.UsagerAbatteurRenseigne = !string.IsNullOrWhiteSpace(remoteObject.Usager);
                // The flag is set on the line above and read back here, so the user name is stored
                // only when it is non-blank and is otherwise null.
                localObject.NomUsagerAbatteur = (bool)localObject.UsagerAbatteurRenseigne ? remoteObject.Usager : null;

                // Propriété enlèvement
                if (!string.IsNullOrWhiteSpace(remoteObject.NomProprietaire))
                {
                    // Owner data comes from the remote owner fields when NomProprietaire is
                    // non-blank, and otherwise from the stored loading site. If there is neither a
                    // name nor a loading site, the owner fields keep their previous values. The
                    // address is built with the same two-line rule as the loading site.
                    localObject.IDMSiteProprietaire = remoteObject.IDMSiteProprietaire;
                    localObject.NomSiteProprietaire = remoteObject.NomProprietaire;
                    localObject.CodePaysSiteProprietaire = remoteObject.CodePaysSiteProprietaire;
                    localObject.RaisonSocialeSiteProprietaire = remoteObject.RaisonProprietaire;
                    var addressBuilder = new StringBuilder();
                    if (!string.IsNullOrWhiteSpace(remoteObject.AdresseLigne1Proprietaire))
                    {
                        addressBuilder.Append(remoteObject.AdresseLigne1Proprietaire);
                        if (!string.IsNullOrWhiteSpace(remoteObject.AdresseLigne2Proprietaire))
                        {
                            addressBuilder.Append(Environment.NewLine).Append(remoteObject.AdresseLigne2Proprietaire);
                        }
                    }
                    localObject.AdresseSiteProprietaire = addressBuilder.ToString();
                    localObject.CodePostalSiteProprietaire = remoteObject.CodePostalProprietaire;
                    localObject.CommuneSiteProprietaire = remoteObject.CommuneProprietaire;
                }
                else if (localObject.IDSiteChargement != null)
                {
                    // The owner's RaisonSociale is filled from the loading site's Civilite, and
                    // its address is copied as stored rather than rebuilt from two lines.
                    var siteChargement = await BusinessServices.SiteChargementService.GetByIDAsync((int)localObject.IDSiteChargement);
                    localObject.IDMSiteProprietaire = siteChargement.IDM;
                    localObject.NomSiteProprietaire = siteChargement.Nom;
                    localObject.CodePaysSiteProprietaire = siteChargement.CodePays;
                    localObject.RaisonSocialeSiteProprietaire = siteChargement.Civilite;
                    localObject.AdresseSiteProprietaire = siteChargement.Adresse;
                    localObject.CodePostalSiteProprietaire = siteChargement.CodePostal;
                    localObject.CommuneSiteProprietaire = siteChargement.Commune;
                }

                // The following fields are copied as received, so null remote values overwrite
                // local ones.
                localObject.TypeCommercialisation = remoteTypeCommercialisationConverter.ConvertToTypeCommercialisation(remoteObject.Commercialisation);
                localObject.DateHeureEnlevement = remoteObject.DateHeureEnlevement;
                localObject.DureeChargement = remoteObject.DureeChargement;
                localObject.Transporteur = remoteObject.Transporteur;
                localObject.NumeroAgrement = remoteObject.NumeroAgrement;
                localObject.CodeChauffeur = remoteObject.CodeChauffeur;
                localObject.Immatriculation = remoteObject.Immatriculation;
                localObject.CommentaireChauffeur = remoteObject.CommentaireChauffeur;
                localObject.DateHeureDechargement = remoteObject.DateHeureDechargement;
                localObject.CommentaireChauffeur = remoteObject.CommentaireChauffeur;

                // The flag becomes true when either the carrier or the driver code equals the
                // resource value. It becomes false when either one is non-empty and neither
                // matches. If both are empty, the flag keeps its previous value.
                if (StringUtils.Equals(localObject.Transporteur, BusinessResources.EleveurTransportLuiMeme_Valeur) ||
                    StringUtils.Equals(localObject.CodeChauffeur, BusinessResources.EleveurTransportLuiMeme_Valeur))
                {
                    localObject.EleveurTransportLuiMeme = true;
                }
                else if (!string.IsNullOrEmpty(localObject.Transporteur) || !string.IsNullOrEmpty(localObject.CodeChauffeur))
                {
                    localObject.EleveurTransportLuiMeme = false;
                }

                // Mettre à jour les données enfants
                var lots = new List<ILot>();
                // Starts as the current lots. Each lot matched below is removed, so whatever
                // remains at the end is the set of lots to delete.
                var existingLots = (IList<ILot>)localObject.Lots ?? new List<ILot>();

                foreach (var remoteLot in remoteObject.Lots)
                {
                    // A lot is matched on the type id derived from the remote pig types and the
                    // slip type. For example, existing lots with type ids 3 and 5 and remote lots
                    // mapping to 3 and 7 give: lot 3 reused, a new lot for 7, and lot 5 left over
                    // for deletion.
                    var idTypePorc = remoteTypePorcConverter.ConvertToIDTypePorc(remoteLot.TypePorcs, remoteObject.TypeBonEnlevement);

                    // Only the first match is taken and then removed, so two remote lots mapping
                    // to the same type id yield one reused lot and one new lot.
                    var lot = existingLots.Where(l => l.IDTypePorc == idTypePorc).FirstOrDefault();
                    if (lot == null)
                    {
                        lot = BusinessServices.LotService.CreateObject();
                        lot.IDBonEnlevement = localObject.ID;
                        lot.IDTypePorc = idTypePorc;
                        // The weight is parsed only for newly created lots; a non-numeric value
                        // leaves the default. Reused lots keep their weight at this step.
                        int poids;
                        if (int.TryParse(remoteLot.Poids, out poids))
                        {
                            lot.Poids = poids;
                        }
                    }
                    else
                    {
                        existingLots.Remove(lot);
                    }

                    lots.Add(lot);
                }

                // lots holds one entry per remote lot, in the same order as remoteObject.Lots, so
                // the two lists line up by position when passed on.
                remoteLotConverter.UpdateLocalObjects(lots, remoteObject.Lots);

                localObject.Lots = lots;

                // Leftover lots are added only when the holder's LotsToDelete is a List<ILot>;
                // otherwise the as-cast yields null and nothing is added.
                if (childData != null && lots is List<ILot>)
                {
                    var childData2 = (BonsEnlevementDonneesEnfantsToDelete)childData;
                    (childData2.LotsToDelete as List<ILot>)?.AddRange(existingLots);
                }

                // Informations étape
                localObject.IdentifiantEtape = remoteObject.IdentifiantEtape;
                localObject.TypeLieuEtape = remoteTypeLieuEtapeConverter.ConvertToTypeLieuEtape(remoteObject.LieuEtape);
                localObject.DateHeureEtape = remoteObject.DateHeureEtape;

                // Informations étape de chargement
                localObject.IdentifiantEtapeChargement = remoteObject.IdentifiantEtapeChargement;
                localObject.DateHeureEtapeChargement = remoteObject.DateHeureEtapeChargement;

                // Informations des nombres de porcs
                var nombres = new List<INombre>();
                // Counts follow the same match-reuse-or-create scheme as lots, keyed on the
                // derived pig type id.
                var existingNombres = (IList<INombre>)localObject.Nombres ?? new List<INombre>();

                foreach (var remoteNombre in remoteObject.Nombres)
                {
                    var idTypePorc = remoteTypePorcConverter.ConvertToIDTypePorc(remoteNombre.TypePorcs, remoteObject.TypeBonEnlevement);

                    var nombre = existingNombres.Where(n => n.IDTypePorc == idTypePorc).FirstOrDefault();
                    if (nombre == null)
                    {
                        nombre = BusinessServices.NombreService.CreateObject();
                        nombre.IDBonEnlevement = localObject.ID;
                        nombre.IDTypePorc = idTypePorc;
                    }
                    else
                    {
                        existingNombres.Remove(nombre);
                    }

                    nombres.Add(nombre);
                }

                // nombres is built in the order of remoteObject.Nombres, so the two lists passed
                // here line up by position.
                remoteNombreConverter.UpdateLocalObjects(nombres, remoteObject.Nombres);

                localObject.Nombres = nombres;

                if (childData != null && nombres is List<INombre>)
                {
                    var childData2 = (BonsEnlevementDonneesEnfantsToDelete)childData;
                    (childData2.NombresToDelete as List<INombre>)?.AddRange(existingNombres);
                }

                // Informations des nombres de porcs à l'étape
                var nombresEtape = new List<INombre>();
                // Step counts use the same scheme with their own source list and a separate
                // converter, so they are kept apart from the counts above.
                var existingNombresEtape = (IList<INombre>)localObject.NombresEtape ?? new List<INombre>();

                foreach (var remoteNombre in remoteObject.NombresEtape)
                {
                    var idTypePorc = remoteTypePorcConverter.ConvertToIDTypePorc(remoteNombre.TypePorcs, remoteObject.TypeBonEnlevement);

                    var nombre = existingNombresEtape.Where(ne => ne.IDTypePorc == idTypePorc).FirstOrDefault();
                    if (nombre == null)
                    {
                        nombre = BusinessServices.NombreService.CreateObject();
                        nombre.IDBonEnlevement = localObject.ID;
                        nombre.IDTypePorc = idTypePorc;
                    }
                    else
                    {
                        existingNombresEtape.Remove(nombre);
                    }

                    nombresEtape.Add(nombre);
                }

                // nombresEtape is built in the order of remoteObject.NombresEtape, so the lists
                // passed here line up by position.
                remoteNombreEtapeConverter.UpdateLocalObjects(nombresEtape, remoteObject.NombresEtape);

                localObject.NombresEtape = nombresEtape;

                if (childData != null && nombresEtape is List<INombre>)
                {
                    var childData2 = (BonsEnlevementDonneesEnfantsToDelete)childData;
                    (childData2.NombresEtapeToDelete as List<INombre>)?.AddRange(existingNombresEtape);
                }

                // Informations ICA
                localObject.ICAATransmettre = remoteObject.AInformationsATransmettre;
                localObject.EstIndemneTrichine = remoteObject.EstIndemneTrichine;
                localObject.PleinAir = remoteObject.PleinAir;
                localObject.TotalPorcsICA = remoteObject.TotalICAPorc;
                localObject.TotalReformesICA = remoteObject.TotalICAReforme;

                // Every existing ICA answer starts as a deletion candidate. Each AjouterICA call
                // below moves the answer for its question into the update list. A question with a
                // null, zero or blank remote value is not called, so its old answer stays in the
                // to-delete list.
                var reponsesQuestionsICAToUpdate = new List<IReponseQuestionICA>();
                var reponsesQuestionsICAToDelete = localObject.ReponsesQuestionsICA ?? new List<IReponseQuestionICA>();
                // The six substance values are added only when non-null and are stored as text
                // through ToString.
                if (remoteObject.Dioxine != null)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "dioxine", remoteObject.Dioxine.ToString());
                }
                if (remoteObject.Furane != null)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "furane", remoteObject.Furane.ToString());
                }
                if (remoteObject.Pcb != null)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "pcb", remoteObject.Pcb.ToString());
                }
                if (remoteObject.Cadmium != null)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "cadmium", remoteObject.Cadmium.ToString());
                }
                if (remoteObject.Plomb != null)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "plomb", remoteObject.Plomb.ToString());
                }
                if (remoteObject.Radionucleides != null)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "radionucleides", remoteObject.Radionucleides.ToString());
                }
                // A count of zero is treated as absent. For example, a previous answer of "4"
                // followed by a remote 0 means that answer is deleted, not stored as "0".
                if (remoteObject.NombrePorcsAiguillesCassees != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "aiguillesCasseesNombrePorcs", remoteObject.NombrePorcsAiguillesCassees.ToString());
                }
                if (remoteObject.NombreReformesAiguillesCassees != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "aiguillesCasseesNombreReformes", remoteObject.NombreReformesAiguillesCassees.ToString());
                }
                if (remoteObject.NombrePorcsAntecedentSalmonellose != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "antecedentsSalmonelloseNombrePorcs", remoteObject.NombrePorcsAntecedentSalmonellose.ToString());
                }
                if (remoteObject.NombreReformesAntecedentSalmonellose != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "antecedentsSalmonelloseNombreReformes", remoteObject.NombreReformesAntecedentSalmonellose.ToString());
                }
                if (remoteObject.NombrePorcsMesureParticuliere != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "mesureGestionParticuliereNombrePorcs", remoteObject.NombrePorcsMesureParticuliere.ToString());
                }
                if (remoteObject.NombreReformesMesureParticuliere != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "mesureGestionParticuliereNombreReformes", remoteObject.NombreReformesMesureParticuliere.ToString());
                }
                if (remoteObject.NombrePorcsMesureExceptionnelle != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "mesureCaractereExceptionnelNombrePorcs", remoteObject.NombrePorcsMesureExceptionnelle.ToString());
                }
                if (remoteObject.NombreReformesMesureExceptionnelle != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "mesureCaractereExceptionnelNombreReformes", remoteObject.NombreReformesMesureExceptionnelle.ToString());
                }
                if (!string.IsNullOrWhiteSpace(remoteObject.PrecisionMesureExceptionnelle))
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "precisez", remoteObject.PrecisionMesureExceptionnelle);
                }
                if (remoteObject.NombrePorcsAbcesBoiterie != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "abcesBoiterieNombrePorcs", remoteObject.NombrePorcsAbcesBoiterie.ToString());
                }
                if (remoteObject.NombreReformesAbcesBoiterie != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "abcesBoiterieNombreReformes", remoteObject.NombreReformesAbcesBoiterie.ToString());
                }
                if (remoteObject.NombrePorcsHernie != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "hernieNombrePorcs", remoteObject.NombrePorcsHernie.ToString());
                }
                if (remoteObject.NombreReformesHernie != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "hernieNombreReformes", remoteObject.NombreReformesHernie.ToString());
                }
                if (remoteObject.NombrePorcsMorsureQueue != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "morsureQueueNombrePorcs", remoteObject.NombrePorcsMorsureQueue.ToString());
                }
                if (remoteObject.NombreReformesMorsureQueue != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "morsureQueueNombreReformes", remoteObject.NombreReformesMorsureQueue.ToString());
                }
                if (remoteObject.NombrePorcsRetournementVagin != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "retournementVaginNombrePorcs", remoteObject.NombrePorcsRetournementVagin.ToString());
                }
                if (remoteObject.NombreReformesRetournementVagin != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "retournementVaginNombreReformes", remoteObject.NombreReformesRetournementVagin.ToString());
                }
                if (remoteObject.NombrePorcsRetournementeRectum != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "retournementRectumNombrePorcs", remoteObject.NombrePorcsRetournementeRectum.ToString());
                }
                if (remoteObject.NombreReformesRetournementeRectum != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "retournementRectumNombreReformes", remoteObject.NombreReformesRetournementeRectum.ToString());
                }
                if (remoteObject.NombrePorcsLesionCutanee != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "lesionCutaneeNombrePorcs", remoteObject.NombrePorcsLesionCutanee.ToString());
                }
                if (remoteObject.NombreReformesLesionCutanee != 0)
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "lesionCutaneeNombreReformes", remoteObject.NombreReformesLesionCutanee.ToString());
                }
                if (!string.IsNullOrWhiteSpace(remoteObject.CommentaireICA))
                {
                    AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "commentairesIca", remoteObject.CommentaireICA);
                }

                // Whether counter-marks may be entered is decided by the service from the list of
                // remote quality labels.
                localObject.SaisieContremarqueAutorisee = BusinessServices.BonEnlevementDemarcheQualiteService.AutoriserSaisieContremarques(remoteObject.Qualites);
                // string.Contains is ordinal and case-sensitive, so "Contremarques" must appear
                // with that exact casing in the general comment.
                localObject.ContremarqueRenseignee = remoteObject.CommentaireGeneral != null &&
                    remoteObject.CommentaireGeneral.Contains("Contremarques");

                // All current counter-marks are queued for deletion, and the local list itself is
                // not replaced here.
                if (localObject.Contremarques != null && childData != null)
                {
                    var childData2 = (BonsEnlevementDonneesEnfantsToDelete)childData;
                    (childData2.ContremarquesToDelete as List<IContremarque>)?.AddRange(localObject.Contremarques);
                }

                if (remoteObject.DateHeureDernierRepas != null)
                {
                    // Only a non-null remote value overwrites the last-meal time; otherwise the
                    // local value is kept.
                    localObject.DateHeureDernierRepas = (DateTime)remoteObject.DateHeureDernierRepas;
                }
                if (remoteObject.HeureMiseSurQuai != null)
                {
                    // Only the time of day is kept, to the whole second. For example, a remote
                    // value of 14:35:20.750 on any date gives 14:35:20.
                    localObject.HeureMiseQuai = new TimeSpan(((DateTime)remoteObject.HeureMiseSurQuai).Hour, ((DateTime)remoteObject.HeureMiseSurQuai).Minute, ((DateTime)remoteObject.HeureMiseSurQuai).Second);
                }

                // Etape 4 des bons d'enlèvement
                var sitesDemarcheQualite = localObject.IDSiteChargement != null ?
                    await BusinessServices.SiteDemarcheQualiteService.FindBySiteAsync((int)localObject.IDSiteChargement) :
                    new List<ISiteDemarcheQualite>();

                // Without a loading site, sitesDemarcheQualite is empty, so every label becomes a
                // free-text LibelleDemarcheQualiteAutre on a new entry.
                var bonsEnlevementDemarchesQualite = new List<IBonEnlevementDemarcheQualite>();
                var bonsEnlevementDemarchesQualiteToDelete = localObject.DemarchesQualite ?? new List<IBonEnlevementDemarcheQualite>();
                foreach (var libelleDemarcheQualite in remoteObject.Qualites)
                {
                    // An existing entry matches either when it has no linked site approach and its
                    // free label equals the label, or when its linked site approach has that
                    // label.
                    var bonEnlevementDemarcheQualite = bonsEnlevementDemarchesQualiteToDelete
                        .Where(d => (d.SiteDemarcheQualite == null && d.LibelleDemarcheQualiteAutre == libelleDemarcheQualite) || (d.SiteDemarcheQualite != null && d.SiteDemarcheQualite.Libelle == libelleDemarcheQualite))
                        .FirstOrDefault();

                    if (bonEnlevementDemarcheQualite == null)
                    {
                        bonEnlevementDemarcheQualite = BusinessServices.BonEnlevementDemarcheQualiteService.CreateObject();
                        bonEnlevementDemarcheQualite.IDBonEnlevement = localObject.ID;
                        // A new entry is linked by id to the loading site's approach whose label
                        // matches; if there is none, the label is kept as free text.
                        var siteDemarcheQualite = sitesDemarcheQualite.Where(d => d.Libelle == libelleDemarcheQualite).FirstOrDefault();
                        if (siteDemarcheQualite != null)
                        {
                            bonEnlevementDemarcheQualite.IDSiteDemarcheQualite = siteDemarcheQualite.ID;
                        }
                        else
                        {
                            bonEnlevementDemarcheQualite.LibelleDemarcheQualiteAutre = libelleDemarcheQualite;
                        }
                    }
                    else
                    {
                        bonsEnlevementDemarchesQualiteToDelete.Remove(bonEnlevementDemarcheQualite);
                    }

                    bonsEnlevementDemarchesQualite.Add(bonEnlevementDemarcheQualite);
                }

                // The quality labels and the remote Complements dictionary are both passed, along
                // with the entries built in label order.
                remoteDemarcheQualiteConverter.UpdateLocalObjects(bonsEnlevementDemarchesQualite, remoteObject.Qualites, remoteObject.Complements);

                localObject.DemarchesQualite = bonsEnlevementDemarchesQualite;
                if (childData != null)
                {
                    var childData2 = (BonsEnlevementDonneesEnfantsToDelete)childData;
                    (childData2.DemarchesQualiteToDelete as List<IBonEnlevementDemarcheQualite>)
                        ?.AddRange(bonsEnlevementDemarchesQualiteToDelete);
                }

                // This flag is set every time, even when the remote list of quality labels is
                // empty.
                localObject.DemarcheQualiteInitialisee = true;
                localObject.CommentaireLot = remoteObject.CommentaireGeneral;
                // Vérification avant affectation car notification peut être égal à null si le délégue coché est absent du web service
                if (remoteObject.DelegationChauffeur != null)
                {
                    localObject.NotificationEstDeleguee = remoteObject.DelegationChauffeur.Value;
                }
                // The transport operator is resolved by grouping name. An unknown name, like an
                // empty one, leaves IDOperateurTransport null.
                if (!string.IsNullOrEmpty(remoteObject.DonneurOrdreTransport))
                {
                    var groupement = await BusinessServices.GroupementService.FindByNomAsync(remoteObject.DonneurOrdreTransport);
                    localObject.IDOperateurTransport = (groupement != null) ? (int?)groupement.ID : null;
                }
                else
                {
                    localObject.IDOperateurTransport = null;
                }

                // Gestion de l'entrée dans la géolocalisation
                double? localObjectLatitude = null;
                double? localObjectLongitude = null;

                // Coordinates are expected as "latitude;longitude", for example "47.2;-1.55". Any
                // other shape, or a part that does not parse, clears both values. Parsing uses the
                // invariant format, a comma (written by a device in a comma locale) being read as the
                // decimal point.
                if (remoteObject?.GeolocalisationKml != null)
                {
                    if (remoteObject?.GeolocalisationKml.Coordonnees != null)
                    {
                        // Découpage de notre chaîne
                        string[] stringSeparators = new string[] { ";" };
                        // StringSplitOptions.None keeps empty parts. For example, "47.2;" splits
                        // into "47.2" and "", and the empty second part fails to parse, so both
                        // coordinates stay null.
                        string[] coordonneesKml = remoteObject?.GeolocalisationKml.Coordonnees.Split(stringSeparators, StringSplitOptions.None);

                        // On vérifie que notre chaîne est bien coupée uniquement en deux
                        // On vérifie que nos donnés sont de type Double
                        if (coordonneesKml.Length == 2 && double.TryParse(coordonneesKml[0].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double latitudeKml) && double.TryParse(coordonneesKml[1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double longitudeKml))
                        {
                            localObjectLatitude = latitudeKml;
                            localObjectLongitude = longitudeKml;
                        }
                    }
                }

                // Both coordinates are written every time, so missing or unparsable coordinates
                // clear the previous values.
                localObject.Latitude = localObjectLatitude;
                localObject.Longitude = localObjectLongitude;
                // Fin gestion de l'entrée dans la géolocalisation

                // Initialisation des photos
                if (remoteObject.Complements.Count > 0)
                {
                    // The ICA photo is stored as an ICA answer in hex-string form. This check is
                    // independent of the else-if chain below.
                    if (remoteObject.Complements.TryGetValue("photoIca", out var value) && value is byte[] photoIca)
                    {
                        AjouterICA(reponsesQuestionsICAToUpdate, reponsesQuestionsICAToDelete, localObject.ID, "photoIca", StringUtils.ByteArrayToHexString(photoIca));
                    }
                    // Only the first key found among photoCommentaire, photo,
                    // photocommentairechauffeur and certificatTraces is applied. For example, when
                    // photo and certificatTraces are both present, NumeroCertificat is not
                    // updated. PhotoChauffeur is set only when neither photo key is present.
                    if (remoteObject.Complements.TryGetValue("photoCommentaire", out var newValue) && newValue is byte[] photoCommentaire)
                    {
                        localObject.PhotoLot = photoCommentaire;
                    }
                    else if (remoteObject.Complements.TryGetValue("photo", out var value2) && value2 is byte[] photo)
                    {
                        localObject.PhotoLot = photo;
                    }
                    else if (remoteObject.Complements.TryGetValue("photocommentairechauffeur", out var newvalue) && newvalue is byte[] photocommentairechauffeur)
                    {
                        localObject.PhotoChauffeur = photocommentairechauffeur;
                    }
                    else if (remoteObject.Complements.TryGetValue("certificatTraces", out var newvalue2))
                    {
                        localObject.NumeroCertificat = (string)newvalue2;
                    }
                }
                else
                {
                    // An empty Complements dictionary clears both photos but leaves
                    // NumeroCertificat unchanged.
                    localObject.PhotoLot = null;
                    localObject.PhotoChauffeur = null;
                }

                // This assignment comes after the photo step, so a photoIca answer added there is
                // included.
                localObject.ReponsesQuestionsICA = reponsesQuestionsICAToUpdate;
                if (childData != null)
                {
                    var childData2 = (BonsEnlevementDonneesEnfantsToDelete)childData;
                    (childData2.ReponseQuestionICAToDelete as List<IReponseQuestionICA>)?.AddRange(reponsesQuestionsICAToDelete);
                }
            }
        }

        /// <summary>
        /// Looks for an existing answer with the same NomQuestion among the deletion candidates. A
        /// match is reused and taken out of that list so it is not deleted; otherwise a new answer
        /// is created. The id, name and value are set in both cases. Calling twice with the same
        /// name creates a second answer, because the first match has already been removed.
        /// </summary>
        private void AjouterICA(IList<IReponseQuestionICA> ReponsesQuestionICAToUpdate, IList<IReponseQuestionICA> ReponsesQuestionICAToDelete, int idBonEnlevement, string nomQuestion, string valeurReponse)
        {
            var reponsesQuestionICA = ReponsesQuestionICAToDelete.Where(r => r.NomQuestion == nomQuestion).FirstOrDefault();
            if (reponsesQuestionICA == null)
            {
                reponsesQuestionICA = BusinessServices.ReponseQuestionICAService.CreateObject();
            }
            else
            {
                ReponsesQuestionICAToDelete.Remove(reponsesQuestionICA);
            }

            reponsesQuestionICA.IDBonEnlevement = idBonEnlevement;
            reponsesQuestionICA.NomQuestion = nomQuestion;
            reponsesQuestionICA.ValeurReponse = valeurReponse;

            ReponsesQuestionICAToUpdate.Add(reponsesQuestionICA);
        }

        #endregion Public methods
    }
}
