/*
 * Provides one shared instance of each screen's view model, all held in MVVM Light's static
 * SimpleIoc.Default container. The constructor registers each view model class, and each read-only
 * property asks the container for its type. Register<T>() creates nothing at that point. Each view
 * model is built on the first read of its property, and later reads return that same object, so
 * its state lasts as long as the container does. A locator must therefore have been constructed,
 * which runs the registrations, before any property is read.
 */
using GalaSoft.MvvmLight.Ioc;
using Demat.ViewModel.ViewModels;
using Demat.ViewModel.ViewModels.Eleveur;
using Demat.ViewModel.ViewModels.Transporteur.Chargement;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Demat.ViewModel.ViewModels.Transporteur.Dechargement;
using Demat.ViewModel.ViewModels.Audit;
using Demat.ViewModel.ViewModels.BEEP;

namespace Demat.ViewModel
{

    /// <summary>
    /// The class has no fields of its own; all state lives in SimpleIoc.Default. Several locator
    /// objects therefore share one container and hand out the same view model instances.
    /// </summary>
    public class ViewModelLocator
    {

        /// <summary>
        /// Constructing a second locator registers the same classes again on the same static
        /// container rather than building a separate set of view models.
        /// </summary>
        public ViewModelLocator()
        {
            
            // The order of these calls does not matter. The container builds an instance, and
            // resolves its constructor, only when a property below is first read, and by then
            // every class in this constructor has been registered.
            SimpleIoc.Default.Register<ConnexionViewModel>();
            SimpleIoc.Default.Register<HomeViewModel>();
            SimpleIoc.Default.Register<NotificationViewModel>();

            //eleveur
            SimpleIoc.Default.Register<HomeEleveurViewModel>();
            // Each class added to this list also needs a property below if callers are to reach it
            // through the locator. Registering it alone only makes it reachable through
            // SimpleIoc.Default.GetInstance.
            SimpleIoc.Default.Register<AjoutSiteViewModel>();
            SimpleIoc.Default.Register<ParametrageSiteViewModel>();
            SimpleIoc.Default.Register<HomeSiteViewModel>();
            SimpleIoc.Default.Register<DetailBonViewModel>();
            SimpleIoc.Default.Register<ChoixModeSaisieViewModel>();
            SimpleIoc.Default.Register<SiteProprietaireViewModel>();
            SimpleIoc.Default.Register<SiteDechargementViewModel>();
            SimpleIoc.Default.Register<InformationsDechargementViewModel>();
            SimpleIoc.Default.Register<CertificatTracesViewModel>();
            SimpleIoc.Default.Register<AbattoirViewModel>();
            SimpleIoc.Default.Register<GroupementViewModel>();
            SimpleIoc.Default.Register<UsagerAbatteurViewModel>();
            SimpleIoc.Default.Register<NombreAnimauxViewModel>();
            SimpleIoc.Default.Register<ICAViewModel>();
            SimpleIoc.Default.Register<DemarcheQualiteViewModel>();
            SimpleIoc.Default.Register<ContremarqueViewModel>();
            SimpleIoc.Default.Register<InfoQualiteViewModel>();
            SimpleIoc.Default.Register<CommentaireLotViewModel>();	
            SimpleIoc.Default.Register<TransportViewModel>();
            SimpleIoc.Default.Register<RecapitulatifViewModel>();
            SimpleIoc.Default.Register<ConfirmationEnvoiViewModel>();
			
            // The container keys each default registration by its type alone. Blank lines and
            // headings in this list have no effect on lookup or creation.
            SimpleIoc.Default.Register<HomeChauffeurViewModel>();
            SimpleIoc.Default.Register<MenuPrincipalChauffeurViewModel>();
            SimpleIoc.Default.Register<GestionProfilChauffeurViewModel>();
            SimpleIoc.Default.Register<LieuEtapeViewModel>();
            SimpleIoc.Default.Register<OperateurTransportViewModel>();
            SimpleIoc.Default.Register<AnimauxChargementViewModel>();
            SimpleIoc.Default.Register<DetailChargementViewModel>();
            SimpleIoc.Default.Register<AnimauxDechargementViewModel>();
            SimpleIoc.Default.Register<DetailDechargementViewModel>();
            SimpleIoc.Default.Register<AnimauxMortsTransportViewModel>();
            SimpleIoc.Default.Register<ConfirmationEnvoiEtapeViewModel>();
            SimpleIoc.Default.Register<ConsultationValidationTourneeViewModel>();
            SimpleIoc.Default.Register<ConsultationTourneesViewModel>();
            SimpleIoc.Default.Register<CertificatTracesChauffeurViewModel>();
            SimpleIoc.Default.Register<ConfirmationValidationTourneeViewModel>();

            // These are distinct types from GroupementViewModel and
            // InformationsDechargementViewModel registered above. Each therefore gets its own
            // instance, its own state and its own property.
            SimpleIoc.Default.Register<GroupementParChauffeurViewModel>();
            SimpleIoc.Default.Register <InformationsDechargementParChauffeurViewModel > ();

            // Audit screens use the same lazy, one-instance-per-type rule as every other block, so
            // an audit being edited keeps its data between reads of AuditEdition.
            SimpleIoc.Default.Register<AuditListViewModel>();
            SimpleIoc.Default.Register<AuditEditionViewModel>();
            SimpleIoc.Default.Register<AuditDetailViewModel>();
            SimpleIoc.Default.Register<FeuilleEngagementViewModel>();
            SimpleIoc.Default.Register<QuestionViewModel>();
            SimpleIoc.Default.Register<ListeFamilleViewModel>();
            SimpleIoc.Default.Register<AuditParamViewModel>();
			
            // ConnexionAuditeurViewModel is registered here, at the end, while its property sits
            // near the top of the class. Where a registration or property appears has no bearing
            // on when the instance is made.
            SimpleIoc.Default.Register<BeepHomeViewModel>();
            SimpleIoc.Default.Register<PwaViewModel>();
            SimpleIoc.Default.Register<ConnexionAuditeurViewModel>();
        }

