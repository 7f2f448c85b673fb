/*
 * View model for a home screen that exposes two bindable flags and two working commands. One
 * command returns to the previous view. The other asks the user to confirm logging out; on Yes it
 * clears the stored login identity and carrier in the settings service and opens the auditor
 * connection view. Opening the view adds nothing beyond the base class handling.
 */
using System.Windows.Input;
using Demat.Business.BusinessService;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;

namespace Demat.ViewModel.ViewModels.BEEP
{
    public class BeepHomeViewModel : DematViewModelBase
    {
        #region Properties

        /// <summary>
        /// Backing field for NoItems, written only through Set in the property setter.
        /// </summary>
        private bool _noItems;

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
        public BeepHomeViewModel()
        {
            // Returns to whatever view preceded this one in the navigation history.
            AccueilCommand = new RelayCommand(() =>
            {
                NavigationService.GoBack();
            });

            DeconnecterCommand = new RelayCommand(async () =>
            {
                // Only a Yes answer logs out; any other result leaves the settings untouched and
                // the user stays on this view.
                if (await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.QuestionDeconnexionAuditeur,
                        Resources.Avertissement )== QuestionResult.Yes)
                {
                    // All four stored values are cleared before navigating, so the connection view
                    // opens after they are already null.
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
        /// Contains no await, so the method runs synchronously and only delegates to the base
        /// implementation.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
        }

        #endregion
    }
}
