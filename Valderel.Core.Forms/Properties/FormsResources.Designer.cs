namespace Valderel.Core.Forms.Properties {
    using System;
    using System.Reflection;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class FormsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FormsResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valderel.Core.Forms.Properties.FormsResources", typeof(FormsResources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Adresse {
            get {
                return ResourceManager.GetString("Adresse", resourceCulture);
            }
        }
        
        public static string AffichageGraphique {
            get {
                return ResourceManager.GetString("AffichageGraphique", resourceCulture);
            }
        }
        
        public static string AffichageTableau {
            get {
                return ResourceManager.GetString("AffichageTableau", resourceCulture);
            }
        }
        
        public static string Application {
            get {
                return ResourceManager.GetString("Application", resourceCulture);
            }
        }
        
        public static string ApplicationAJour {
            get {
                return ResourceManager.GetString("ApplicationAJour", resourceCulture);
            }
        }
        
        public static string ApplicationDocumentNonTrouvee {
            get {
                return ResourceManager.GetString("ApplicationDocumentNonTrouvee", resourceCulture);
            }
        }
        
        public static string AucuneDonnee {
            get {
                return ResourceManager.GetString("AucuneDonnee", resourceCulture);
            }
        }
        
        public static string AucunElementSelectionne {
            get {
                return ResourceManager.GetString("AucunElementSelectionne", resourceCulture);
            }
        }
        
        public static string AvancementTelechargement {
            get {
                return ResourceManager.GetString("AvancementTelechargement", resourceCulture);
            }
        }
        
        public static string AvertissementEnvoiDonneesEnAttente {
            get {
                return ResourceManager.GetString("AvertissementEnvoiDonneesEnAttente", resourceCulture);
            }
        }
        
        public static string AvertissementTestLogErreur {
            get {
                return ResourceManager.GetString("AvertissementTestLogErreur", resourceCulture);
            }
        }
        
        public static string CameraNonDisponible {
            get {
                return ResourceManager.GetString("CameraNonDisponible", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string ConfirmationFermeture {
            get {
                return ResourceManager.GetString("ConfirmationFermeture", resourceCulture);
            }
        }
        
        public static string ConfirmationRecherchePositionActuelle {
            get {
                return ResourceManager.GetString("ConfirmationRecherchePositionActuelle", resourceCulture);
            }
        }
        
        public static string ConfirmationSuppression {
            get {
                return ResourceManager.GetString("ConfirmationSuppression", resourceCulture);
            }
        }
        
        public static string ConfirmationSuppressionPhoto {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionPhoto", resourceCulture);
            }
        }
        
        public static string ConfirmationSuppressionSignature {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionSignature", resourceCulture);
            }
        }
        
        public static string Copyright {
            get {
                return ResourceManager.GetString("Copyright", resourceCulture);
            }
        }
        
        public static string DocumentEnAttenteDeTelechargement {
            get {
                return ResourceManager.GetString("DocumentEnAttenteDeTelechargement", resourceCulture);
            }
        }
        
        public static string DocumentEnTelechargement {
            get {
                return ResourceManager.GetString("DocumentEnTelechargement", resourceCulture);
            }
        }
        
        public static string DocumentNonTelecharge {
            get {
                return ResourceManager.GetString("DocumentNonTelecharge", resourceCulture);
            }
        }
        
        public static string DocumentTelecharge {
            get {
                return ResourceManager.GetString("DocumentTelecharge", resourceCulture);
            }
        }
        
        public static string EffacerSignature {
            get {
                return ResourceManager.GetString("EffacerSignature", resourceCulture);
            }
        }
        
        public static string EnvoiDonneesEnAttente {
            get {
                return ResourceManager.GetString("EnvoiDonneesEnAttente", resourceCulture);
            }
        }
        
        public static string ErreurDocumentInexistant {
            get {
                return ResourceManager.GetString("ErreurDocumentInexistant", resourceCulture);
            }
        }
        
        public static string ErreurTelechargementDocument {
            get {
                return ResourceManager.GetString("ErreurTelechargementDocument", resourceCulture);
            }
        }
        
        public static string GeolocalisationNonDisponible {
            get {
                return ResourceManager.GetString("GeolocalisationNonDisponible", resourceCulture);
            }
        }
        
        public static string LibelleResultatRecherche {
            get {
                return ResourceManager.GetString("LibelleResultatRecherche", resourceCulture);
            }
        }
        
        public static string Maintenance {
            get {
                return ResourceManager.GetString("Maintenance", resourceCulture);
            }
        }
        
        public static string MiseAjourApplicationDisponible {
            get {
                return ResourceManager.GetString("MiseAjourApplicationDisponible", resourceCulture);
            }
        }
        
        public static string MoreCommands {
            get {
                return ResourceManager.GetString("MoreCommands", resourceCulture);
            }
        }
        
        public static string NC {
            get {
                return ResourceManager.GetString("NC", resourceCulture);
            }
        }
        
        public static string NomApplication {
            get {
                return ResourceManager.GetString("NomApplication", resourceCulture);
            }
        }
        
        public static string NomEditeur {
            get {
                return ResourceManager.GetString("NomEditeur", resourceCulture);
            }
        }
        
        public static string Non {
            get {
                return ResourceManager.GetString("Non", resourceCulture);
            }
        }
        
        public static string NonDefini {
            get {
                return ResourceManager.GetString("NonDefini", resourceCulture);
            }
        }
        
        public static string NoPicture {
            get {
                return ResourceManager.GetString("NoPicture", resourceCulture);
            }
        }
        
        public static string NoSignature {
            get {
                return ResourceManager.GetString("NoSignature", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OnItemsChangedError {
            get {
                return ResourceManager.GetString("OnItemsChangedError", resourceCulture);
            }
        }
        
        public static string OnValderelSimpleListViewItemsChangedError {
            get {
                return ResourceManager.GetString("OnValderelSimpleListViewItemsChangedError", resourceCulture);
            }
        }
        
        public static string Oui {
            get {
                return ResourceManager.GetString("Oui", resourceCulture);
            }
        }
        
        public static string Rechercher {
            get {
                return ResourceManager.GetString("Rechercher", resourceCulture);
            }
        }
        
        public static string RechercherMaj {
            get {
                return ResourceManager.GetString("RechercherMaj", resourceCulture);
            }
        }
        
        public static string RechercheUrlDocumentEnCours {
            get {
                return ResourceManager.GetString("RechercheUrlDocumentEnCours", resourceCulture);
            }
        }
        
        public static string SeeMore {
            get {
                return ResourceManager.GetString("SeeMore", resourceCulture);
            }
        }
        
        public static string SetNull {
            get {
                return ResourceManager.GetString("SetNull", resourceCulture);
            }
        }
        
        public static string SignerIci {
            get {
                return ResourceManager.GetString("SignerIci", resourceCulture);
            }
        }
        
        public static string TestLogErreur {
            get {
                return ResourceManager.GetString("TestLogErreur", resourceCulture);
            }
        }
        
        public static string TexteExceptionTest {
            get {
                return ResourceManager.GetString("TexteExceptionTest", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
    }
}