        /// <summary>
        /// Each getter returns the container's default instance for its type rather than a new
        /// object. A value set on the view model through one read is seen by every later read. If
        /// the type had not been registered first, GetInstance would throw instead of returning
        /// null.
        /// </summary>
        public HomeEleveurViewModel HomeEleveur
        {
            get { return SimpleIoc.Default.GetInstance<HomeEleveurViewModel>(); }
        }
        public HomeViewModel Home
        {
            get { return SimpleIoc.Default.GetInstance<HomeViewModel>(); }
        }

        /// <summary>
        /// Reading this property is what creates ConnexionAuditeurViewModel the first time. Any
        /// work its constructor does happens at that moment, not when the locator is constructed.
        /// </summary>
        public ConnexionAuditeurViewModel ConnexionAuditeur
        {
            get { return SimpleIoc.Default.GetInstance<ConnexionAuditeurViewModel>(); }
        }

        public NotificationViewModel Notification
        {
            get { return SimpleIoc.Default.GetInstance<NotificationViewModel>(); }
        }

        public ConnexionViewModel Connexion
        {
            get { return SimpleIoc.Default.GetInstance<ConnexionViewModel>(); }
        }

        public AjoutSiteViewModel AjoutSite
        {
            get { return SimpleIoc.Default.GetInstance<AjoutSiteViewModel>(); }
        }

        public ParametrageSiteViewModel ParametrageSite
        {
            get { return SimpleIoc.Default.GetInstance<ParametrageSiteViewModel>(); }
        }
        public HomeSiteViewModel HomeSite
        {
            get { return SimpleIoc.Default.GetInstance<HomeSiteViewModel>(); }
        }

        /// <summary>
        /// This returns the ParChauffeur type, not InformationsDechargementViewModel, so it does
        /// not share state with the InformationsDechargement property further down.
        /// </summary>
        public InformationsDechargementParChauffeurViewModel InformationsDechargementParChauffeur
        {
            get { return SimpleIoc.Default.GetInstance<InformationsDechargementParChauffeurViewModel>(); }
        }

        public GroupementParChauffeurViewModel GroupementParChauffeur
        {
            get { return SimpleIoc.Default.GetInstance<GroupementParChauffeurViewModel>(); }
        }

        public DetailBonViewModel DetailBon
        {
            get { return SimpleIoc.Default.GetInstance<DetailBonViewModel>(); }
        }

