/*
 * Code-behind for a driver profile page, shown with slide navigation, that loads its XAML layout
 * and passes IView end-of-edit requests to the base page.
 */
using System.Threading.Tasks;
using Demat.View.Controls;
using Demat.ViewModel;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Xamarin.Forms;

namespace Demat.View.Views.Transporteur.Commun
{
    [Navigation(NavigationType.Slide)]
    public partial class GestionProfilChauffeurPage : DematChauffeurContentPage, IGestionProfilChauffeurView, IView
    {
        public GestionProfilChauffeurPage()
        {
            // Builds the controls declared in the XAML.
            this.InitializeComponent();
        }

        /// <summary>
        /// Callers going through IView reach the inherited EndEditAsync here.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
