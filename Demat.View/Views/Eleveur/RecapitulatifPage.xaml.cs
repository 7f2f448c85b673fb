/*
 * Modal page that builds its XAML layout, then passes the given ISiteChargement and IBonEnlevement
 * to its binding context if that is a RecapitulatifViewModel.
 */
using Valderel.Core.Forms.Navigation;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels;

using Xamarin.Forms;
using Demat.Business.BusinessObject;
using Demat.ViewModel.ViewModels.Eleveur;
using Demat.Business.BusinessObject.Interface;
using Valderel.Core;
using Valderel.Core.Forms;
using Demat.View.Controls;

namespace Demat.View.Views.Eleveur
{
    [NavigationAttribute(NavigationType.Modal)]
    public partial class RecapitulatifPage : DematEleveurContentPage, IRecapitulatifView
    {
        public RecapitulatifPage(ISiteChargement site, IBonEnlevement bon)
        {
            // Runs before BindingContext is read, so any context the XAML assigns is already in
            // place.
            InitializeComponent();
            // A missing or differently typed context gives null here, and both arguments are then
            // ignored without error.
            var vm = BindingContext as RecapitulatifViewModel;
            if (vm != null)
            {
                vm.SiteChargement = site;
                vm.BonEnlevement = bon;
            }
        }
    }
}