        /// <summary>
        /// The property name ChoixTypeSaisie differs from the class name ChoixModeSaisieViewModel.
        /// Any lookup through the locator by name must use ChoixTypeSaisie, and renaming the
        /// property changes that name.
        /// </summary>
        public ChoixModeSaisieViewModel ChoixTypeSaisie
        {
            get { return SimpleIoc.Default.GetInstance<ChoixModeSaisieViewModel>(); }
        }
        public SiteProprietaireViewModel SiteProprietaire
        {
            get { return SimpleIoc.Default.GetInstance<SiteProprietaireViewModel>(); }
        }
        public SiteDechargementViewModel SiteDechargement
        {
            get { return SimpleIoc.Default.GetInstance<SiteDechargementViewModel>(); }
        }
        public InformationsDechargementViewModel InformationsDechargement
        {
            get { return SimpleIoc.Default.GetInstance<InformationsDechargementViewModel>(); }
        }
        public CertificatTracesViewModel CertificatTraces
        {
            get { return SimpleIoc.Default.GetInstance<CertificatTracesViewModel>(); }
        }

        /// <summary>
        /// CertificatTracesChauffeurViewModel is a separate type from CertificatTracesViewModel, so
        /// the two properties return different objects with separate state.
        /// </summary>
        public CertificatTracesChauffeurViewModel CertificatTracesChauffeur
        {
            get { return SimpleIoc.Default.GetInstance<CertificatTracesChauffeurViewModel>(); }
        }

        public AbattoirViewModel Abattoir
        {
            get { return SimpleIoc.Default.GetInstance<AbattoirViewModel>(); }
        }

        public GroupementViewModel Groupement
        {
            get { return SimpleIoc.Default.GetInstance<GroupementViewModel>(); }
        }

        public UsagerAbatteurViewModel UsagerAbatteur
        {
            get { return SimpleIoc.Default.GetInstance<UsagerAbatteurViewModel>(); }
        }

        public NombreAnimauxViewModel NombreAnimaux
        {
            // Like every getter here, this one takes no arguments and passes no key, so only the
            // single default instance is ever returned.
            get { return SimpleIoc.Default.GetInstance<NombreAnimauxViewModel>(); }
        }

        public ICAViewModel ICA
        {
            get { return SimpleIoc.Default.GetInstance<ICAViewModel>(); }
        }

        public DemarcheQualiteViewModel DemarcheQualite
        {
            get { return SimpleIoc.Default.GetInstance<DemarcheQualiteViewModel>(); }
        }

        public ContremarqueViewModel Contremarque
        {
            get { return SimpleIoc.Default.GetInstance<ContremarqueViewModel>(); }
        }

        public InfoQualiteViewModel InfoQualite
        {
            get { return SimpleIoc.Default.GetInstance<InfoQualiteViewModel>(); }
        }

        public CommentaireLotViewModel CommentaireLot
        {
            get { return SimpleIoc.Default.GetInstance<CommentaireLotViewModel>(); }
        }
        public TransportViewModel Transport
        {
            get { return SimpleIoc.Default.GetInstance<TransportViewModel>(); }
        }
        public RecapitulatifViewModel Recapitulatif
        {
            get { return SimpleIoc.Default.GetInstance<RecapitulatifViewModel>(); }
        }
        public ConfirmationEnvoiViewModel ConfirmationEnvoi
        {
            get { return SimpleIoc.Default.GetInstance<ConfirmationEnvoiViewModel>(); }
        }
        //Chauffeur
        public HomeChauffeurViewModel HomeChauffeur
        {
            // The getters under the Chauffeur heading follow the same pattern. Each returns the
            // one instance registered for its type, created on first read.
            get { return SimpleIoc.Default.GetInstance<HomeChauffeurViewModel>(); }
        }
        public MenuPrincipalChauffeurViewModel MenuPrincipalChauffeur
        {
            get { return SimpleIoc.Default.GetInstance<MenuPrincipalChauffeurViewModel>(); }
        }

        public GestionProfilChauffeurViewModel GestionProfilChauffeur
        {
            get { return SimpleIoc.Default.GetInstance<GestionProfilChauffeurViewModel>(); }
        }

