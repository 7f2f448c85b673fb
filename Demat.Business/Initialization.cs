/*
 * Registers interface-to-implementation pairs in the MvvmLight SimpleIoc default container, first
 * the web-service clients and then the business services. A static flag guards Execute, so after
 * one successful run the whole set is never registered again and later calls return at once.
 * Nothing is built here: SimpleIoc creates an implementation on the first GetInstance for its
 * interface and hands back that same instance afterwards. Execute therefore has to run before
 * anything resolves these interfaces, such as the WebServices properties.
 */
using Demat.Business.WebService.Service.Interface;
using Demat.Business.WebService.Service.Implementation;
using GalaSoft.MvvmLight.Ioc;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Implementation;
using Demat.Business.WebService.Service.Interface.Audit;
using Demat.Business.WebService.Service.Implementation.Audit;
using Demat.Business.BusinessService.Interface.Audit;
using Demat.Business.BusinessService.Implementation.Audit;

namespace Demat.Business
{
    /// <summary>
    /// Static, so the registration state is shared across the process, like SimpleIoc.Default
    /// itself.
    /// </summary>
    public static class Initialization
    {
        /// <summary>
        /// Private flag that stays false until every Register call in Execute has returned; if one
        /// of them throws, it stays false and the next call runs the whole block again.
        /// </summary>
        static bool Initialized { get; set; }

        /// <summary>
        /// Méthode d'enregistrement des composants fonctionnels
        /// </summary>
        public static void Execute()
        {
            // Skips all registrations once they are done, so a repeated Execute call does not
            // register the same interfaces a second time.
            if (!Initialized)
            {
                // Services webs
                SimpleIoc.Default.Register<IParametrageWebService, ParametrageWebService>();
                // Each web-service interface registered in this group has a matching static
                // accessor in WebServices; one added here without an accessor there can be reached
                // only through SimpleIoc directly.
                SimpleIoc.Default.Register<IUtilisateurWebService, UtilisateurWebService>();
                SimpleIoc.Default.Register<IAbattoirWebService, AbattoirWebService>();
                SimpleIoc.Default.Register<ISiteWebService, SiteWebService>();
                SimpleIoc.Default.Register<IGroupementWebService, GroupementWebService>();
                SimpleIoc.Default.Register<IBonEnlevementWebService, BonEnlevementWebService>();
                SimpleIoc.Default.Register<ICamionWebService, CamionWebService>();
                SimpleIoc.Default.Register<ICentreRassemblementWebService, CentreRassemblementWebService>();
                SimpleIoc.Default.Register<ITourneeWebService, TourneeWebService>();
                SimpleIoc.Default.Register<IQuestionnaireWebService, QuestionnaireWebService>();
                SimpleIoc.Default.Register<IAuditWebService, AuditWebService>();
                SimpleIoc.Default.Register<ICheckParametersWebService, CheckParametersWebService>();
                // The key is IWebhookWebSerivce exactly as spelled, the same interface that
                // WebServices.WebhookWebService resolves; renaming one without the other breaks
                // that lookup.
                SimpleIoc.Default.Register<IWebhookWebSerivce, WebhookWebService>();


                // Service
                SimpleIoc.Default.Register<IParametrageAppliService, ParametrageAppliService>();

                // Instances are created only on request, so registration order has no effect: a
                // service whose constructor needs a web service or another service listed here is
                // still resolved, wherever its entry sits.
                SimpleIoc.Default.Register<ISiteService, SiteService>();

                SimpleIoc.Default.Register<IResultParameterService, ResultParameterService>();
                SimpleIoc.Default.Register<ISiteChargementService, SiteChargementService>();
                SimpleIoc.Default.Register<ISiteHistoriqueService, SiteHistoriqueService>();

                SimpleIoc.Default.Register<IAbattoirService, AbattoirService>();
                SimpleIoc.Default.Register<IAbattoirHistoriqueService, AbattoirHistoriqueService>();

                SimpleIoc.Default.Register<IGroupementService, GroupementService>();
                SimpleIoc.Default.Register<IGroupementHistoriqueService, GroupementHistoriqueService>();

                SimpleIoc.Default.Register<IUsagerAbatteurService, UsagerAbatteurService>();
                SimpleIoc.Default.Register<IUsagerAbatteurHistoriqueService, UsagerAbatteurHistoriqueService>();

                SimpleIoc.Default.Register<IBonEnlevementService, BonEnlevementService>();

                SimpleIoc.Default.Register<ILotService, LotService>();

                SimpleIoc.Default.Register<ITypePorcService, TypePorcService>();

                SimpleIoc.Default.Register<ISiteDemarcheQualiteService, SiteDemarcheQualiteService>();
                SimpleIoc.Default.Register<IBonEnlevementDemarcheQualiteService, BonEnlevementDemarcheQualiteService>();

                SimpleIoc.Default.Register<IContremarqueService, ContremarqueService>();

                SimpleIoc.Default.Register<IParametrageService, ParametrageService>();
                SimpleIoc.Default.Register<IReponseQuestionICAService, ReponseQuestionICAService>();
                SimpleIoc.Default.Register<ISettingsService, SettingsService>();

                SimpleIoc.Default.Register<ISyncService, SyncService>();

                SimpleIoc.Default.Register<ICamionService, CamionService>();

                SimpleIoc.Default.Register<ICentreRassemblementService, CentreRassemblementService>();

                SimpleIoc.Default.Register<ITourneeService, TourneeService>();

                SimpleIoc.Default.Register<ITrajetService, TrajetService>();

                SimpleIoc.Default.Register<IEtapeService, EtapeService>();

                SimpleIoc.Default.Register<IOriginePorcService, OriginePorcService>();

                SimpleIoc.Default.Register<INombreService, NombreService>();

                SimpleIoc.Default.Register<ILieuAfficheeHistoriqueService, LieuAfficheeHistoriqueService>();

                SimpleIoc.Default.Register<IQuestionnaireService, QuestionnaireService>();
                SimpleIoc.Default.Register<IAuditService, AuditService>();
                SimpleIoc.Default.Register<IParametrageAuditService, ParametrageAuditService>();
                SimpleIoc.Default.Register<IPageService, PageService>();
                SimpleIoc.Default.Register<IQuestionService, QuestionService>();
                SimpleIoc.Default.Register<IReponseService, ReponseService>();
                SimpleIoc.Default.Register<IUtilisateurReponseService, UtilisateurReponseService>();
                SimpleIoc.Default.Register<IMessageServeurService, MessageServeurService>();
                SimpleIoc.Default.Register<IWebresultService, WebresultService>();

                // Set only after the last Register call, so the flag never reports a partial
                // registration.
                Initialized = true;
            }
        }
    }
}
