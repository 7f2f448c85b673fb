namespace Demat.Business.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder.
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class BusinessResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BusinessResources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Demat.Business.Properties.BusinessResources", global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(BusinessResources)).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AbattoirSupprime {
            get {
                return ResourceManager.GetString("AbattoirSupprime", resourceCulture);
            }
        }
        
        public static string ApplicationObsolete {
            get {
                return ResourceManager.GetString("ApplicationObsolete", resourceCulture);
            }
        }
        
        public static string Authentification {
            get {
                return ResourceManager.GetString("Authentification", resourceCulture);
            }
        }
        
        public static string AuthentificationSite {
            get {
                return ResourceManager.GetString("AuthentificationSite", resourceCulture);
            }
        }
        
        public static string Avertissement {
            get {
                return ResourceManager.GetString("Avertissement", resourceCulture);
            }
        }
        
        public static string BonEnlevementDemarcheQualiteSupprime {
            get {
                return ResourceManager.GetString("BonEnlevementDemarcheQualiteSupprime", resourceCulture);
            }
        }
        
        public static string CamionASupprimerAvecTournee {
            get {
                return ResourceManager.GetString("CamionASupprimerAvecTournee", resourceCulture);
            }
        }
        
        public static string ChaineTropLongue {
            get {
                return ResourceManager.GetString("ChaineTropLongue", resourceCulture);
            }
        }
        
        public static string ConfirmationEnvoiAuditDeconnectePluriel {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiAuditDeconnectePluriel", resourceCulture);
            }
        }
        
        public static string ConfirmationEnvoiAuditDeconnecteSingulier {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiAuditDeconnecteSingulier", resourceCulture);
            }
        }
        
        public static string ConfirmationEnvoiBonDeconnectePluriel {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiBonDeconnectePluriel", resourceCulture);
            }
        }
        
        public static string ConfirmationEnvoiBonDeconnecteSingulier {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiBonDeconnecteSingulier", resourceCulture);
            }
        }
        
        public static string ConfirmationEnvoiTourneeDeconnectePluriel {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiTourneeDeconnectePluriel", resourceCulture);
            }
        }
        
        public static string ConfirmationEnvoiTourneeDeconnecteSingulier {
            get {
                return ResourceManager.GetString("ConfirmationEnvoiTourneeDeconnecteSingulier", resourceCulture);
            }
        }
        
        public static string ConfirmationSuppressionBonDeconnectePluriel {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionBonDeconnectePluriel", resourceCulture);
            }
        }
        
        public static string ConfirmationSuppressionBonDeconnecteSingulier {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionBonDeconnecteSingulier", resourceCulture);
            }
        }
        
        public static string EleveurTransportDestinatino_Valeur {
            get {
                return ResourceManager.GetString("EleveurTransportDestinatino_Valeur", resourceCulture);
            }
        }
        
        public static string EleveurTransportLuiMeme_Valeur {
            get {
                return ResourceManager.GetString("EleveurTransportLuiMeme_Valeur", resourceCulture);
            }
        }
        
        public static string EnregistrementAuditEnCours {
            get {
                return ResourceManager.GetString("EnregistrementAuditEnCours", resourceCulture);
            }
        }
        
        public static string EnregistrementBonEnCours {
            get {
                return ResourceManager.GetString("EnregistrementBonEnCours", resourceCulture);
            }
        }
        
        public static string EnregistrementTourneeEnCours {
            get {
                return ResourceManager.GetString("EnregistrementTourneeEnCours", resourceCulture);
            }
        }
        
        public static string ErreurAuthentification {
            get {
                return ResourceManager.GetString("ErreurAuthentification", resourceCulture);
            }
        }
        
        public static string ErreurMaxLengthCommentaire {
            get {
                return ResourceManager.GetString("ErreurMaxLengthCommentaire", resourceCulture);
            }
        }
        
        public static string ErreurReseau {
            get {
                return ResourceManager.GetString("ErreurReseau", resourceCulture);
            }
        }
        
        public static string ErreurServeur {
            get {
                return ResourceManager.GetString("ErreurServeur", resourceCulture);
            }
        }
        
        public static string ErreurSynchronisationAbattoir {
            get {
                return ResourceManager.GetString("ErreurSynchronisationAbattoir", resourceCulture);
            }
        }
        
        public static string ErreurSynchronisationCentreRassemblement {
            get {
                return ResourceManager.GetString("ErreurSynchronisationCentreRassemblement", resourceCulture);
            }
        }
        
        public static string ErreurSynchronisationGroupement {
            get {
                return ResourceManager.GetString("ErreurSynchronisationGroupement", resourceCulture);
            }
        }
        
        public static string ErreurSynchronisationQuestionnaire {
            get {
                return ResourceManager.GetString("ErreurSynchronisationQuestionnaire", resourceCulture);
            }
        }
        
        public static string EtatTournee_EnAttenteEnvoi {
            get {
                return ResourceManager.GetString("EtatTournee_EnAttenteEnvoi", resourceCulture);
            }
        }
        
        public static string EtatTournee_EnAttenteValidation {
            get {
                return ResourceManager.GetString("EtatTournee_EnAttenteValidation", resourceCulture);
            }
        }
        
        public static string EtatTournee_EnCours {
            get {
                return ResourceManager.GetString("EtatTournee_EnCours", resourceCulture);
            }
        }
        
        public static string EtatTournee_Envoyee {
            get {
                return ResourceManager.GetString("EtatTournee_Envoyee", resourceCulture);
            }
        }
        
        public static string GroupementSupprime {
            get {
                return ResourceManager.GetString("GroupementSupprime", resourceCulture);
            }
        }
        
        public static string MajAbattoirs {
            get {
                return ResourceManager.GetString("MajAbattoirs", resourceCulture);
            }
        }
        
        public static string MajBonsEnlevement {
            get {
                return ResourceManager.GetString("MajBonsEnlevement", resourceCulture);
            }
        }
        
        public static string MajCamions {
            get {
                return ResourceManager.GetString("MajCamions", resourceCulture);
            }
        }
        
        public static string MajCentreRassemblement {
            get {
                return ResourceManager.GetString("MajCentreRassemblement", resourceCulture);
            }
        }
        
        public static string MajGroupement {
            get {
                return ResourceManager.GetString("MajGroupement", resourceCulture);
            }
        }
        
        public static string MajGroupements {
            get {
                return ResourceManager.GetString("MajGroupements", resourceCulture);
            }
        }
        
        public static string MajQuestionnaires {
            get {
                return ResourceManager.GetString("MajQuestionnaires", resourceCulture);
            }
        }
        
        public static string MajSite {
            get {
                return ResourceManager.GetString("MajSite", resourceCulture);
            }
        }
        
        public static string MajTourneePrevisionnelle {
            get {
                return ResourceManager.GetString("MajTourneePrevisionnelle", resourceCulture);
            }
        }
        
        public static string NombrePorcs {
            get {
                return ResourceManager.GetString("NombrePorcs", resourceCulture);
            }
        }
        
        public static string NotificationErreurEnvoiBonDeconnecte {
            get {
                return ResourceManager.GetString("NotificationErreurEnvoiBonDeconnecte", resourceCulture);
            }
        }
        
        public static string ParametrageInconnu {
            get {
                return ResourceManager.GetString("ParametrageInconnu", resourceCulture);
            }
        }
        
        public static string RechercheBonEnlevement {
            get {
                return ResourceManager.GetString("RechercheBonEnlevement", resourceCulture);
            }
        }
        
        public static string RechercheBonsEnvoyesEnCours {
            get {
                return ResourceManager.GetString("RechercheBonsEnvoyesEnCours", resourceCulture);
            }
        }
        
        public static string RechercheSite {
            get {
                return ResourceManager.GetString("RechercheSite", resourceCulture);
            }
        }
        
        public static string RechercheSiteProximite {
            get {
                return ResourceManager.GetString("RechercheSiteProximite", resourceCulture);
            }
        }
        
        public static string ReinitialisationApplicationObligatoire {
            get {
                return ResourceManager.GetString("ReinitialisationApplicationObligatoire", resourceCulture);
            }
        }
        
        public static string SiteNonTrouve {
            get {
                return ResourceManager.GetString("SiteNonTrouve", resourceCulture);
            }
        }
        
        public static string SuppressionAuditsASupprimer {
            get {
                return ResourceManager.GetString("SuppressionAuditsASupprimer", resourceCulture);
            }
        }
        
        public static string SuppressionBonEnCours {
            get {
                return ResourceManager.GetString("SuppressionBonEnCours", resourceCulture);
            }
        }
        
        public static string SuppressionBonEnlevement {
            get {
                return ResourceManager.GetString("SuppressionBonEnlevement", resourceCulture);
            }
        }
        
        public static string SynchronisationAuditEnCours {
            get {
                return ResourceManager.GetString("SynchronisationAuditEnCours", resourceCulture);
            }
        }
        
        public static string SynchronisationEnCours {
            get {
                return ResourceManager.GetString("SynchronisationEnCours", resourceCulture);
            }
        }
        
        public static string TransactionOpened {
            get {
                return ResourceManager.GetString("TransactionOpened", resourceCulture);
            }
        }
        
        public static string UtilisateurOuMotPasseAbsent {
            get {
                return ResourceManager.GetString("UtilisateurOuMotPasseAbsent", resourceCulture);
            }
        }
        
        public static string VerificationFormulaireAudit {
            get {
                return ResourceManager.GetString("VerificationFormulaireAudit", resourceCulture);
            }
        }
    }
}
