/*
 * Exposes every business service of the application through one static class, so callers write
 * BusinessServices.SiteService instead of going to the container themselves. Each property passes
 * straight through to SimpleIoc.Default.GetInstance for its interface on every read, and the class
 * itself stores nothing. The matching interface must have been registered in SimpleIoc.Default
 * before any property is read. The lifetime of the returned object depends entirely on that
 * registration.
 */
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Implementation;
using GalaSoft.MvvmLight.Ioc;
using Demat.Business.BusinessService.Interface.Audit;

namespace Demat.Business.BusinessService
{
    /// <summary>
    /// Holds no state and cannot be instantiated; it only names the container lookups. Adding a
    /// service means registering its interface in the container and adding one more property here
    /// in the same pattern.
    /// </summary>
    public static class BusinessServices
    {
        /// <summary>
        /// The getter calls the container on each read rather than keeping a field, so the caller
        /// gets whatever SimpleIoc.Default returns at that moment. Code that uses a service
        /// repeatedly within one method can keep the returned reference in a local.
        /// </summary>
        public static IParametrageAppliService ParametrageAppliService { get { return SimpleIoc.Default.GetInstance<IParametrageAppliService>(); } }
        public static ISiteService SiteService { get { return SimpleIoc.Default.GetInstance<ISiteService>(); } }
		public static IResultParameterService ResultParameterService { get { return SimpleIoc.Default.GetInstance<IResultParameterService>(); } }
		public static ISiteChargementService SiteChargementService { get { return SimpleIoc.Default.GetInstance<ISiteChargementService>(); } }
        public static ISiteHistoriqueService SiteHistoriqueService { get { return SimpleIoc.Default.GetInstance<ISiteHistoriqueService>(); } }
        public static ISettingsService SettingsService { get { return SimpleIoc.Default.GetInstance<ISettingsService>(); } }
        public static IBonEnlevementService BonEnlevementService { get { return SimpleIoc.Default.GetInstance<IBonEnlevementService>(); } }
        public static IAbattoirService AbattoirService { get { return SimpleIoc.Default.GetInstance<IAbattoirService>(); } }
        public static IAbattoirHistoriqueService AbattoirHistoriqueService { get { return SimpleIoc.Default.GetInstance<IAbattoirHistoriqueService>(); } }
        public static IGroupementService GroupementService { get { return SimpleIoc.Default.GetInstance<IGroupementService>(); } }
        public static IGroupementHistoriqueService GroupementHistoriqueService { get { return SimpleIoc.Default.GetInstance<IGroupementHistoriqueService>(); } }
        public static IUsagerAbatteurService UsagerAbatteurService { get { return SimpleIoc.Default.GetInstance<IUsagerAbatteurService>(); } }
        public static IUsagerAbatteurHistoriqueService UsagerAbatteurHistoriqueService { get { return SimpleIoc.Default.GetInstance<IUsagerAbatteurHistoriqueService>(); } }
        public static ITypePorcService TypePorcService { get { return SimpleIoc.Default.GetInstance<ITypePorcService>(); } }
        public static ILotService LotService { get { return SimpleIoc.Default.GetInstance<ILotService>(); } }
		public static ISiteDemarcheQualiteService SiteDemarcheQualiteService { get { return SimpleIoc.Default.GetInstance<ISiteDemarcheQualiteService>(); } }
		public static IBonEnlevementDemarcheQualiteService BonEnlevementDemarcheQualiteService { get { return SimpleIoc.Default.GetInstance<IBonEnlevementDemarcheQualiteService>(); } }
        public static IContremarqueService ContremarqueService { get { return SimpleIoc.Default.GetInstance<IContremarqueService>(); } }
        public static IParametrageService ParametrageService { get { return SimpleIoc.Default.GetInstance<IParametrageService>(); } }
        public static IReponseQuestionICAService ReponseQuestionICAService { get { return SimpleIoc.Default.GetInstance<IReponseQuestionICAService>(); } }
        /// <summary>
        /// Sync and background services are resolved exactly like the data services. The property
        /// gives no extra guarantee about threading or start-up; that behaviour belongs to the
        /// implementations registered for these interfaces.
        /// </summary>
        public static ISyncService SyncService { get { return SimpleIoc.Default.GetInstance<ISyncService>(); } }
        public static IBackgroundService BackgroundService { get { return SimpleIoc.Default.GetInstance<IBackgroundService>(); } }
        public static ICamionService CamionService { get { return SimpleIoc.Default.GetInstance<ICamionService>(); } }
        public static ICentreRassemblementService CentreRassemblementService { get { return SimpleIoc.Default.GetInstance<ICentreRassemblementService>(); } }
        public static ITourneeService TourneeService { get { return SimpleIoc.Default.GetInstance<ITourneeService>(); } }
        public static IEtapeService EtapeService { get { return SimpleIoc.Default.GetInstance<IEtapeService>(); } }
		public static IOriginePorcService OriginePorcService { get { return SimpleIoc.Default.GetInstance<IOriginePorcService>(); } }
		public static INombreService NombreService { get { return SimpleIoc.Default.GetInstance<INombreService>(); } }
        /// <summary>
        /// Like every other property, this one is typed as the interface, so callers see only the
        /// interface members and never the implementation's.
        /// </summary>
        public static ILieuAfficheeHistoriqueService LieuAfficheeHistoriqueService { get { return SimpleIoc.Default.GetInstance<ILieuAfficheeHistoriqueService>(); } }
        #region Audit
		/// <summary>
		/// The audit services come from the Interface.Audit namespace imported at the top. They are
		/// resolved from the same default container as the services above and need the same prior
		/// registration.
		/// </summary>
		public static IAuditService AuditService { get { return SimpleIoc.Default.GetInstance<IAuditService>(); } }
		public static IQuestionnaireService QuestionnaireService { get { return SimpleIoc.Default.GetInstance<IQuestionnaireService>(); } }
		public static IPageService PageService { get { return SimpleIoc.Default.GetInstance<IPageService>(); } }
		public static IQuestionService QuestionService { get { return SimpleIoc.Default.GetInstance<IQuestionService>(); } }
		public static IReponseService ReponseService { get { return SimpleIoc.Default.GetInstance<IReponseService>(); } }
		public static IUtilisateurReponseService UtilisateurReponseService { get { return SimpleIoc.Default.GetInstance<IUtilisateurReponseService>(); } }
		public static IMessageServeurService MessageServeurService { get { return SimpleIoc.Default.GetInstance<IMessageServeurService>(); } }
		public static IWebresultService WebresultService { get { return SimpleIoc.Default.GetInstance<IWebresultService>(); } }
		public static IParametrageAuditService ParametrageAuditService { get { return SimpleIoc.Default.GetInstance<IParametrageAuditService>(); } }
        #endregion Audit
    }
}
