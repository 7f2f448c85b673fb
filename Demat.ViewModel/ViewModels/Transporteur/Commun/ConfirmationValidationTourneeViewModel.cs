using System;
using System.Threading.Tasks;
using Valderel.Core.Async;
using Valderel.Core.Navigation;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Demat.Business.Helpers;


namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    /// <summary>
    /// ViewModel de la vue permettant d'afficher un message avec un bouton pour aller à l'accueil
    /// </summary>
    public class ConfirmationValidationTourneeViewModel : DematChauffeurViewModelBase
    {
        /// <summary>
        /// Indique si une tâche d'envoi est en cours
        /// </summary>
        private bool _envoiEnCours = false;

        /// <summary>
        /// Indique si la tournée a été envoyée avec succès
        /// </summary>
        private bool? _envoye = null;

        /// <summary>
        /// Date et heure d'envoi de la tournée
        /// </summary>
        private DateTime _dateHeureEnvoi;

        /// <summary>
        /// Obtient ou définit une valeur indiquant si une tâche d'envoi est en cours
        /// </summary>
        public bool EnvoiEnCours
        {
            get { return _envoiEnCours; }
            set { Set(ref _envoiEnCours, value); }
        }

        /// <summary>
        /// Obtient ou définit une valeur indiquant si la tournée a été envoyée avec succès
        /// </summary>
        public bool? Envoye
        {
            get { return _envoye; }
            set { Set(ref _envoye, value); }
        }

        /// <summary>
        /// Obtient ou définit la date et heure d'envoi de la tournée
        /// </summary>
        public DateTime DateHeureEnvoi
        {
            get { return _dateHeureEnvoi; }
            set { Set(ref _dateHeureEnvoi, value); }
        }


        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="ConfirmationValidationTourneeViewModel"/>
        /// </summary>
        public ConfirmationValidationTourneeViewModel()
        {
            AccueilCommand = new RelayCommand(() =>    
            {
                // A true result leads home. A false or undecided result returns to the main menu
                // with the round, so the driver can still act on it.
                if (Envoye != null)
                {
                    if (Envoye.Value)
                        NavigationService.Navigate(typeof(IHomeChauffeurView), false, false);
                    else
                        NavigationService.Navigate(typeof(IMenuPrincipalChauffeurView), false, Tournee);
                }
                else
                    NavigationService.Navigate(typeof(IMenuPrincipalChauffeurView), false, Tournee);
            });
        }
        
        ///
        /// <see cref="IViewModel.OnViewOpened(IView)"/>
        /// 
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // Resetting to null marks the send as undecided, so an earlier result from a previous
            // opening does not drive the save or the navigation.
            Envoye = null;
            EnvoiEnCours = true;

            try
            {
                try
                {
                    string identifiant = BusinessServices.SettingsService.Identifiant;
                    string password = CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password);

                    // Envoye takes the service's answer directly. A false answer counts as an
                    // incomplete send, the same as an authorisation error.
                    var response = await WebServices.TourneeWebService.EnregistrerAsync(Tournee, identifiant, password, this);

                    Envoye = response;
                    // Set only on a normal response. The time is copied into the round only when
                    // the answer is true.
                    DateHeureEnvoi = DateTime.Now;
                }
                catch (WebServiceException webEx) // Erreur renvoyée par le service Web
                {
                    // Dans le cas d'une erreur renvoyée par le service, le message sera affiché avec un message d'information
                    // L'utilisateur pourra réessayer, mais avec un message et une icone d'information au lieu d'erreur

                    if (webEx.TypeErreur == TypeErreurWebService.Authentification)
                        Envoye = false;

                    // Shown as an information message rather than an error, because the driver can
                    // retry. Exceptions other than WebServiceException are not caught here.
                    await MessageService.Instance.DisplayInfoMessageAsync(webEx.Message, Resources.Erreur);
                }
            }
            finally
            {
                // Runs even when the send throws, so the round's state is saved whatever happened.
                // When Envoye is still null (a service error other than NonAutorise), nothing is
                // saved.
                await EnregistrerTourneeAsync();

                EnvoiEnCours = false;

                // Background sending restarts only after an explicit failure: a false response or
                // a NonAutorise error. A null result does not restart it.
                if (Envoye != null && !Envoye.Value)
                    BusinessServices.BackgroundService.Start();
            }
        }

        /// <summary>
        /// Effectue des traitements selon l'état de l'envoi
        /// </summary>
        private async Task EnregistrerTourneeAsync()
        {
            if (Envoye != null)
            {
                // A successful send marks the round as validated and stamps the send time. A
                // failed send changes only its state.
                if (Envoye.Value) // Envoi complet
                {
                    Tournee.Etat = EtatTournee.Envoyee;
                    Tournee.Type = TypeTournee.Realisee;
                    Tournee.DateHeureEnvoi = DateHeureEnvoi;
                }
                else // Envoi incomplet
                {
                    Tournee.Etat = EtatTournee.EnAttenteEnvoi;
                }
                    await BusinessServices.TourneeService.SaveAsync(Tournee);
            }
        }
    }
}
