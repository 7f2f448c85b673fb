/*
 * Modal page that loads its XAML, then passes the constructor's site and bon to its binding
 * context when that context is an ICAViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Valderel.Core.Forms.Navigation;
using Valderel.Core.Forms.Extensions;

using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Demat.View.Effects;
using Demat.Business.BusinessObject.Interface;

namespace Demat.View.Views.Eleveur
{
	[Navigation(NavigationType.Modal)]
	public partial class ICAPage : DematEleveurContentPage, IICAView
	{
		/// <summary>
		/// Instancie l'ICA du bon d'enlèvement.
		/// </summary>
        public ICAPage (ISiteChargement site, IBonEnlevement bon)
		{
			InitializeComponent ();
            // This runs after InitializeComponent, so a context set in XAML is seen. A null or
            // other context leaves site and bon unassigned.
            var vm = BindingContext as ICAViewModel;
            if (vm != null)
            {
                vm.SiteChargement = site;
                vm.BonEnlevement = bon;
            }
		}
    }
}
