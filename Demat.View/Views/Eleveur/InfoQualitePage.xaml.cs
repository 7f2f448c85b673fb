/*
 * Shows a modal page for entering quality information. Its constructor builds the XAML, then
 * passes the ISiteChargement and IBonEnlevement it receives to the InfoQualiteViewModel found in
 * its BindingContext. Calls made through IView to end editing are sent on to the base page.
 */
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Demat.ViewModel.ViewModels.Eleveur;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.ViewModel;

namespace Demat.View.Views.Eleveur
{
    /// <summary>                                                
    /// Affiche la page de saisie des infos qualité.
    /// </summary>
    [Navigation(NavigationType.Modal)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoQualitePage : Controls.DematEleveurContentPage, IInfoQualiteView
    {
        /// <summary>
        /// Initialise une instance de la classe <see cref="InfoQualitePage"/>.
        /// </summary>
        public InfoQualitePage(ISiteChargement site, IBonEnlevement bon)
        {
            this.InitializeComponent();

            // This runs after InitializeComponent so that any context declared in the XAML is
            // already set. If the context is null or another type, site and bon are dropped
            // without error.
            var vueModele = BindingContext as InfoQualiteViewModel;
            if (vueModele != null)
            {
                vueModele.SiteChargement = site;
                vueModele.BonEnlevement = bon;
            }
        }

        /// <summary>
        /// This explicit implementation is reached only through an IView reference, and it returns
        /// the base page's EndEditAsync task unchanged.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
