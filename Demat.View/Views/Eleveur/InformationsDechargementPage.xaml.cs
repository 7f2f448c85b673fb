/*
 * Code-behind for a page that takes a site and a voucher in its constructor and passes them to the
 * view model found in its binding context.
 */
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Eleveur
{
    [NavigationAttribute(Valderel.Core.Forms.Navigation.NavigationType.Page | Valderel.Core.Forms.Navigation.NavigationType.NavBarPage)]
	public partial class InformationsDechargementPage : DematEleveurContentPage, IInformationsDechargementView
	{
        public InformationsDechargementPage(Demat.Business.BusinessObject.Interface.ISiteChargement site,Demat.Business.BusinessObject.Interface.IBonEnlevement bon)
		{
			InitializeComponent();

            // The binding context is read after InitializeComponent; if it is not an
            // InformationsDechargementViewModel, the as-cast yields null and site and bon are
            // never stored.
            InformationsDechargementViewModel viewModel = (this.BindingContext as InformationsDechargementViewModel);
            if (viewModel != null)
            {
                viewModel.SiteChargement = site;
                viewModel.BonEnlevement = bon;
            }
		}

        #region IView implementation

        /// <summary>
        /// Explicit IView member that delegates to the base page's EndEditAsync.
        /// </summary>
        Task Valderel.Core.Navigation.IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }

        #endregion
    }
}
