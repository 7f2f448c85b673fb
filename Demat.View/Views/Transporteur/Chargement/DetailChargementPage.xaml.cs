/*
 * Page for the loading step: each constructor forwards the tour, step and step type to Initialize,
 * which builds the XAML and copies them onto the view model held in BindingContext.
 */
#region

using Demat.View.Controls;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Chargement;
using Valderel.Core.Forms.Extensions;
using Valderel.Core.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Valderel.Core.Forms.Navigation;

#endregion

namespace Demat.View.Views.Transporteur.Chargement
{
    /// <summary>
    /// Chargement page view used to input all details of chargement step
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(Valderel.Core.Forms.Navigation.NavigationType.Child)]
	public partial class DetailChargementPage : IDetailChargementView
	{
		public DetailChargementPage (ITournee tournee, IEtape etape)
		{
		    // The step type comes from etape itself, so etape must not be null here.
		    Initialize(tournee, etape, etape.Type);
        }

        public DetailChargementPage(ITournee tournee, IEtape etape, TypeEtape typeEtape)
        {
            Initialize(tournee, etape, typeEtape);
        }


        public void Initialize(ITournee tournee, IEtape etape, TypeEtape typeEtape)
        {
            InitializeComponent();
            // The context is read after InitializeComponent; the cast yields null if it is absent
            // or of another type, and the three values are then dropped.
            var dataContext = this.BindingContext as DetailChargementViewModel;

            if (dataContext != null)
            {
                dataContext.Tournee = tournee;
                dataContext.Etape = etape;
                dataContext.TypeEtape = typeEtape;
            }
           
        }

        /// <summary>
        /// Explicit IView implementation that forwards to the base page's EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
