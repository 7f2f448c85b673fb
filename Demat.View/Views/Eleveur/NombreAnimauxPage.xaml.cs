/*
 * Modal page that passes an ISiteChargement and IBonEnlevement to the view model set as its
 * BindingContext, and forwards IView.EndEditAsync to the base page.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Demat.ViewModel;
using System.Threading.Tasks;

namespace Demat.View.Views.Eleveur
{
    [Navigation(NavigationType.Modal)]
    public partial class NombreAnimauxPage : INombreAnimauxView, IView
    {
        public NombreAnimauxPage(ISiteChargement site, IBonEnlevement bon)
        {
            InitializeComponent();

            // This is read after InitializeComponent loads the XAML; if the BindingContext is null
            // or another type, site and bon go unused.
            var viewModel = BindingContext as NombreAnimauxViewModel;
            if (viewModel != null)
            {
                viewModel.SiteChargement = site;
                viewModel.BonEnlevement = bon;
            }
        }

        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
