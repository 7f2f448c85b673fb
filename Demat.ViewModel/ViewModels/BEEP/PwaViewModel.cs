/*
 * Backs a screen with the same shape as the BEEP home view model: two bindable flags, a back
 * command and a confirmed logout command. Logging out happens only after the user confirms, and it
 * resets the stored login identity and carrier before going to the auditor connection view. The
 * open-view hook only forwards to the base class.
 */
using System.Windows.Input;
using Demat.Business.BusinessService;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;

namespace Demat.ViewModel.ViewModels.BEEP
{
    public class PwaViewModel : DematViewModelBase
    {
        #region Properties

        private bool _noItems;

        /// <summary>
        /// Backing field for IsViewVisible, changed only through Set in the property setter.
        /// </summary>
        private bool _isViewVisible;

        /// <summary>
        /// Commande pour ajouter au BEEP
        /// </summary>
        public ICommand AddNewItemCommand { get; }

        public ICommand LogoutCommand { get; }

        /// <summary>
        /// Commande pour sélectionner un produit dans la liste
        /// </summary>
        public ICommand SelectedCommand { get; }

        public ICommand DeconnecterCommand { get; private set; }

        public bool NoItems
        {
            get => _noItems;
            set => Set(ref _noItems, value);
        }

        public bool IsViewVisible
        {
            get => _isViewVisible;
            set => Set(ref _isViewVisible, value);
        }

        #endregion

        #region Constructors
        public PwaViewModel()
        {
            // Navigates back one step in the navigation history.
            AccueilCommand = new RelayCommand(() =>
            {
                NavigationService.GoBack();
            });

            DeconnecterCommand = new RelayCommand(async () =>
            {
                // The question uses the same resource texts as the home screen; answers other than
                // Yes do nothing.
                if (await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.QuestionDeconnexionAuditeur,
                       Resources.Avertissement) == QuestionResult.Yes)
                {
                    // Identity, password, approval number and carrier are nulled before
                    // navigation, so the next view finds no stored login.
                    BusinessServices.SettingsService.Identifiant = null;
                    BusinessServices.SettingsService.Password = null;
                    BusinessServices.SettingsService.NumeroAgrement = null;
                    BusinessServices.SettingsService.Transporteur = null;  
                    NavigationService.Navigate(typeof(IConnexionAuditeurView));
                }
            });
        }


        #endregion

        #region Methods

        /// <summary>
        /// No await inside; it only calls the base handler.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

        }

        #endregion
    }
}
