/*
 * Lets the signed-in driver see their identifier and change the password kept in SettingsService.
 * On opening, the identifier is read from SettingsService and the password field is pre-filled
 * with the decrypted stored value. ValiderCommand validates the entry, stores the trimmed value
 * encrypted in SettingsService, shows a confirmation and returns to the driver home view.
 */
namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    using System;
    using System.Threading.Tasks;
    using static Demat.Business.BusinessService.BusinessServices;
    using Business.Helpers;
    using Business.WebService;
    using Demat.ViewModel.ValidationSaisie;
    using Valderel.Core.Exceptions;
    using Valderel.Core.Navigation;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System.Windows.Input;
    using Properties;
    using Business.BusinessService.Interface;

    public class GestionProfilChauffeurViewModel : DematChauffeurViewModelBase
    {

        #region Fields

        private string _identifiant;

        private ValidationSaisieTexte _motPasse;

        #endregion Fields

        #region Constructors

        public GestionProfilChauffeurViewModel()
        {
            this.ValiderCommand = new RelayCommand(async () => await this.ModifierMotPasseAsync());
        }

        #endregion Constructors

        #region Properties

        public string Identifiant
        {
            get
            {
                return _identifiant;
            }
            set
            {
                this.Set(() => this.Identifiant, ref this._identifiant, value);
            }
        }

        public ValidationSaisieTexte MotPasse
        {
            get
            {
                return _motPasse;
            }
            set
            {
                this.Set(() => this.MotPasse, ref this._motPasse, value);
            }
        }

        public ICommand ValiderCommand { get; private set; }
        
        #endregion Properties

        #region Methods
        
        public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            this.Identifiant = SettingsService.Identifiant;
            // MaxLength 150 bounds the entry that ValiderValeurSaisie checks. A new
            // ValidationSaisieTexte is built on every opening, so edits from an earlier visit are
            // discarded.
            this.MotPasse = new ValidationSaisieTexte
            {
                MaxLength = 150,
                ValeurSaisie = CryptographyUtils.Decrypt(SettingsService.Password)
            };
        }


        #endregion Methods

        #region Commands

        protected override void AllerPagePrecedente()
        {
            // Returns home with false as the last argument, whereas a successful password change
            // passes true.
            this.NavigationService.Navigate(typeof(IHomeChauffeurView), false, false);
        }

        private async Task ModifierMotPasseAsync()
        {
            // Invalid input stops here, with no save, message or navigation.
            if (this.MotPasse.ValiderValeurSaisie())
            {
                try
                {
                    // Surrounding spaces are dropped, so an entry of "  abc " is stored as "abc";
                    // the cast expects ValeurSaisie to hold a string.
                    var nouveauMotPasse = ((string)this.MotPasse.ValeurSaisie).Trim();

                        // Encrypted before storage, matching the Decrypt call that pre-fills the
                        // field when the view opens.
                        SettingsService.Password = CryptographyUtils.Encrypt(nouveauMotPasse);

                    await MessageService.Instance.DisplayInfoMessageAsync(Resources.ModificationMotPasseReussi, Resources.Confirmation);
                    this.NavigationService.Navigate(typeof(IHomeChauffeurView), false, true);
                }
                catch (WebServiceException ex)
                {
                    // A WebServiceException shows its message and keeps the user on this view.
                    await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
                }
            }
        }

        #endregion Commands

    }

}
