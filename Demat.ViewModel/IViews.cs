using Valderel.Core.Navigation;

namespace Demat.ViewModel
{
    /// <summary>
    /// Vue AbattoirPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAbattoirView : IView
    {
    }

    /// <summary>
    /// Vue AjoutSitePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAjoutSiteView : IView
    {
    }

    /// <summary>
    /// Vue AnimauxChargementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAnimauxChargementView : IView
    {
    }

    /// <summary>
    /// Vue AnimauxDechargementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAnimauxDechargementView : IView
    {
    }

    /// <summary>
    /// Vue AnimauxMortsTransportPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAnimauxMortsTransportView : IView
    {
    }

    /// <summary>
    /// Vue AuditDetailPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAuditDetailView : IView
    {
    }

    /// <summary>
    /// Vue AuditEditionPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAuditEditionView : IView
    {
    }

    /// <summary>
    /// Vue AuditListPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAuditListView : IView
    {
    }

    /// <summary>
    /// Vue AuditParamPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IAuditParamView : IView
    {
    }

    /// <summary>
    /// Vue BeepHomePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IBeepHomeView : IView
    {
    }

    /// <summary>
    /// Vue CertificatTracesChauffeurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface ICertificatTracesChauffeurView : IView
    {
    }

    /// <summary>
    /// Vue CertificatTracesPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface ICertificatTracesView : IView
    {
    }

    /// <summary>
    /// Vue ChoixModeSaisiePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IChoixModeSaisieView : IView
    {
    }

    /// <summary>
    /// Vue CommentaireLotPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface ICommentaireLotView : IView
    {
    }

    /// <summary>
    /// Vue ConfirmationEnvoiEtapePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IConfirmationEnvoiEtapeView : IView
    {
    }

    /// <summary>
    /// Vue ConfirmationEnvoiPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IConfirmationEnvoiView : IView
    {
    }

    /// <summary>
    /// Vue ConfirmationValidationTourneePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IConfirmationValidationTourneeView : IView
    {
    }

    /// <summary>
    /// Vue ConnexionAuditeurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IConnexionAuditeurView : IView
    {
    }

    /// <summary>
    /// Vue de connexion du chauffeur : cible de navigation (aucune page ne l'implémente encore).
    /// </summary>
    public interface IConnexionChauffeurView : IView
    {
    }

    /// <summary>
    /// Vue ConnexionPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IConnexionView : IView
    {
    }

    /// <summary>
    /// Vue ConsultationTourneesPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IConsultationTourneesView : IView
    {
    }

    /// <summary>
    /// Vue ConsultationValidationTourneePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IConsultationValidationTourneeView : IView
    {
    }

    /// <summary>
    /// Vue ContremarquePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IContremarqueView : IView
    {
    }

    /// <summary>
    /// Vue DemarcheQualitePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IDemarcheQualiteView : IView
    {
    }

    /// <summary>
    /// Vue DetailBonPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IDetailBonView : IView
    {
    }

    /// <summary>
    /// Vue DetailChargementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IDetailChargementView : IView
    {
    }

    /// <summary>
    /// Vue DetailDechargementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IDetailDechargementView : IView
    {
    }

    /// <summary>
    /// Vue FeuilleEngagementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IFeuilleEngagementView : IView
    {
    }

    /// <summary>
    /// Vue GestionProfilChauffeurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IGestionProfilChauffeurView : IView
    {
    }

    /// <summary>
    /// Vue GroupementParChauffeurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IGroupementParChauffeurView : IView
    {
    }

    /// <summary>
    /// Vue GroupementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IGroupementView : IView
    {
    }

    /// <summary>
    /// Vue HomeChauffeurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IHomeChauffeurView : IView
    {
    }

    /// <summary>
    /// Vue HomeEleveurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IHomeEleveurView : IView
    {
    }

    /// <summary>
    /// Vue HomeSitePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IHomeSiteView : IView
    {
    }

    /// <summary>
    /// Vue HomePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IHomeView : IView
    {
    }

    /// <summary>
    /// Vue ICAPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IICAView : IView
    {
    }

    /// <summary>
    /// Vue InfoQualitePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IInfoQualiteView : IView
    {
    }

    /// <summary>
    /// Vue InformationsDechargementParChauffeurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IInformationsDechargementParChauffeurView : IView
    {
    }

    /// <summary>
    /// Vue InformationsDechargementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IInformationsDechargementView : IView
    {
    }

    /// <summary>
    /// Vue LieuEtapePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface ILieuEtapeView : IView
    {
    }

    /// <summary>
    /// Vue ListeFamillePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IListeFamilleView : IView
    {
    }

    /// <summary>
    /// Vue MenuPrincipalChauffeurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IMenuPrincipalChauffeurView : IView
    {
    }

    /// <summary>
    /// Vue NombreAnimauxPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface INombreAnimauxView : IView
    {
    }

    /// <summary>
    /// Vue NotificationPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface INotificationView : IView
    {
    }

    /// <summary>
    /// Vue OperateurTransportPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IOperateurTransportView : IView
    {
    }

    /// <summary>
    /// Vue ParametrageSitePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IParametrageSiteView : IView
    {
    }

    /// <summary>
    /// Vue PwaPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IPwaView : IView
    {
    }

    /// <summary>
    /// Vue QuestionPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IQuestionView : IView
    {
    }

    /// <summary>
    /// Vue RecapitulatifPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IRecapitulatifView : IView
    {
    }

    /// <summary>
    /// Vue SiteDechargementPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface ISiteDechargementView : IView
    {
    }

    /// <summary>
    /// Vue SiteProprietairePage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface ISiteProprietaireView : IView
    {
    }

    /// <summary>
    /// Vue TransportPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface ITransportView : IView
    {
    }

    /// <summary>
    /// Vue UsagerAbatteurPage : cible de navigation, implémentée par la page du même nom.
    /// </summary>
    public interface IUsagerAbatteurView : IView
    {
    }
}
