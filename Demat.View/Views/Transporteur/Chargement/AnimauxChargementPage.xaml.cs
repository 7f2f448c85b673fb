/*
 * Builds the page from its XAML and hands the tournee, etape and step type to the
 * AnimauxChargementViewModel found in BindingContext. Both constructors end up in Initialize. Each
 * switch toggle asks that view model to validate the entry, and the IView end-of-edit call is
 * passed on to the page's own EndEditAsync.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Demat.ViewModel.ViewModels.Transporteur.Chargement;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Demat.ViewModel;

namespace Demat.View.Views.Transporteur.Chargement
{
    [NavigationAttribute(NavigationType.DirectFull)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnimauxChargementPage : DematChauffeurContentPage, IAnimauxChargementView
    {

        public AnimauxChargementPage(ITournee tournee, IEtape etape)
        {
            // The step type comes from etape.Type, so etape must not be null here.
            Initialize(tournee, etape, etape.Type);
        }

        public AnimauxChargementPage(ITournee tournee, IEtape etape, TypeEtape typeEtape)
        {
            Initialize(tournee, etape, typeEtape);
        }

        public void Initialize(ITournee tournee, IEtape etape, TypeEtape typeEtape)
        {
            InitializeComponent();

            // This runs after InitializeComponent, so any binding context the XAML sets is already
            // in place. Any other context type silently skips the assignments.
            AnimauxChargementViewModel vm = BindingContext as AnimauxChargementViewModel;
            if (vm != null)
            {
                vm.Tournee = tournee;
                vm.Etape = etape;
                vm.TypeEtape = typeEtape;
            }
        }

        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            AnimauxChargementViewModel vm = BindingContext as AnimauxChargementViewModel;
            if (vm != null)
            {
                // This runs on every toggle, on or off.
                vm.ValiderSaisie();
            }
        }

        Task IView.EndEditAsync()
        {
            return EndEditAsync();
        }
    }
}
