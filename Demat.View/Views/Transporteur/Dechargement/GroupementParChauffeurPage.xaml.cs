/*
 * Builds the page's XAML, then hands the given tournee and etape to the
 * GroupementParChauffeurViewModel in its BindingContext; the view interface's edit and storyboard
 * calls return already completed tasks without doing any work.
 */
using Demat.ViewModel;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.Forms.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Valderel.Core.Navigation;
using Demat.ViewModel.ViewModels.Transporteur.Dechargement;
using Plugin.Connectivity;

namespace Demat.View.Views.Transporteur.Dechargement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.CleanStack)]
    public partial class GroupementParChauffeurPage : IGroupementParChauffeurView
    {
        public GroupementParChauffeurPage(ITournee tournee, IEtape etape)
        {
            InitializeComponent();
            // If the BindingContext is absent or of another type after InitializeComponent,
            // tournee and etape are dropped without any error.
            GroupementParChauffeurViewModel vm = base.BindingContext as GroupementParChauffeurViewModel;
            if (vm != null)
            {
                vm.Tournee = tournee;
                vm.Etape = etape;
            }
        }

        public Task EndEditAsync()
        {
            // Callers awaiting this continue at once, since the returned task is already complete.
            return Task.FromResult(0);
        }

        public Task PlayStoryboardAsync(string storyboardName)
        {
            return Task.FromResult(0);
        }
    }
}
