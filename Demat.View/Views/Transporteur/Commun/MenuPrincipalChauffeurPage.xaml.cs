/*
 * Driver main menu page, shown as a modal that cannot be closed. Both constructors run Initialize,
 * which loads the XAML, shows an image as the navigation bar title and hands the tour, plus the
 * truck if given, to the view model.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Transporteur.Commun {
    [Navigation(Valderel.Core.Forms.Navigation.NavigationType.ModalNonCloseable)]
    public partial class MenuPrincipalChauffeurPage : ValderelContentPage, IMenuPrincipalChauffeurView {
        public MenuPrincipalChauffeurPage(ITournee tournee)
        {
            Initialize(tournee);
        }
        public MenuPrincipalChauffeurPage(ITournee tournee, ICamion camion)
        {
            Initialize(tournee, camion);
        }

        private void Initialize(ITournee tournee, ICamion camion = null)
        {
            InitializeComponent();

            Image navigationImage = new Image();
            navigationImage.Source = "PigConnect";
            navigationImage.VerticalOptions = LayoutOptions.CenterAndExpand;
            navigationImage.HeightRequest = 50;
            navigationImage.HorizontalOptions = LayoutOptions.Start;
            NavigationPage.SetTitleView(this, navigationImage);

            // InitializeComponent has to run first. If the binding context is missing or of
            // another type, the tournee and camion are dropped without error.
            MenuPrincipalChauffeurViewModel viewModel = this.BindingContext as MenuPrincipalChauffeurViewModel;
            if (viewModel != null)
            {
                viewModel.Tournee = tournee;
                // A null camion leaves the view model's current Camion as it is, rather than
                // clearing it.
                if (camion != null)
                {
                    viewModel.Camion = camion;
                }
            }
        }

        /// <summary>
        /// Callers using IView get the base page's EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
