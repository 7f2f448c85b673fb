/*
 * Form page for a bon d'enlèvement. Its view model is built first, optionally from a bon to
 * duplicate. The hardware back button is handed to the view model's check for a bon en cours.
 */
using Demat.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Valderel.Core.Forms;
using Demat.Common.Enums;
using Demat.Common.DomainOjects;
using Demat.Business;
using Valderel.Core.Forms.DependencyServices.InterfaceDependency;
using Demat.Common.Collections;
using Plugin.Connectivity;
using Demat.View.Services;
using Demat.Common;
using Rg.Plugins.Popup.Services;
using Valderel.Core.Mobile;

namespace Demat.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BonEnlevementFormPage : ContentPage
    {
        public BonEnlevementFormPage(BonEnlevement bonEnlevementADupliquer = null)
        {
            // Set before InitializeComponent, so the view model already exists when the XAML is
            // loaded.
            this.BonEnlevementFormPageVM = new BonEnlevementFormPageViewModel(bonEnlevementADupliquer);
            InitializeComponent();
        }

        #region Event Handlers

        protected override bool OnBackButtonPressed()
        {
            this.BonEnlevementFormPageVM.CheckIfExistBonEnlevementEnCours();
            // Returning true marks the press as handled, so Xamarin.Forms does not pop the page
            // itself.
            return true;

        }        

        #endregion Event Handlers

    }
}