        public LieuEtapeViewModel LieuEtape
        {
            get { return SimpleIoc.Default.GetInstance<LieuEtapeViewModel>(); }
        }

        public OperateurTransportViewModel OperateurTransport
        {
            get { return SimpleIoc.Default.GetInstance<OperateurTransportViewModel>(); }
        }

        public AnimauxChargementViewModel AnimauxChargement
        {
            get { return SimpleIoc.Default.GetInstance<AnimauxChargementViewModel>(); }
        }

        public DetailChargementViewModel DetailChargement
        {
            get { return SimpleIoc.Default.GetInstance<DetailChargementViewModel>(); }
        }
        public AnimauxDechargementViewModel AnimauxDechargement
        {
            get { return SimpleIoc.Default.GetInstance<AnimauxDechargementViewModel>(); }
        }

        public DetailDechargementViewModel DetailDechargement
        {
            get { return SimpleIoc.Default.GetInstance<DetailDechargementViewModel>(); }
        }

        public AnimauxMortsTransportViewModel AnimauxMortsTransport
        {
            get { return SimpleIoc.Default.GetInstance<AnimauxMortsTransportViewModel>(); }
        }

        public ConfirmationEnvoiEtapeViewModel ConfirmationEnvoiEtape
        {
            get { return SimpleIoc.Default.GetInstance<ConfirmationEnvoiEtapeViewModel>(); }
        }

        public ConsultationValidationTourneeViewModel ConsultationValidationTournee
        {
            // ConsultationValidationTournee and ConfirmationValidationTournee are both registered
            // in the same block, yet each is its own type and instance. Data held in one reaches
            // the other only through code outside this class.
            get { return SimpleIoc.Default.GetInstance<ConsultationValidationTourneeViewModel>(); }
        }

        public ConsultationTourneesViewModel ConsultationTournees
        {
            get { return SimpleIoc.Default.GetInstance<ConsultationTourneesViewModel>(); }
        }
        
        public ConfirmationValidationTourneeViewModel ConfirmationValidationTournee
        {
            get { return SimpleIoc.Default.GetInstance<ConfirmationValidationTourneeViewModel>(); }
        }

        // audit

        public AuditListViewModel AuditList
        {
            // The audit getters below return the instances registered in the audit block of the
            // constructor. Their property order differs from that registration order, which has no
            // effect.
            get { return SimpleIoc.Default.GetInstance<AuditListViewModel>(); }
        }
        public AuditEditionViewModel AuditEdition
        {
            get { return SimpleIoc.Default.GetInstance<AuditEditionViewModel>(); }
        }
        public AuditDetailViewModel AuditDetail
        {
            get { return SimpleIoc.Default.GetInstance<AuditDetailViewModel>(); }
        }
        public FeuilleEngagementViewModel FeuilleEngagement
        {
            get { return SimpleIoc.Default.GetInstance<FeuilleEngagementViewModel>(); }
        }

        public AuditParamViewModel AuditParam
        {
            // AuditParam is registered after ListeFamille but exposed before Question here. The
            // first read decides when it is created, not its position in either list.
            get { return SimpleIoc.Default.GetInstance<AuditParamViewModel>(); }
        }

        public QuestionViewModel Question
        {
            get { return SimpleIoc.Default.GetInstance<QuestionViewModel>(); }
        }
        
        public ListeFamilleViewModel ListeFamille
        {
            // ListeFamille returns the same shared ListeFamilleViewModel to every caller, so
            // anything one screen changes on it is visible to the others.
            get { return SimpleIoc.Default.GetInstance<ListeFamilleViewModel>(); }
        }
		
        public BeepHomeViewModel BeepHome
        {
            // BeepHome is one of the last classes registered in the constructor, and it still
            // resolves the same way: created on first read and reused afterwards.
            get { return SimpleIoc.Default.GetInstance<BeepHomeViewModel>(); }
        }
		
        public PwaViewModel Pwa
        {
            // Pwa is the final property. A new view model needs both a Register call in the
            // constructor and a getter of this shape to be reachable through the locator.
            get { return SimpleIoc.Default.GetInstance<PwaViewModel>(); }
        }
		
		
		
	}
}
