/*
 * Code-behind for a popup page that loads its XAML, then passes the given site to the view model
 * that the XAML set as binding context.
 */
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.ViewModel.ViewModels.Eleveur;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.View.Controls;

namespace Demat.View.Views.Eleveur
{
    [Navigation(Valderel.Core.Forms.Navigation.NavigationType.Popup)]
    public partial class ParametrageSitePage : DematEleveurContentPage, IParametrageSiteView
    {
        public ParametrageSitePage(ISiteChargement site)
        {
            InitializeComponent();

            // If the XAML leaves no binding context or one of another type, the site is silently
            // not assigned.
            var siteViewModel = this.BindingContext as ParametrageSiteViewModel;
            if (siteViewModel != null)
                siteViewModel.SiteChargement = site;
        }
    }
}
