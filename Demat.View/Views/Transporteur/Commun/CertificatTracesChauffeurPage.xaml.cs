/*
 * Modal Xamarin.Forms page that hands its tournee, etape and stage type to its view model once the
 * XAML is built, asks the view model to recheck validity on each text change, and clears the
 * entry_num_cert behaviors when the page goes away.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Chargement;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Transporteur.Commun
{
	[Navigation(NavigationType.Modal)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CertificatTracesChauffeurPage : DematChauffeurContentPage, ICertificatTracesChauffeurView
    {
        public CertificatTracesChauffeurPage(ITournee tournee, IEtape etape)
        {
            // The stage type comes from etape.Type here, so etape must not be null.
            this.Initialize(tournee, etape, etape.Type);
        }

        public CertificatTracesChauffeurPage(ITournee tournee, IEtape etape, TypeEtape typeEtape)
        {
            this.Initialize(tournee, etape, typeEtape);
        }

        private new void Initialize(ITournee tournee, IEtape etape, TypeEtape typeEtape, System.Type typeVuePrecedente = null)
        {
            this.InitializeComponent();

            // This runs after InitializeComponent so a view model set by the XAML is already in
            // place; any other binding context leaves these values unassigned.
            if (this.BindingContext is CertificatTracesChauffeurViewModel viewModel)
            {
                viewModel.Tournee = tournee;
                viewModel.Etape = etape;
                viewModel.TypeEtape = typeEtape;
            }
        }

        protected override void OnDisappearing()
        {
			base.OnDisappearing();

            // Nothing here reattaches these behaviors, so a page shown again keeps the entry
            // without them.
            entry_num_cert.Behaviors.Clear();
        }

        protected void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // This does nothing unless the binding context is this view model.
            if (this.BindingContext is CertificatTracesChauffeurViewModel viewModel)
            {
                viewModel.ControleValidite();
            }
        }
	}
}
