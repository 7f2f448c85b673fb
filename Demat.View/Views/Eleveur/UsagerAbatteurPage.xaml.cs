/*
 * Passes the site, bon and isNextPage arguments into the page's view model, and exposes the base
 * EndEditAsync through the view interface.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;

namespace Demat.View.Views.Eleveur
{
	[NavigationAttribute(NavigationType.Animate)]
	public partial class UsagerAbatteurPage : Demat.View.Controls.DematEleveurContentPage, IUsagerAbatteurView
	{
		public UsagerAbatteurPage (ISiteChargement site, IBonEnlevement bon, bool isNextPage)
		{
			InitializeComponent ();

			// This is read after InitializeComponent; if BindingContext is null or another type,
			// the three arguments are dropped.
			UsagerAbatteurViewModel viewModel = BindingContext as UsagerAbatteurViewModel;
			if (viewModel != null)
			{
				viewModel.SiteChargement = site;
				viewModel.BonEnlevement = bon;
				viewModel.IsNextPage = isNextPage;
			}
		}

		/// <summary>
		/// Forwards to the base page's EndEditAsync.
		/// </summary>
		Task IView.EndEditAsync()
		{
			return base.EndEditAsync();
		}
	}
}
