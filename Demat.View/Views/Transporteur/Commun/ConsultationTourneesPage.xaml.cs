/*
 * Builds the tour-consultation page and, once its components are loaded, passes an optional tour
 * to its view model.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Demat.View.Views.Transporteur.Commun
{
    [Navigation(NavigationType.PopModal)]
    public partial class ConsultationTourneesPage : DematChauffeurContentPage, IConsultationTourneesView
    {
        public ConsultationTourneesPage() : this(null)
        {
        }

        public ConsultationTourneesPage(ITournee tournee)
        {
            this.Initialize(tournee);
        }

        private void Initialize(ITournee tournee)
        {
            this.InitializeComponent();

            // A null tournee fails the type test, so the parameterless constructor leaves the view
            // model's Tournee as it was.
            if (this.BindingContext is ConsultationTourneesViewModel m && tournee is ITournee)
                m.Tournee = tournee;
        }
        
        /// <summary>
        /// Routes the IView contract to the page's own EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync() => this.EndEditAsync();
    }
}
