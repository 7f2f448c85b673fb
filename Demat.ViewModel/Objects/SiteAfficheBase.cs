/*
 * Base for a site shown in a list: the constructor fixes its identity, address, edit flag and edit
 * command, and a selection flag raises PropertyChanged so bound views can update. Subclasses may
 * call CreerAdresseComplete to replace the address given to the constructor with one built from
 * street, postal code and commune.
 */
namespace Demat.ViewModel.Objects
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    public abstract class SiteAfficheBase : IElementSelectionnable, INotifyPropertyChanged
    {
        #region ATTRIBUTS PRIVÉS

        /// <summary>
        /// Élément souligné pour distinction
        /// </summary>
        private bool _estSelectionne;

        #endregion ATTRIBUTS PRIVÉS

        #region PROPRIÉTÉS PUBLIQUES

        /// <summary>
        /// ID du site
        /// </summary>
        public int ID { get; protected set; }

        /// <summary>
        /// Nom du site
        /// </summary>
        public string Nom { get; protected set; }

        /// <summary>
        /// Adresse complète du site
        /// </summary>
        public string AdresseComplete { get; protected set; }

        /// <summary>
        /// Couleur d'identification du site
        /// </summary>
        public string Couleur { get; protected set; }

        /// <summary>
        /// Un site modifiable peut être éditée par le client
        /// </summary>
        public bool Modifiable { get; protected set; }

        /// <summary>
        /// Élément souligné pour distinction
        /// </summary>
        public bool EstSelectionne
        {
            get
            {
                return _estSelectionne;
            }
            set
            {
                _estSelectionne = value;
                // Raised on every set, even when the value does not change; nameof keeps the event
                // name in step with the property name.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(EstSelectionne)));
            }
        }

        /// <summary>
        /// Command pour la modification de site
        /// </summary>
        public ICommand ModifierCommand { get; protected set; }

        #endregion PROPRIÉTÉS PUBLIQUES

        #region CONSTRUCTEURS

        public SiteAfficheBase(int id, string nom, string adresseComplète, bool modifiable, ICommand modifierCommand)
        {
            ID = id;
            Nom = nom;
            AdresseComplete = adresseComplète;
            Modifiable = modifiable;
            ModifierCommand = modifierCommand;

            // Every instance starts with this same colour; subclasses can change it through the
            // protected setter.
            Couleur = "#5592BA";
        }

        #endregion CONSTRUCTEURS

        #region MÉTHODES PROTÉGÉES

        /// <summary>
        /// Création de l'adresse complète
        /// </summary>
        protected void CreerAdresseComplete(string adresse, string codePostal, string commune)
        {
            bool codePostalNonVide = !string.IsNullOrWhiteSpace(codePostal);
            bool communeNonVide = !string.IsNullOrWhiteSpace(commune);

            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            if (!string.IsNullOrWhiteSpace(adresse))
            {
                builder.Append(adresse);

                // The line break is added only when a postal code or commune follows, so an
                // address with only a street has no trailing newline.
                if (codePostalNonVide || communeNonVide)
                {
                    builder.Append(Environment.NewLine);
                }
            }

            if (codePostalNonVide)
            {
                // The trailing space is kept even when the commune is empty. For example, street
                // "12 rue X", code "75001" and commune "paris" give "12 rue X", a newline, then
                // "75001 PARIS".
                builder.Append(codePostal).Append(" ");
            }
                

            if (communeNonVide)
            {
                // ToUpper follows the current culture's casing rules.
                builder.Append(commune.ToUpper());
            }
                

            // Null or whitespace-only parts are skipped, so three empty parts give an empty
            // string.
            AdresseComplete = builder.ToString();
        }

        #endregion MÉTHODES PROTÉGÉES

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
