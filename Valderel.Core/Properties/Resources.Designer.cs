namespace Valderel.Core.Properties {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Valderel.Core.Properties.Resources", typeof(Resources).GetTypeInfo().Assembly);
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
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Abandonner.
        /// </summary>
        public static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chargement en cours....
        /// </summary>
        public static string ChargementEnCours {
            get {
                return ResourceManager.GetString("ChargementEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner un texte codifié.
        /// </summary>
        public static string ChoixTextesAInserer {
            get {
                return ResourceManager.GetString("ChoixTextesAInserer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmation - Écrasements.
        /// </summary>
        public static string ConfirmationEcrasement {
            get {
                return ResourceManager.GetString("ConfirmationEcrasement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Contenu Xml.
        /// </summary>
        public static string ContenuXml {
            get {
                return ResourceManager.GetString("ContenuXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Attention - Date erronée, utilisez le format jj/mm/aaaa.
        /// </summary>
        public static string DateInvalide {
            get {
                return ResourceManager.GetString("DateInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Attention - Donnée de type durée erronée, utilisez le format hh:mm.
        /// </summary>
        public static string DureeInvalide {
            get {
                return ResourceManager.GetString("DureeInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La liste n'a pas d&apos;item ou de valeur à afficher.
        /// </summary>
        public static string EmptyArrayError {
            get {
                return ResourceManager.GetString("EmptyArrayError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Données vides pour la prise en charge d&apos;un paramètre de type liste de valeurs.
        /// </summary>
        public static string EmptyData {
            get {
                return ResourceManager.GetString("EmptyData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Attention - Donnée de type entier erronée.
        /// </summary>
        public static string EntierInvalide {
            get {
                return ResourceManager.GetString("EntierInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur - Conversion du format de la valeur.
        /// </summary>
        public static string ErreurConversionValeur {
            get {
                return ResourceManager.GetString("ErreurConversionValeur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur - Écriture de la propriété.
        /// </summary>
        public static string ErreurEcritureProprieteXml {
            get {
                return ResourceManager.GetString("ErreurEcritureProprieteXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur - Lecture du fichier Xml.
        /// </summary>
        public static string ErreurLectureXml {
            get {
                return ResourceManager.GetString("ErreurLectureXml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exception - Expression algébrique.
        /// </summary>
        public static string EvaluationException {
            get {
                return ResourceManager.GetString("EvaluationException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Plein Écran.
        /// </summary>
        public static string FullScreen {
            get {
                return ResourceManager.GetString("FullScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Heure.
        /// </summary>
        public static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Heures.
        /// </summary>
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ignorer.
        /// </summary>
        public static string Ignore {
            get {
                return ResourceManager.GetString("Ignore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Insertion ignorée : Le texte sélectionné déjà est existant à la position courante.
        /// </summary>
        public static string Insert_Erreur {
            get {
                return ResourceManager.GetString("Insert_Erreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exception - Interpréteur algébrique.
        /// </summary>
        public static string InterpretationException {
            get {
                return ResourceManager.GetString("InterpretationException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lorem Ipsum is simply dummy text of the printing and typesetting industry. Lorem Ipsum has been the industry&apos;s standard dummy text ever since the 1500s,
        ///when an unknown printer took a galley of type and scrambled it to make a type s [le reste de la chaîne a été tronqué].
        /// </summary>
        public static string Loremlpsum {
            get {
                return ResourceManager.GetString("Loremlpsum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Minute.
        /// </summary>
        public static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Minutes.
        /// </summary>
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Attention - Donnée de type numérique erronée.
        /// </summary>
        public static string NumeriqueInvalide {
            get {
                return ResourceManager.GetString("NumeriqueInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à OK.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recommencer.
        /// </summary>
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélection de Date.
        /// </summary>
        public static string SelectionDate {
            get {
                return ResourceManager.GetString("SelectionDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Traitement en cours....
        /// </summary>
        public static string TraitementEnCours {
            get {
                return ResourceManager.GetString("TraitementEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mise à jour ignorée : Le texte sélectionné déjà est existant à la position courante.
        /// </summary>
        public static string Update_Erreur {
            get {
                return ResourceManager.GetString("Update_Erreur", resourceCulture);
            }
        }

        /// <summary>
        /// Recherche une chaîne localisée semblable à La variable {0} nécessite des arguments pour sa valorisation..
        /// </summary>
        public static string VariableArgumentRequired {
            get {
                return ResourceManager.GetString("VariableArgumentRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Oui.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
