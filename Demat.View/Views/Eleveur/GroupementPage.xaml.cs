/*
 * Page that loads its XAML, then hands the site and bon it receives to its binding context when
 * that context is a GroupementViewModel.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Eleveur
{
	[Navigation(NavigationType.Standard)]
	public partial class GroupementPage : IGroupementView
	{
		public GroupementPage(ISiteChargement site, IBonEnlevement bon)
		{
			InitializeComponent();

			// A null or differently typed binding context leaves both values unset without any
			// error.
			var	vm = BindingContext as GroupementViewModel;
			if (vm != null)
			{
				vm.SiteChargement = site;
				vm.BonEnlevement = bon;
			}
		}
	}
}
