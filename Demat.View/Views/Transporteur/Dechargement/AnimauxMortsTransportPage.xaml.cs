/*
 * Loads the page's markup, then passes the given ITournee, and the IEtape when one is given, to
 * its binding context; both constructors share this setup.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Navigation;
using System.Threading.Tasks;

namespace Demat.View.Views.Transporteur.Dechargement
{
    [NavigationAttribute(NavigationType.Discret)]
    public partial class AnimauxMortsTransportPage : DematChauffeurContentPage, IAnimauxMortsTransportView, Valderel.Core.Navigation.IView
    {
        public AnimauxMortsTransportPage(ITournee tournee, IEtape etape)
        {
            Initialize(tournee, etape);
        }

        public AnimauxMortsTransportPage(ITournee tournee)
        {
            Initialize(tournee);
        }

        private void Initialize(ITournee tournee, IEtape etape = null)
        {
            InitializeComponent();

            // If the binding context is not a DematChauffeurViewModelBase, neither value is passed
            // on.
            if (BindingContext is DematChauffeurViewModelBase viewModel)
            {
                viewModel.Tournee = tournee;
                // A null stage leaves the view model's Etape unchanged rather than clearing it.
                if (etape != null)
                {
                    viewModel.Etape = etape;
                }
            }
        }
        /// <summary>
        /// Callers using Valderel.Core.Navigation.IView get the base page's EndEditAsync.
        /// </summary>
        Task Valderel.Core.Navigation.IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
