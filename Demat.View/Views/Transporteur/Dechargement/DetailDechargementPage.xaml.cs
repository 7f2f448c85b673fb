/*
 * Modal page for the unloading step: it hands the tour and step to its XAML-provided view model,
 * records the truck-empty choice from its buttons and exposes the page's end-of-edit to navigation
 * through IView.
 */
#region

using System;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Dechargement;
using Valderel.Core.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Valderel.Core.Forms.Navigation;

#endregion

namespace Demat.View.Views.Transporteur.Dechargement
{
    /// <summary>
    /// Détail de l'étape de déchargement : camion vide ou non, date du déchargement, commentaire et photo.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(Valderel.Core.Forms.Navigation.NavigationType.Modal)]
    public partial class DetailDechargementPage : IDetailDechargementView
    {
        public DetailDechargementPage(ITournee tournee, IEtape etape)
        {
            // Le contexte vient du ViewModelLocator déclaré dans le XAML.
            InitializeComponent();
            // If the XAML context is not a DetailDechargementViewModel, the tour and step are
            // silently dropped.
            var dataContext = this.BindingContext as DetailDechargementViewModel;

            if (dataContext != null)
            {
                dataContext.Tournee = tournee;
                dataContext.Etape = etape;
            }
        }

        private void CamionVide_Clicked(object sender, EventArgs e)
        {
            var dataContext = this.BindingContext as DetailDechargementViewModel;
            if (dataContext != null)
            {
                // Any button wired here other than btn_camion_vide sets CamionVide to false.
                dataContext.CamionVide = sender == btn_camion_vide;
            }
        }

        /// <summary>
        /// Explicit IView member forwarding to the base page's EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
