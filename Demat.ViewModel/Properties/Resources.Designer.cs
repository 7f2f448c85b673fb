namespace Demat.ViewModel.Properties {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Demat.ViewModel.Properties.Resources", typeof(Resources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Abattoir inconnu.
        /// </summary>
        internal static string AbattoirInconnu {
            get {
                return ResourceManager.GetString("AbattoirInconnu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        internal static string Annuler {
            get {
                return ResourceManager.GetString("Annuler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun commentaire.
        /// </summary>
        internal static string AucunCommentaire {
            get {
                return ResourceManager.GetString("AucunCommentaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucune démarche qualité trouvée.
        /// </summary>
        internal static string AucuneDemarcheQualite {
            get {
                return ResourceManager.GetString("AucuneDemarcheQualite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun usager abatteur trouvé pour le numéro abatteur.
        /// </summary>
        internal static string AucunUsagerAbatteur {
            get {
                return ResourceManager.GetString("AucunUsagerAbatteur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de récupérer le bon d&apos;enlèvement.
        /// </summary>
        internal static string BonEnlevementInexistant {
            get {
                return ResourceManager.GetString("BonEnlevementInexistant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un ou plusieurs champs sont invalides, impossible d&apos;enregistrer les données.
        /// </summary>
        internal static string ChampInvalide {
            get {
                return ResourceManager.GetString("ChampInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enregistrer cette TPER ?.
        /// </summary>
        internal static string ConfirmationEnregistrement {
            get {
                return ResourceManager.GetString("ConfirmationEnregistrement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer cette TPER du système ?.
        /// </summary>
        internal static string ConfirmationSuppression {
            get {
                return ResourceManager.GetString("ConfirmationSuppression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer la contremarque saisie ?.
        /// </summary>
        internal static string ConfirmationSuppressionContemarque {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionContemarque", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes-vous certain de vouloir supprimer l&apos;heure de mise en quai ?.
        /// </summary>
        internal static string ConfirmationSuppressionHeureMiseQuai {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionHeureMiseQuai", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le lot ?.
        /// </summary>
        internal static string ConfirmationSuppressionLot {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionLot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer toutes les contremarques ?.
        /// </summary>
        internal static string ConfirmationSuppressionToutesLesContemarques {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionToutesLesContemarques", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Demande de confirmation.
        /// </summary>
        internal static string DemandeConfirmation {
            get {
                return ResourceManager.GetString("DemandeConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Eleveur indépendant.
        /// </summary>
        internal static string ElevageIndependant {
            get {
                return ResourceManager.GetString("ElevageIndependant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur.
        /// </summary>
        internal static string Erreur {
            get {
                return ResourceManager.GetString("Erreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Champ obligatoire.
        /// </summary>
        internal static string ErreurChampObligatoire {
            get {
                return ResourceManager.GetString("ErreurChampObligatoire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La valeur du champ doit être supérieure ou égale à {0}.
        /// </summary>
        internal static string ErreurValeurMin {
            get {
                return ResourceManager.GetString("ErreurValeurMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etape.
        /// </summary>
        internal static string Etape {
            get {
                return ResourceManager.GetString("Etape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Poids total animaux.
        /// </summary>
        internal static string PoidsTotal {
            get {
                return ResourceManager.GetString("PoidsTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Selection trop grande, il est possible d&apos;affiner la demande grâce aux filtres de recherche.
        /// </summary>
        internal static string RechercheTropGrande {
            get {
                return ResourceManager.GetString("RechercheTropGrande", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Résultat(s) de la recherche.
        /// </summary>
        internal static string ResultatRecherche {
            get {
                return ResourceManager.GetString("ResultatRecherche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Retour.
        /// </summary>
        internal static string Retour {
            get {
                return ResourceManager.GetString("Retour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Site propriétaire non saisi.
        /// </summary>
        internal static string SiteProprietaireNull {
            get {
                return ResourceManager.GetString("SiteProprietaireNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tatouage n°.
        /// </summary>
        internal static string Tatouage {
            get {
                return ResourceManager.GetString("Tatouage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nombre de caractères trop important.
        /// </summary>
        internal static string TexteTropLong {
            get {
                return ResourceManager.GetString("TexteTropLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le bon d&apos;enlèvement ?.
        /// </summary>
        internal static string ConfirmationSuppressionBE {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionBE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Site propriétaire inexistant.
        /// </summary>
        internal static string SitePropriétaireInexistant {
            get {
                return ResourceManager.GetString("SitePropriétaireInexistant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Usager abatteur non saisi.
        /// </summary>
        internal static string UsagerAbatteurInexistant {
            get {
                return ResourceManager.GetString("UsagerAbatteurInexistant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tatouage déjà présent sur le bon d&apos;enlèvement.
        /// </summary>
        internal static string TatouageDoublon {
            get {
                return ResourceManager.GetString("TatouageDoublon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez renseigner au moins un de ces champs.
        /// </summary>
        internal static string ErreurAuMoinsUnObligatoire {
            get {
                return ResourceManager.GetString("ErreurAuMoinsUnObligatoire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La valeur du champ doit être inférieure ou égale à {0}.
        /// </summary>
        internal static string ErreurValeurMax {
            get {
                return ResourceManager.GetString("ErreurValeurMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de trouver le champ de la réponse.
        /// </summary>
        internal static string ChampReponseInconnu {
            get {
                return ResourceManager.GetString("ChampReponseInconnu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le champ &apos;{0}&apos; doit être supérieur ou égal à la valeur du champ &apos;{1}&apos;.
        /// </summary>
        internal static string ErreurValeurMinAuMoinsUnChamp {
            get {
                return ResourceManager.GetString("ErreurValeurMinAuMoinsUnChamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il manque des informations dans les bons d&apos;enlèvement non envoyés.
        /// </summary>
        internal static string DetailBonsEnlevementACompleter {
            get {
                return ResourceManager.GetString("DetailBonsEnlevementACompleter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous avez {0} bon(s) non terminé(s), ils ne seront pas envoyés au serveur.
        /// </summary>
        internal static string DetailBonsEnlevementEnCoursSaisie {
            get {
                return ResourceManager.GetString("DetailBonsEnlevementEnCoursSaisie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous n&apos;avez plus de bons d&apos;enlèvement à saisir.
        /// </summary>
        internal static string DetailBonsEnlevementEnvoyes {
            get {
                return ResourceManager.GetString("DetailBonsEnlevementEnvoyes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il manque des informations dans les bons d&apos;enlèvement à destination d&apos;un ICA.
        /// </summary>
        internal static string DetailBonsEnlevementICAACompleter {
            get {
                return ResourceManager.GetString("DetailBonsEnlevementICAACompleter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Créé le.
        /// </summary>
        internal static string CreeLe {
            get {
                return ResourceManager.GetString("CreeLe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aide.
        /// </summary>
        internal static string Aide {
            get {
                return ResourceManager.GetString("Aide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le numéro de site, le mot de passe site et le mot de passe organismes peuvent être réinitialisés par l&apos;Atelier sur le site d&apos;identification.
        /// </summary>
        internal static string AideAuthentificationSite {
            get {
                return ResourceManager.GetString("AideAuthentificationSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;application requiert une connexion au réseau internet. Vous devez vous connecter pour accéder aux fonctions de l&apos;application..
        /// </summary>
        internal static string AbsenceReseau {
            get {
                return ResourceManager.GetString("AbsenceReseau", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Authentification invalide. Veuillez vérifier votre identifiant et votre mot de passes.
        /// </summary>
        internal static string AuthentificationSiteInvalide {
            get {
                return ResourceManager.GetString("AuthentificationSiteInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Indicatif de marquage.
        /// </summary>
        internal static string IndicatifDeMarquage {
            get {
                return ResourceManager.GetString("IndicatifDeMarquage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ce site est déjà pris en mémoire.
        /// </summary>
        internal static string SiteExistant {
            get {
                return ResourceManager.GetString("SiteExistant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le site ?.
        /// </summary>
        internal static string ConfirmationSuppressionSite {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nouveau mot de passe doit faire au moins 8 caractères et doit posséder au moins une lettre et un chiffre.
        /// </summary>
        internal static string AideMotPasseSite {
            get {
                return ResourceManager.GetString("AideMotPasseSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nouveau mot de passe n&apos;est pas en accord avec les spécifications du mot de passe.
        /// </summary>
        internal static string MotPasseInvalide {
            get {
                return ResourceManager.GetString("MotPasseInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Authentification réussie, veuillez modifier le mot de passe du site.
        /// </summary>
        internal static string AuthentificationSiteReussi {
            get {
                return ResourceManager.GetString("AuthentificationSiteReussi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Message de confirmation.
        /// </summary>
        internal static string Confirmation {
            get {
                return ResourceManager.GetString("Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le changement du mot de passe site a réussi.
        /// </summary>
        internal static string ModificationMotPasseSiteReussi {
            get {
                return ResourceManager.GetString("ModificationMotPasseSiteReussi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une démarche qualité avec ces critères existe déjà en mémoire.
        /// </summary>
        internal static string DemarcheQualiteDoublon {
            get {
                return ResourceManager.GetString("DemarcheQualiteDoublon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La longueur maximale doit être positive.
        /// </summary>
        internal static string MaxLengthCommentaireNegatif {
            get {
                return ResourceManager.GetString("MaxLengthCommentaireNegatif", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun animal avec ICA.
        /// </summary>
        internal static string AucunAnimalAvecICA {
            get {
                return ResourceManager.GetString("AucunAnimalAvecICA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Total animaux = {0}.
        /// </summary>
        internal static string TotalAnimauxICA {
            get {
                return ResourceManager.GetString("TotalAnimauxICA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Total porcs = {0}.
        /// </summary>
        internal static string TotalPorcsICA {
            get {
                return ResourceManager.GetString("TotalPorcsICA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il manque des ICA pour animaux sur les bons d&apos;enlèvement.
        /// </summary>
        internal static string ICAAnimauxARenseigner {
            get {
                return ResourceManager.GetString("ICAAnimauxARenseigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Champ &apos;ICA&apos; à renseigner.
        /// </summary>
        internal static string ICAARenseigner {
            get {
                return ResourceManager.GetString("ICAARenseigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il manque des ICA pour porcs sur les bons d&apos;enlèvement.
        /// </summary>
        internal static string ICAPorcsARenseigner {
            get {
                return ResourceManager.GetString("ICAPorcsARenseigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il manque des ICA pour réformes sur les bons d&apos;enlèvement.
        /// </summary>
        internal static string ICAReformesARenseigner {
            get {
                return ResourceManager.GetString("ICAReformesARenseigner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Prévue le.
        /// </summary>
        internal static string PrevueLe {
            get {
                return ResourceManager.GetString("PrevueLe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Site de déchargement inconnu.
        /// </summary>
        internal static string SiteDechargementInconnu {
            get {
                return ResourceManager.GetString("SiteDechargementInconnu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le site de chargement et déchargement ne peuvent pas être identiques.
        /// </summary>
        internal static string SiteChargementDechargementIdentique {
            get {
                return ResourceManager.GetString("SiteChargementDechargementIdentique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Votre authentification est encore valide mais du fait de votre absence de réseau elle ne peut être vérifié. L&apos;option Mode détérioré vous permet de travailler en local avec vos fichiers téléchargés en ignorant les messages d&apos;erreurs relatifs à l&apos;absence de réseau. Une fois connecté vous devrez vous authentifier à nouveau. Etes-vous certain de vouloir supprimer cette option ?.
        /// </summary>
        internal static string SuppressionAbsenceReseau {
            get {
                return ResourceManager.GetString("SuppressionAbsenceReseau", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Authentification impossible, vérifiez votre identifiant et votre mot de passe..
        /// </summary>
        internal static string AuthentificationChauffeurInvalide {
            get {
                return ResourceManager.GetString("AuthentificationChauffeurInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le camion ?.
        /// </summary>
        internal static string ConfirmationSuppressionCamion {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionCamion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un camion avec cet immatriculation existe déjà dans la mémoire.
        /// </summary>
        internal static string CamionDoublon {
            get {
                return ResourceManager.GetString("CamionDoublon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur champ.
        /// </summary>
        internal static string ChampEnErreur {
            get {
                return ResourceManager.GetString("ChampEnErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La supression du camion supprime également sa tournée associée du chauffeur. Vous voulez continuer ?.
        /// </summary>
        internal static string ConfirmationSuppressionTourneeAssocieeCamion {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionTourneeAssocieeCamion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ancienne tournée en cours.
        /// </summary>
        internal static string AncienneTourneeEnCours {
            get {
                return ResourceManager.GetString("AncienneTourneeEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chargement.
        /// </summary>
        internal static string Chargement {
            get {
                return ResourceManager.GetString("Chargement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dechargement.
        /// </summary>
        internal static string Dechargement {
            get {
                return ResourceManager.GetString("Dechargement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recuperation étape en cours.
        /// </summary>
        internal static string RecuperationEtapeEnCours {
            get {
                return ResourceManager.GetString("RecuperationEtapeEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Etes vous certain de vouloir quitter l&apos;application ?.
        /// </summary>
        internal static string ConfirmationFermeture {
            get {
                return ResourceManager.GetString("ConfirmationFermeture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le changement du mot de passe a réussi.
        /// </summary>
        internal static string ModificationMotPasseReussi {
            get {
                return ResourceManager.GetString("ModificationMotPasseReussi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Format de saisie invalide.
        /// </summary>
        internal static string ErreurFormatInvalide {
            get {
                return ResourceManager.GetString("ErreurFormatInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} {1} pneus {2} {3} {4}.
        /// </summary>
        internal static string DescriptionCamion {
            get {
                return ResourceManager.GetString("DescriptionCamion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} {1} {2}.
        /// </summary>
        internal static string DescriptionSite {
            get {
                return ResourceManager.GetString("DescriptionSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite lors du calcul de votre position.
        /// </summary>
        internal static string ErreurGeolocalisation {
            get {
                return ResourceManager.GetString("ErreurGeolocalisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tournee n&apos;existe pas.
        /// </summary>
        internal static string TourneeInexistante {
            get {
                return ResourceManager.GetString("TourneeInexistante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Liste de bons d&apos;enlèvement annoncés récupérée avec succès.
        /// </summary>
        internal static string BonEnlevementAnnonceRecupere {
            get {
                return ResourceManager.GetString("BonEnlevementAnnonceRecupere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Liste de bons d&apos;enlèvement problématiques récupérée avec succès.
        /// </summary>
        internal static string BonEnlevementEleveurRecupere {
            get {
                return ResourceManager.GetString("BonEnlevementEleveurRecupere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun bon d&apos;enlèvement annoncé trouvé.
        /// </summary>
        internal static string BonEnlevementNonRecupere {
            get {
                return ResourceManager.GetString("BonEnlevementNonRecupere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Récupération bons d&apos;enlèvement en cours.
        /// </summary>
        internal static string RecuperationBonEnlevement {
            get {
                return ResourceManager.GetString("RecuperationBonEnlevement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de trouver une étape remplissant ces conditions.
        /// </summary>
        internal static string EtapeInexistante {
            get {
                return ResourceManager.GetString("EtapeInexistante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type du site inconnu.
        /// </summary>
        internal static string TypeSiteInconnu {
            get {
                return ResourceManager.GetString("TypeSiteInconnu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un lot avec ces critères existe déjà en mémoire.
        /// </summary>
        internal static string LotDoublon {
            get {
                return ResourceManager.GetString("LotDoublon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Au moins un bon d&apos;enlèvement a son déchargement incomplet.
        /// </summary>
        internal static string DechargementIncomplet {
            get {
                return ResourceManager.GetString("DechargementIncomplet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le commentaire ?.
        /// </summary>
        internal static string ConfirmationSuppressionCommentaire {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionCommentaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La date de chargement est dans le futur.
        /// </summary>
        internal static string InfoDateChargementDansFutur {
            get {
                return ResourceManager.GetString("InfoDateChargementDansFutur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La durée du chargement dépasse 6 heures.
        /// </summary>
        internal static string InfoDurcheChargementSup6 {
            get {
                return ResourceManager.GetString("InfoDurcheChargementSup6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmer l&apos;action ?.
        /// </summary>
        internal static string ConfirmationDechargement {
            get {
                return ResourceManager.GetString("ConfirmationDechargement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Morts en accident.
        /// </summary>
        internal static string DeclarerAnimauxMorts {
            get {
                return ResourceManager.GetString("DeclarerAnimauxMorts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Morts en cours de transport.
        /// </summary>
        internal static string DeclarerAnimauxMortsTransport {
            get {
                return ResourceManager.GetString("DeclarerAnimauxMortsTransport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun animal.
        /// </summary>
        internal static string AucunAnimal {
            get {
                return ResourceManager.GetString("AucunAnimal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Description heure de mouvement du camion dans le site de {0}.
        /// </summary>
        internal static string DescriptionEtapeMouvement {
            get {
                return ResourceManager.GetString("DescriptionEtapeMouvement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Description heure de docilité des animaux dans le site de {0}.
        /// </summary>
        internal static string DescriptionEtapeOperateurTransport {
            get {
                return ResourceManager.GetString("DescriptionEtapeOperateurTransport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélection de bons d&apos;enlèvement.
        /// </summary>
        internal static string SelectionBe {
            get {
                return ResourceManager.GetString("SelectionBe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tournées prévisionnelles récupérées.
        /// </summary>
        internal static string TourneesPrevisionnellesRecuperees {
            get {
                return ResourceManager.GetString("TourneesPrevisionnellesRecuperees", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de trouver le camion.
        /// </summary>
        internal static string CamionInconnu {
            get {
                return ResourceManager.GetString("CamionInconnu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il y a incohérence dans ce bon d&apos;enlèvement entre le site propriétaire et l&apos;ICA. Pour modifier un ICA pour les TB, veuillez utiliser l&apos;application BIOSEC 2.
        /// </summary>
        internal static string CompleterBeAvecEleveur {
            get {
                return ResourceManager.GetString("CompleterBeAvecEleveur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression de la tournée en cours ?.
        /// </summary>
        internal static string SuppressionTourneeEnCours {
            get {
                return ResourceManager.GetString("SuppressionTourneeEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modification de l&apos;heure de fin de mouvement du camion impossible, le déchargement dans les abattoirs des bons d&apos;enlèvement est terminé.
        /// </summary>
        internal static string ModificationChargementTermineImpossible {
            get {
                return ResourceManager.GetString("ModificationChargementTermineImpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Récupération des étapes prévues du chargement.
        /// </summary>
        internal static string RecuperationEtapePrevue {
            get {
                return ResourceManager.GetString("RecuperationEtapePrevue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à BE : éleveurs &amp; abattoir.
        /// </summary>
        internal static string BeEleveur {
            get {
                return ResourceManager.GetString("BeEleveur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Avertissement.
        /// </summary>
        internal static string Avertissement {
            get {
                return ResourceManager.GetString("Avertissement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Porcs.
        /// </summary>
        internal static string Porcs {
            get {
                return ResourceManager.GetString("Porcs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réformes.
        /// </summary>
        internal static string Reformes {
            get {
                return ResourceManager.GetString("Reformes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cet Opérateur Transport Animaux est aussi éleveur pour ce bon d&apos;enlèvement, il devra assurer lui même le transport.
        ///Supprimer quand même ?.
        /// </summary>
        internal static string ConfirmationSuppressionEleveurTransportLuiMeme {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionEleveurTransportLuiMeme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer le transport ?.
        /// </summary>
        internal static string ConfirmationSuppressionTransport {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionTransport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Aucun Opérateur Transport Animaux trouvé.
        /// </summary>
        internal static string AucunTransport {
            get {
                return ResourceManager.GetString("AucunTransport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Descriptif de votre activité de transport animaux.
        /// </summary>
        internal static string TransporteurAnimaux {
            get {
                return ResourceManager.GetString("TransporteurAnimaux", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veullez d&apos;abord renseigner le type du bon d&apos;enlèvement.
        /// </summary>
        internal static string ChoixTypeBonEnlevement {
            get {
                return ResourceManager.GetString("ChoixTypeBonEnlevement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de créer l&apos;audit, veuillez réessayer.
        /// </summary>
        internal static string ImpossibleCreerAudit {
            get {
                return ResourceManager.GetString("ImpossibleCreerAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Récupération des informations de l&apos;audit sélectionné.
        /// </summary>
        internal static string RecuperationInfoAudit {
            get {
                return ResourceManager.GetString("RecuperationInfoAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Récuperation des informations de l&apos;audit en cours.
        /// </summary>
        internal static string RecuperationInfoOldAudit {
            get {
                return ResourceManager.GetString("RecuperationInfoOldAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Un audit est déjà en cours en page &quot;Audit&quot;..
        /// </summary>
        internal static string InfoAuditSimultane {
            get {
                return ResourceManager.GetString("InfoAuditSimultane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous avez accès à cette page uniquement pour les EBP..
        /// </summary>
        internal static string InfoAccesPreAudit {
            get {
                return ResourceManager.GetString("InfoAccesPreAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous avez accès à cette page uniquement pour les Contre-visites.
        /// </summary>
        internal static string InfoAccesCv {
            get {
                return ResourceManager.GetString("InfoAccesCv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous n&apos;avez pas accès à cette page.
        /// </summary>
        internal static string InfoAudit {
            get {
                return ResourceManager.GetString("InfoAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Avant de publier, veuillez vérifier que toutes les questions aient bien une réponse. Ensuite appuyez sur le bouton &quot;Publier&quot;..
        /// </summary>
        internal static string MessageAvantPublication {
            get {
                return ResourceManager.GetString("MessageAvantPublication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Avant de publier, veuillez vérifier que toutes les questions aient bien une réponse.
        ///Ensuite vous devez obligatoirement renseigner le document BIOSEC 2 Station de lavage correspondant..
        /// </summary>
        internal static string MessageAvantPublicationStationLavage {
            get {
                return ResourceManager.GetString("MessageAvantPublicationStationLavage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Informations.
        /// </summary>
        internal static string Informations {
            get {
                return ResourceManager.GetString("Informations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Publication réussie, Veuillez utiliser l&apos;application BIOSEC2 pour récupérer les feuilles d&apos;audit..
        /// </summary>
        internal static string MessageApresPublicationBiosec {
            get {
                return ResourceManager.GetString("MessageApresPublicationBiosec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors de la publication.
        /// </summary>
        internal static string ErreurPublication {
            get {
                return ResourceManager.GetString("ErreurPublication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Publication réussie, vous pouvez fermer l&apos;audit..
        /// </summary>
        internal static string MessageApresPublication {
            get {
                return ResourceManager.GetString("MessageApresPublication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Succès de la publication.
        /// </summary>
        internal static string SuccèsPublication {
            get {
                return ResourceManager.GetString("SuccèsPublication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez avoir tous les numéros de questions ?. Vous pouvez réponde sur les questions qui contiennent un u ou un d en fonction de votre exploitation..
        /// </summary>
        internal static string InfoQuestionManquante {
            get {
                return ResourceManager.GetString("InfoQuestionManquante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous êtes sur le point de supprimer l&apos;audit actuellement sélectionné. Cette action ne peut pas être annulée. Etes vous certain(s) de vouloir continuer ?.
        /// </summary>
        internal static string QuestionSupprimerAudit {
            get {
                return ResourceManager.GetString("QuestionSupprimerAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez remplir les informations générales de l&apos;audit..
        /// </summary>
        internal static string InfoGeneraleAudit {
            get {
                return ResourceManager.GetString("InfoGeneraleAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible d&apos;importer le fichier. 
        ///Assurez vous que vous possédez le fichier simple ou le fichier détaillé..
        /// </summary>
        internal static string ErreurImportation {
            get {
                return ResourceManager.GetString("ErreurImportation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez compléter au moins un nom.
        /// </summary>
        internal static string OubliSignature {
            get {
                return ResourceManager.GetString("OubliSignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez d&apos;abord remplir l&apos;audit ou la contre-visite.
        /// </summary>
        internal static string ErreurPreaudit {
            get {
                return ResourceManager.GetString("ErreurPreaudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Si vous vous déconnectez, les informations concernant l&apos;audit en cours seront effacées.
        ///Pour éviter cela veuillez d&apos;abord publier l&apos;audit..
        /// </summary>
        internal static string QuestionDeconnexionAuditeur {
            get {
                return ResourceManager.GetString("QuestionDeconnexionAuditeur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez vous réellement vous déconnecter ?.
        /// </summary>
        internal static string QuestionDeconnexion {
            get {
                return ResourceManager.GetString("QuestionDeconnexion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez confirmer la suppression de cette ou ces réponses ?.
        /// </summary>
        internal static string QuestionSuppressionReponse {
            get {
                return ResourceManager.GetString("QuestionSuppressionReponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de supprimer cette réponse. Cette méthode de vaccination n&apos;a pas été ajoutée manuellement..
        /// </summary>
        internal static string ImpossibleSuppressionReponse {
            get {
                return ResourceManager.GetString("ImpossibleSuppressionReponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez confirmer la suppression de ce ou ces plans d&apos;actions ?.
        /// </summary>
        internal static string QuestionSuppressionPlanAction {
            get {
                return ResourceManager.GetString("QuestionSuppressionPlanAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Veuillez confirmer.
        /// </summary>
        internal static string QuestionSuppressionCommentaire {
            get {
                return ResourceManager.GetString("QuestionSuppressionCommentaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Morts en cours de transport.
        /// </summary>
        internal static string MortsTransport {
            get {
                return ResourceManager.GetString("MortsTransport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Morts chétifs.
        /// </summary>
        internal static string MortsChetifs {
            get {
                return ResourceManager.GetString("MortsChetifs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Morts en accident.
        /// </summary>
        internal static string MortsAccident {
            get {
                return ResourceManager.GetString("MortsAccident", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous ne pouvez pas télécharger votre audit sans connexion internet. 
        ///Veuillez cliquer sur le bouton &quot;Téléchargement en attente&quot; lorsque vous aurez réussi à vous connecter..
        /// </summary>
        internal static string ErreurWebhook {
            get {
                return ResourceManager.GetString("ErreurWebhook", resourceCulture);
            }
        }
    }
}
