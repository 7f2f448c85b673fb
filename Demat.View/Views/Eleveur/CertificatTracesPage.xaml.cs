/*
 * Modal page that hands a loading site and a pickup slip to its view model and asks that view
 * model to recheck input validity whenever text changes. The view model comes from the binding
 * context set when the components are initialized. IView.EndEditAsync is forwarded to the base
 * page.
 */
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Xamarin.Forms;

namespace Demat.View.Views.Eleveur
{
    [NavigationAttribute(NavigationType.Modal)]
    public partial class CertificatTracesPage: DematEleveurContentPage, ICertificatTracesView, IView
    {
        #region constructeur

        public CertificatTracesPage(ISiteChargement site, IBonEnlevement bon)
        {
            InitializeComponent();
            // The cast has to come after InitializeComponent, which sets the binding context; if
            // the context is not this view model, site and bon are silently dropped.
            var viewModel = BindingContext as CertificatTracesViewModel;
            if (viewModel != null)
            {
                viewModel.SiteChargement = site;
                viewModel.BonEnlevement = bon;
            }
        }

        /// <summary>
        /// Reruns the view model's validity check on every text change, and does nothing when the
        /// binding context is a different type.
        /// </summary>
        protected void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = BindingContext as CertificatTracesViewModel;
            viewModel?.ControlerValiditeSaisie();
        }

        #endregion

        /// <summary>
        /// Explicit interface implementation that simply returns the base page's EndEditAsync task.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
