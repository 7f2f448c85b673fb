/*
 * Builds the unloading-information page from its compiled XAML and hands the given tournee and
 * etape to its view model, so the view model gets its data from the constructor rather than
 * through binding.
 */
using Demat.ViewModel.ViewModels.Transporteur.Dechargement;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.ViewModel;
using Demat.Business.BusinessObject.Interface;

namespace Demat.View.Views.Transporteur.Dechargement
{
    /// <summary>
    /// Page informations de déchargement.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.Page)]
    public partial class InformationsDechargementParChauffeurPage : IInformationsDechargementParChauffeurView
    {
        #region Constructeur

        /// <summary>
        /// Constructeur
        /// </summary>
        public InformationsDechargementParChauffeurPage(ITournee tournee, IEtape etape)
        {
            this.InitializeComponent();
            // The binding context is read only after InitializeComponent has built the page; a
            // context that is null or of another type yields null here.
            var viewModel = this.BindingContext as InformationsDechargementParChauffeurViewModel;
            if (viewModel != null)
            {
                // When there is no matching view model, tournee and etape are not stored anywhere
                // on the page.
                viewModel.Tournee = tournee;
                viewModel.Etape = etape;
            }
           
        }

        #endregion Constructeur
	}
}
