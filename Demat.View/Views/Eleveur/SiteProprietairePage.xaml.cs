/*
 * Modal page that passes an ISiteChargement, an optional IBonEnlevement and a next-page flag to
 * its view model.
 */
using System.Threading.Tasks;

using Xamarin.Forms;

using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.ViewModels.Eleveur;
using Demat.ViewModel;
using Valderel.Core.Forms.Navigation;


namespace Demat.View.Views.Eleveur
{
	[Navigation(NavigationType.Modal)]
	public partial class SiteProprietairePage : Controls.DematEleveurContentPage, ISiteProprietaireView, Valderel.Core.Navigation.IView
	{
        /// <summary>
        /// Defaults to no IBonEnlevement and false.
        /// </summary>
        public SiteProprietairePage(ISiteChargement site) :
            this(site, null, false)
        {
        }

        public SiteProprietairePage(ISiteChargement site, IBonEnlevement bon, bool isNextPage)
        {
            InitializeComponent();

            // Reads the context set by InitializeComponent; if it is not a
            // SiteProprietaireViewModel, the arguments are silently ignored.
            var context = BindingContext as SiteProprietaireViewModel;
            if (context != null)
            {
                context.BonEnlevement = bon;
                context.SiteChargement = site;
                context.IsNextPage = isNextPage;
            }
        }

        /// <summary>
        /// Explicit IView implementation forwarding to the base page's EndEditAsync.
        /// </summary>
        Task Valderel.Core.Navigation.IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
	}
}
