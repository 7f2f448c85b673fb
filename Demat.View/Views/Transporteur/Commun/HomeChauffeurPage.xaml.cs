/*
 * Builds the drivers' home page: all three constructors go through one initializer that loads the
 * XAML, adds a secondary toolbar item and hides the back button. When the binding context is a
 * HomeChauffeurViewModel, the initializer passes it the tour, the driver-change flag and the
 * previous view type. The toolbar item and the hardware back button both run that view model's
 * BackButtonCommand.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Transporteur.Commun
{
    /// <summary>
    /// La vue <see cref="HomeChauffeurPage"/> définit l'affichage de la page d'accueil pour les chauffeurs.        
    /// </summary>    
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.ClearNavigation)]
    public partial class HomeChauffeurPage : ValderelContentPage, IHomeChauffeurView
    {
        private ToolbarItem synchroToolbarItem;

        public HomeChauffeurPage(ITournee tournee)
        {
            Initialize(false, tournee);
        }

        public HomeChauffeurPage(ITournee tournee, Type typeVuePrecedente)
        {
            Initialize(false, tournee, typeVuePrecedente);
        }

        public HomeChauffeurPage(bool changementChauffeur)
        {
            Initialize(changementChauffeur);
        }

        private void Initialize(bool changementChauffeur, ITournee tournee = null, Type typeVuePrecedente = null)
        {
            InitializeComponent();
            synchroToolbarItem = new ToolbarItem
            {
                Order = ToolbarItemOrder.Secondary,
                Priority = 2,
                Icon = "home.png"
            };
            this.ToolbarItems.Add(synchroToolbarItem);

            NavigationPage.SetHasBackButton(this, false);
            // This check comes after InitializeComponent, so a context set by the XAML is already
            // present; if the context is another type, the arguments are dropped and the toolbar
            // item has no command.
            if (this.BindingContext is HomeChauffeurViewModel viewModel)
            {
                viewModel.ChangementChauffeur = changementChauffeur;
                viewModel.Tournee = tournee;
                viewModel.TypeVuePrecedente = typeVuePrecedente;
                synchroToolbarItem.Command = viewModel.BackButtonCommand;
            }
        }

        /// <summary>
        /// Returning true stops the platform from popping the page itself, and the command is
        /// queued on the main thread rather than run inside this callback.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (this.BindingContext is HomeChauffeurViewModel viewModel)
                {
                    viewModel.BackButtonCommand.Execute(null);
                }
            });
            return true;
        }

        /// <summary>
        /// Explicit interface implementation that only forwards to the base page's EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync() => base.EndEditAsync();

       
    }
}
