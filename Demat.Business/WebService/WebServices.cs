/*
 * Exposes each web-service interface registered in Initialization.Execute as a static property
 * that asks SimpleIoc.Default for it on every read. Nothing is cached in this class; with plain
 * Register calls, SimpleIoc returns the same instance on each read. Initialization.Execute must
 * run before any property here is read.
 */
using Demat.Business.WebService.Service.Interface;
using Demat.Business.WebService.Service.Interface.Audit;
using GalaSoft.MvvmLight.Ioc;

namespace Demat.Business.WebService
{
    public static class WebServices
    {
        /// <summary>
        /// The first read builds the implementation, and SimpleIoc resolves its constructor
        /// dependencies from the same container.
        /// </summary>
        public static IParametrageWebService ParametrageWebService => SimpleIoc.Default.GetInstance<IParametrageWebService>();
        public static IUtilisateurWebService UtilisateurWebService => SimpleIoc.Default.GetInstance<IUtilisateurWebService>();
        public static IAbattoirWebService AbattoirWebService => SimpleIoc.Default.GetInstance<IAbattoirWebService>();
        public static ISiteWebService SiteWebService => SimpleIoc.Default.GetInstance<ISiteWebService>();
        public static IGroupementWebService GroupementWebService => SimpleIoc.Default.GetInstance<IGroupementWebService>();
        public static IBonEnlevementWebService BonEnlevementWebService => SimpleIoc.Default.GetInstance<IBonEnlevementWebService>();
        public static ICamionWebService CamionWebService => SimpleIoc.Default.GetInstance<ICamionWebService>();
        public static ICentreRassemblementWebService CentreRassemblementWebService => SimpleIoc.Default.GetInstance<ICentreRassemblementWebService>();
        public static ITourneeWebService TourneeWebService => SimpleIoc.Default.GetInstance<ITourneeWebService>();
        public static IQuestionnaireWebService QuestionnaireWebService => SimpleIoc.Default.GetInstance<IQuestionnaireWebService>();
        public static IAuditWebService AuditWebService => SimpleIoc.Default.GetInstance<IAuditWebService>();
        public static ICheckParametersWebService CheckParametersWebService => SimpleIoc.Default.GetInstance<ICheckParametersWebService>();
        /// <summary>
        /// Resolves IWebhookWebSerivce under that exact name, which must match the registration in
        /// Initialization.Execute.
        /// </summary>
        public static IWebhookWebSerivce WebhookWebService => SimpleIoc.Default.GetInstance<IWebhookWebSerivce>();
    }
}
