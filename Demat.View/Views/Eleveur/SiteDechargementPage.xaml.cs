/*
 * Page that hands an ISiteChargement and an optional IBonEnlevement to the view model in its
 * BindingContext.
 */
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Eleveur
{
    [NavigationAttribute(NavigationType.Modal)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SiteDechargementPage : ISiteDechargementView, IView
    {
        /// <summary>
        /// Chains to the two-argument constructor with no IBonEnlevement, so the view model's
        /// BonEnlevement is set to null.
        /// </summary>
        public SiteDechargementPage(ISiteChargement site)
            : this(site, null)
        {
        }

        public SiteDechargementPage(ISiteChargement site, IBonEnlevement bon)
        {
            InitializeComponent();

            // Runs after InitializeComponent; if BindingContext is not a
            // SiteDechargementViewModel, site and bon are dropped without error.
            if (BindingContext is SiteDechargementViewModel sdvm)
            {
                sdvm.SiteChargement = site;
                sdvm.BonEnlevement = bon;
            }
        }

        /// <summary>
        /// Explicit IView implementation that forwards to the base page's EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
