using Demat.Business.BusinessService;
using Demat.View.Views;
using Valderel.Core.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.Azure.Mobile;
using Demat.View.Properties;
using Demat.ViewModel;
using Demat.Business;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
using Valderel.Core.Navigation;
using Demat.ViewModel.Global;
using Demat.ViewModel.Auditeur;
using Demat.View.Views.Audit;
using Demat.View.Views.Eleveur;
using Demat.View.Views.Transporteur.Chargement;
using Demat.View.Views.Transporteur.Commun;
using Demat.View.Views.Transporteur.Dechargement;
using Demat.View.Views.BEEP;

namespace Demat.View
{
    [XamlFilePath("App.xaml")]
    public partial class App : ValderelApplication
    {
        /// <summary>
        /// Resource lookups go through AppResources.ResourceManager, so the base class gets it
        /// before anything else reads a localized string.
        /// </summary>
        public App() : base(AppResources.ResourceManager)
        {
            InitializeComponent();

            

            // Runs before the settings read below, since the signed-in check relies on
            // BusinessServices.SettingsService.
            Initialization.Execute();
            // Generated resource accessors use the culture set here, so it has to be assigned
            // before any page is built and reads its strings.
            AppResources.Culture = Culture;

            // Each view interface must be mapped to its page before navigation is asked for it; an
            // interface left unmapped has no page to open.
            INavigationService navigationService = NavigationService.Instance;
            navigationService.RegisterViewType(typeof(IConnexionView), typeof(ConnexionPage));
            navigationService.RegisterViewType(typeof(IHomeView), typeof(HomePage));
            navigationService.RegisterViewType(typeof(INotificationView), typeof(NotificationPage));
            navigationService.RegisterViewType(typeof(IHomeEleveurView), typeof(HomeEleveurPage));
            navigationService.RegisterViewType(typeof(IAjoutSiteView), typeof(AjoutSitePage));
            navigationService.RegisterViewType(typeof(IParametrageSiteView), typeof(ParametrageSitePage));
            navigationService.RegisterViewType(typeof(IHomeSiteView), typeof(HomeSitePage));
            navigationService.RegisterViewType(typeof(IDetailBonView), typeof(DetailBonPage));
            navigationService.RegisterViewType(typeof(IChoixModeSaisieView), typeof(ChoixModeSaisiePage));
            navigationService.RegisterViewType(typeof(ISiteProprietaireView), typeof(SiteProprietairePage));
            navigationService.RegisterViewType(typeof(ISiteDechargementView), typeof(SiteDechargementPage));
            navigationService.RegisterViewType(typeof(IInformationsDechargementView), typeof(InformationsDechargementPage));
            navigationService.RegisterViewType(typeof(ICertificatTracesView), typeof(CertificatTracesPage));
            navigationService.RegisterViewType(typeof(IAbattoirView), typeof(AbattoirPage));
            navigationService.RegisterViewType(typeof(IGroupementView), typeof(GroupementPage));
            navigationService.RegisterViewType(typeof(IUsagerAbatteurView), typeof(UsagerAbatteurPage));
            navigationService.RegisterViewType(typeof(INombreAnimauxView), typeof(NombreAnimauxPage));
            navigationService.RegisterViewType(typeof(IICAView), typeof(ICAPage));
            navigationService.RegisterViewType(typeof(IDemarcheQualiteView), typeof(DemarcheQualitePage));
            navigationService.RegisterViewType(typeof(IContremarqueView), typeof(ContremarquePage));
            navigationService.RegisterViewType(typeof(IInfoQualiteView), typeof(InfoQualitePage));
            navigationService.RegisterViewType(typeof(ICommentaireLotView), typeof(CommentaireLotPage));
            navigationService.RegisterViewType(typeof(ITransportView), typeof(TransportPage));
            navigationService.RegisterViewType(typeof(IRecapitulatifView), typeof(RecapitulatifPage));
            navigationService.RegisterViewType(typeof(IConfirmationEnvoiView), typeof(ConfirmationEnvoiPage));


            // Driver screens: home, menu and profile.
            navigationService.RegisterViewType(typeof(IHomeChauffeurView), typeof(HomeChauffeurPage));
            navigationService.RegisterViewType(typeof(IMenuPrincipalChauffeurView), typeof(MenuPrincipalChauffeurPage));
            navigationService.RegisterViewType(typeof(IGestionProfilChauffeurView), typeof(GestionProfilChauffeurPage));

            // Stop-location screen for a round.
            navigationService.RegisterViewType(typeof(ILieuEtapeView), typeof(LieuEtapePage));

            navigationService.RegisterViewType(typeof(IGroupementParChauffeurView), typeof(GroupementParChauffeurPage));
            navigationService.RegisterViewType(typeof(IInformationsDechargementParChauffeurView), typeof(InformationsDechargementParChauffeurPage));
            navigationService.RegisterViewType(typeof(IOperateurTransportView), typeof(OperateurTransportPage));
            navigationService.RegisterViewType(typeof(IAnimauxChargementView), typeof(AnimauxChargementPage));

            // Loading details; the unloading screens follow.
            navigationService.RegisterViewType(typeof(IDetailChargementView), typeof(DetailChargementPage));

            navigationService.RegisterViewType(typeof(IAnimauxDechargementView), typeof(AnimauxDechargementPage));
            navigationService.RegisterViewType(typeof(IDetailDechargementView), typeof(DetailDechargementPage));
            navigationService.RegisterViewType(typeof(IAnimauxMortsTransportView), typeof(AnimauxMortsTransportPage));

            // Round review and validation, plus the send confirmation for a step.
            navigationService.RegisterViewType(typeof(IConsultationValidationTourneeView), typeof(ConsultationValidationTourneePage));
            navigationService.RegisterViewType(typeof(IConsultationTourneesView), typeof(ConsultationTourneesPage));
            navigationService.RegisterViewType(typeof(IConfirmationEnvoiEtapeView), typeof(ConfirmationEnvoiEtapePage));
            navigationService.RegisterViewType(typeof(ICertificatTracesChauffeurView), typeof(CertificatTracesChauffeurPage));
            navigationService.RegisterViewType(typeof(IConfirmationValidationTourneeView), typeof(ConfirmationValidationTourneePage));

            // Auditor screens, from auditor login to question lists.
            navigationService.RegisterViewType(typeof(IConnexionAuditeurView), typeof(ConnexionAuditeurPage));
            navigationService.RegisterViewType(typeof(IAuditParamView), typeof(AuditParamPage));
            navigationService.RegisterViewType(typeof(IAuditListView), typeof(AuditListPage));
            navigationService.RegisterViewType(typeof(IFeuilleEngagementView), typeof(FeuilleEngagementPage));
            navigationService.RegisterViewType(typeof(IAuditDetailView), typeof(AuditDetailPage));
            navigationService.RegisterViewType(typeof(IAuditEditionView), typeof(AuditEditionPage));
            navigationService.RegisterViewType(typeof(IQuestionView), typeof(QuestionPage));
            navigationService.RegisterViewType(typeof(IListeFamilleView), typeof(ListeFamillePage));


            // BEEP home and the web-app page.
            navigationService.RegisterViewType(typeof(IBeepHomeView), typeof(BeepHomePage));
            navigationService.RegisterViewType(typeof(IPwaView), typeof(PwaPage));

            // The root page of your application


            if (!string.IsNullOrEmpty(BusinessServices.SettingsService.Identifiant))
            {


                // A stored Identifiant counts as signed in, so the home page opens straight away
                // and no login is asked for. Any non-empty value passes; it is not checked here.
                MainPage = new Xamarin.Forms.NavigationPage(new HomePage())
                {
                    BarBackgroundColor = (Color)Current.Resources["DematPink"],
                    BarTextColor = Color.White
                };


            }
            else
            {

                // With no stored Identifiant (null or empty), the login page opens with true
                // passed to its constructor.
                MainPage = new Xamarin.Forms.NavigationPage(new ConnexionPage(true))
                {
                    BarBackgroundColor = (Color)Current.Resources["DematPink"],
                    BarTextColor = Color.White
                };

            }





        }

        /// <summary>
        /// Analytics and crash reporting start here, not in the constructor, so the first page is
        /// already set up. Each platform's key is one "platform=secret;" segment in the string.
        /// </summary>
        protected override void OnStart()
        {
            // Handle when your app starts


            MobileCenter.Start("android={Your Android App secret here};" +
                  "uwp={Your UWP App secret here};" +
                  "ios={Your iOS App secret here};",
                  typeof(Analytics), typeof(Crashes));


        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps

        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
