/*
 * Builds a modal page for a loading site and pickup note, handing both and the isNextPage flag to
 * its ContremarqueViewModel binding context once InitializeComponent has run.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
namespace Demat.View.Views.Eleveur
{
    [Navigation(NavigationType.ModalWithPush)]
    public partial class ContremarquePage : DematEleveurContentPage, IContremarqueView
    {
		public ContremarquePage(ISiteChargement site, IBonEnlevement bon) : this(site, bon, false)
		{
		}
		public ContremarquePage(ISiteChargement site, IBonEnlevement bon, bool isNextPage) : base()
		{
			InitializeComponent();
			// The as cast yields null when the binding context is missing or of another type, and
			// the three values are then dropped without error.
			ContremarqueViewModel vm = BindingContext as ContremarqueViewModel;
			if (vm != null)
            {
				vm.SiteChargement = site;
				vm.BonEnlevement = bon;
                vm.IsNextPage = isNextPage;
			}			
		}
    }
}
