/*
 * Modal page that passes the ISiteChargement and EtatBonEnlevement it is constructed with to its
 * DetailBonViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.View.Controls;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Demat.ViewModel;
using Demat.Business.BusinessObject.Interface;
using System.Threading.Tasks;

namespace Demat.View.Views.Eleveur
{
    [Navigation(NavigationType.Modal)]
    public partial class DetailBonPage : DematEleveurContentPage, IDetailBonView, IView
    {
        public DetailBonPage(ISiteChargement site, EtatBonEnlevement etat)
        {
            this.InitializeComponent();

            // This cast comes after InitializeComponent, which can set the binding context from
            // XAML; if the context is null or of another type, both arguments are dropped.
            var context = this.BindingContext as ViewModel.ViewModels.Eleveur.DetailBonViewModel;

            if (context != null)
            {
                context.SiteChargement = site;
                context.EtatBonEnlevement = etat;
            }
        }

        /// <summary>
        /// Explicit implementation that lets callers holding an IView reach the base class's
        /// EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
