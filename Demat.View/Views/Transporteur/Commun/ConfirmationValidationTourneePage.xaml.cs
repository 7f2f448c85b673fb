/*
 * A page declared for modal navigation that passes the tour it is built with to its binding
 * context's view model.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Transporteur.Commun
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.Modal)]
    public partial class ConfirmationValidationTourneePage : ValderelContentPage, IConfirmationValidationTourneeView
    {
        public ConfirmationValidationTourneePage(ITournee tournee)
        {
            InitializeComponent();

            // The as-cast gives null when the binding context is missing or of another type.
            var viewModel = BindingContext as ConfirmationValidationTourneeViewModel;

            // In that null case the tour is dropped without any error.
            if (viewModel != null)
            {
                viewModel.Tournee = tournee;
            }
        }
    }
}
