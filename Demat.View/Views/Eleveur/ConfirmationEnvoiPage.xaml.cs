/*
 * Shows a confirmation page for a loading site and a removal slip, passing both to the page's view
 * model so its bindings can display them.
 */
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;

namespace Demat.View.Views.Eleveur
{
    [NavigationAttribute(NavigationType.PAGE)]
    public partial class ConfirmationEnvoiPage : ValderelContentPage, IConfirmationEnvoiView, IView
    {
        //##############   Constructeurs   ###############

        /// <summary>
        /// Constructeur de page. 
        /// Initialisation des composants de page.
        /// Définition du contexte d'affichage.
        /// </summary>
        /// <param name="site"></param>
        /// <param name="bon"></param>
        public ConfirmationEnvoiPage(ISiteChargement site, IBonEnlevement bon)
        {
            // Runs before the binding context is read, so any context set by the page markup is
            // already in place.
            InitializeComponent();
            var vm = BindingContext as ConfirmationEnvoiViewModel;
            // If the context is not a ConfirmationEnvoiViewModel, the cast yields null and both
            // arguments are ignored.
            if (vm != null)
            {
                vm.SiteChargement = site;
                vm.BonEnlevement = bon;
            }
        }

        /// <summary>
        /// Explicit interface member that forwards IView.EndEditAsync to the base page's
        /// implementation.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
