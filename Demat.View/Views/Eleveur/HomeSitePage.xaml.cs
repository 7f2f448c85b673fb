/*
 * Modal page that passes a loading site, and optionally a forced flag, to the view model its XAML
 * sets as binding context.
 */
namespace Demat.View.Views.Eleveur
{
    using Demat.Business.BusinessObject.Interface;
    using Demat.View.Controls;
    using Demat.ViewModel.ViewModels.Eleveur;
    using Valderel.Core.Forms.Navigation;
    using Valderel.Core.Navigation;
    using System.Threading.Tasks;

    [Navigation(Valderel.Core.Forms.Navigation.NavigationType.Modal)]
    public partial class HomeSitePage : DematEleveurContentPage, Demat.ViewModel.IHomeSiteView, IView
    {

        public HomeSitePage(ISiteChargement site)
		{
			// Must run before the cast, because the view model is read from the binding context
			// that the XAML sets up.
			InitializeComponent();

			var vm = BindingContext as DematEleveurViewModelBase;
			// If the context is not that view model type, the site is silently not stored.
			if (vm != null)
				vm.SiteChargement = site;
		}

		public HomeSitePage(ISiteChargement site, bool majBonEnlevementForcee)
		{
			InitializeComponent();

			// This overload needs HomeSiteViewModel itself; any other context leaves both values
			// unset.
			var vm = BindingContext as HomeSiteViewModel;
			if (vm != null)
			{
				vm.SiteChargement = site;
				vm.MajBonEnlevementForcee = majBonEnlevementForcee;
			}
		}

		Task IView.EndEditAsync()
		{
			// Calls through IView reach the base page's end-edit logic.
			return base.EndEditAsync();
		}
	}
}
