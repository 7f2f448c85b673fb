using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Xamarin.Forms;

namespace Demat.View.Views.Transporteur.Commun
{
    [Navigation(NavigationType.Root)]
    public partial class ConsultationValidationTourneePage : DematChauffeurContentPage, IConsultationValidationTourneeView, IView
    {
        /// <summary>
        /// Tournée.
        /// </summary>
        private ITournee _tournee;

        /// <summary>
        /// Tournée.
        /// </summary>
        public ITournee Tournee
        {
            get { return _tournee; }
            set { _tournee = value; }
        }

        /// <summary>Constructeur.</summary>
        /// <param name="tournee"></param>
        public ConsultationValidationTourneePage(ITournee tournee)
        {
            Initialize(tournee, null);
        }

        /// <summary>Constructeur.</summary>
        /// <param name="tournee"></param>
        /// <param name="typeVuePrecedente">If the construction is done for an already existing, we can set this property in order the ViewModel knows a view can be poped</param>
        public ConsultationValidationTourneePage(ITournee tournee, System.Type typeVuePrecedente)
        {
            Initialize(tournee, typeVuePrecedente);
            _tournee = tournee;
        }

        /// <summary>Initialise la page.</summary>
        /// <param name="tournee"></param>
        /// <param name="typeVuePrecedente"></param>
        private void Initialize(ITournee tournee, System.Type typeVuePrecedente)
        {
            // Must run first, since it builds the page content and sets the BindingContext read
            // below.
            InitializeComponent();

            // Create a new Image to act as the title view
            var titleView = new Image
            {
                Source = "PigConnect",
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            NavigationPage.SetTitleView(this, titleView);

            // BindingContext comes from the ViewModelLocator binding in the XAML, so it exists
            // only after InitializeComponent has run. If it is not a
            // ConsultationValidationTourneeViewModel, the tournee never reaches the view model.
            var viewModel = BindingContext as ConsultationValidationTourneeViewModel;
            if (viewModel != null)
            {
                viewModel.Tournee = tournee;
                // A null type keeps whatever TypeVuePrecedente the view model already holds rather
                // than clearing it.
                if (typeVuePrecedente != null)
                {
                    viewModel.TypeVuePrecedente = typeVuePrecedente;
                }
            }
        }
    }
}
