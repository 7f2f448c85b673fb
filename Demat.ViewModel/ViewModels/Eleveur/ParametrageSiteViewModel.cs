using Demat.Business;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    /// <summary>
    /// ViewModel de la vue paramètrage du site.
    /// </summary>
    public class ParametrageSiteViewModel : DematEleveurViewModelBase
    {
        #region Properties

        private ValidationSaisieTexte _motPasse;
        /// <summary>
        /// Mot de passe de sécurité.
        /// </summary>
        public ValidationSaisieTexte MotPasse
        {
            get
            {
                return this._motPasse;
            }
            set
            {
                Set<ValidationSaisieTexte>(ref this._motPasse, value, false);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Cette commande est déclenchée lorsque l'utilisateur appuie sur le bouton valider de l'écran de parametrage de site.
        /// </summary>
        public ICommand ModifierMotPasseCommand { get; private set; }

        /// <summary>
        /// Cette commande est déclenchée lorsque l'utilisateur valider la suppression du site.
        /// </summary>
        public ICommand SupprimerSiteCommand { get; private set; }

        /// <summary>
        /// Cette commande est déclenchée lorsque l'utilisateur appuie sur le bouton d'aide.
        /// </summary>
        public ICommand AideCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructeur.
        /// </summary>
        public ParametrageSiteViewModel()
            : base()
        {
            // The back button goes to the home screen rather than the previous view.
            base.BackButtonCommand = this.AccueilCommand;

            // The asynchronous work is awaited inside the command's lambda, so exceptions not
            // caught by the called method surface from that lambda rather than from Execute.
            this.ModifierMotPasseCommand = new RelayCommand(async () =>
            {
                await this.ModifierMotPasseAsync();
            }, false);

            this.SupprimerSiteCommand = new RelayCommand(async () =>
            {
                await this.SupprimerSiteAsync();
            }, false);

            this.AideCommand = new RelayCommand(async () =>
            {
                await MessageService.Instance.DisplayMessageAsync(Resources.AideMotPasseSite, Resources.Aide);
            }, false);
        }

        #endregion

        #region ViewModelBase

        /// <summary>
        /// Permet de réaliser une action au chargement de la vue.
        /// </summary>
        /// <param name="view">Vue courante.</param>
        public override void OnViewOpened(Valderel.Core.Navigation.IView view)
        {
            // The input is rebuilt on every opening of the view, so the field always shows the
            // currently stored password, decrypted, rather than an unsaved earlier entry.
            base.OnViewOpened(view);

            // Initialisation des saisies.
            this.MotPasse = new ValidationSaisieTexte()
            {
                MaxLength = 150,
                ValeurSaisie = CryptographyUtils.Decrypt(this.SiteChargement.Password)
            };
        }

        #endregion

        #region Methods

        #region Commands

        /// <summary>
        /// Réalise la modification du mot de passe d'accès au site de chargement.
        /// </summary>
        /// <returns>Tâche de modification du mot de passe d'accès au site de chargement.</returns>
        private async Task ModifierMotPasseAsync()
        {
            // Nothing is saved, encrypted or synchronised unless the input passes validation,
            // including the 150-character limit set when the view opens.
            if (this.MotPasse.ValiderValeurSaisie())
            {
                try
                {
                    // Mise à jour du mot de passe d'accès au site.
                    this.SiteChargement.Password = CryptographyUtils.Encrypt(((string)this.MotPasse.ValeurSaisie).Trim());

                    // Enregistrement du site.
                    await BusinessServices.SiteChargementService.SaveAsync(this.SiteChargement);

                    // Message de modification réussi
                    await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Resources.ModificationMotPasseSiteReussi, this.SiteChargement.IDM), Resources.Confirmation);

                    // Une fois le mot de passe mis à jour, dès quel parte vers un cyle de synchronisation des données afin que le site recalcule les éléments qui
                    // en ont besoin.
                    var nbDonnees = await BusinessServices.SiteChargementService.GetCountAsync();
                    // With exactly one stored site, the breeder-wide synchronisation runs for that
                    // site alone; with several sites, only the current site is synchronised so the
                    // others are left untouched.
                    if (nbDonnees == 1)
                    {
                        await BusinessServices.SyncService.SynchronizeEleveurAsync(new List<ISiteChargement>() { this.SiteChargement }, true, false, this);
                    }
                    else
                    {
                        await BusinessServices.SyncService.SynchronizeSiteAsync(this.SiteChargement, this);
                    }

                    // Navigation vers la page d'accueil.
                    this.NavigationService.Navigate(typeof(IHomeEleveurView), false);
                }
                catch (WebServiceException webex)
                {
                    // Web-service and business errors are shown to the user and leave the screen
                    // open; because navigation home comes last in the try block, a failure after
                    // saving keeps the user here even though the new password is already stored.
                    await MessageService.Instance.DisplayInfoMessageAsync(webex.Message, Resources.Erreur);
                }
                catch (Valderel.Core.Exceptions.BusinessException bEx)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(bEx.Message, Resources.Erreur);
                }
            }
        }

        /// <summary>
        /// Réalise la suppression du site courant suite à la validation de l'utilisateur.
        /// </summary>
        /// <returns>Tâche de de suppression du site courant.</returns>
        private async Task SupprimerSiteAsync()
        {
            // On demande confirmation de la suppression du site.
            var serviceMessages = MessageService.Instance;
            // Deletion only proceeds on an explicit Yes; any other answer leaves the site and the
            // screen unchanged.
            var reponse = await serviceMessages.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionSite, Resources.ConfirmationSuppression);

            // S'il faut supprimer le site une fois la confirmation reçue.
            if (reponse == QuestionResult.Yes)
            {
                // Deletion is by identifier and has no error handling here, so a failure
                // propagates out of the command and the navigation home is skipped.
                await BusinessServices.SiteChargementService.DeleteByIDAsync(this.SiteChargement.ID);

                // Retour sur la page d'accueil.
                this.NavigationService.Navigate(typeof(IHomeEleveurView), false);
            }
        }

        #endregion

        #endregion
    }
}
