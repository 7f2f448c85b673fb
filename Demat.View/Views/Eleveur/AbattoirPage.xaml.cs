/*
 * Builds the page from its markup, then hands the ISiteChargement and IBonEnlevement passed to its
 * constructor to its AbattoirViewModel binding context.
 */
namespace Demat.View.Views.Eleveur
{
    using Valderel.Core.Forms.Navigation;

    using Demat.Business.BusinessObject.Interface;
    using Demat.View.Controls;

    using Demat.ViewModel;
    using Demat.ViewModel.ViewModels.Eleveur;

    [Navigation(NavigationType.Replace)]

    public partial class AbattoirPage : DematEleveurContentPage, IAbattoirView
    {
        public AbattoirPage(ISiteChargement site, IBonEnlevement bon)
        {
            InitializeComponent();

            // The cast gives null when the context is unset or of another type, and both arguments
            // are then ignored.
            var vm = BindingContext as AbattoirViewModel;
            if (vm != null)
            {
                vm.SiteChargement = site;
                vm.BonEnlevement = bon;
            }
        }
    }
}
