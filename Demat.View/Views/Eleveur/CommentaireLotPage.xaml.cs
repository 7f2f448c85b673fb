/*
 * Modal page that hands the loading site and removal voucher it is built with to its view model,
 * and routes the view interface's end-edit call to the base page.
 */
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Demat.Business.BusinessObject.Interface;

namespace Demat.View.Views.Eleveur
{
	[NavigationAttribute(Valderel.Core.Forms.Navigation.NavigationType.Modal)]
	public partial class CommentaireLotPage : Controls.DematEleveurContentPage, ICommentaireLotView
	{
		public CommentaireLotPage(ISiteChargement site, IBonEnlevement bon)
		{
			InitializeComponent();

			// Read after InitializeComponent so any binding context it sets is present; a context
			// of another type casts to null, and the site and voucher are then not stored.
			var vm = BindingContext as CommentaireLotViewModel;

			if (vm != null)
			{
				vm.SiteChargement = site;
				vm.BonEnlevement = bon;
			}
		}

		/// <summary>
		/// Explicit interface implementation that delegates to the base page's EndEditAsync.
		/// </summary>
		Task IView.EndEditAsync()
		{
			return base.EndEditAsync();
		}
	}
}
