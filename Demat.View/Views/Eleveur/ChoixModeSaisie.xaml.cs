/*
 * Modal page that loads its XAML layout and passes the given loading site to its view model, if
 * the binding context is one.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Navigation;
using System.Threading.Tasks;
using Valderel.Core.Navigation;
using Demat.ViewModel;

namespace Demat.View.Views.Eleveur
{
    [Navigation(NavigationType.Modal)]
    public partial class ChoixModeSaisiePage : Controls.DematEleveurContentPage, IChoixModeSaisieView
    {
		public ChoixModeSaisiePage (ISiteChargement site)
		{
            InitializeComponent();
            // Read after InitializeComponent so any XAML-assigned context exists; otherwise the
            // site is silently dropped.
            var viewModel = BindingContext as ChoixModeSaisieViewModel;
            if (viewModel != null)
            {
                viewModel.SiteChargement = site;
            }
        }

        /// <summary>
        /// Satisfies IView by delegating to the page's own EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return EndEditAsync();
        }
    }
}
