/*
 * Prepares a driver's review screen for a tour before it is validated. OnViewOpened builds
 * DetailsTournee: a header row with the truck registration and the tour's creation date, followed
 * by rows that DetailTournee.CreerListeAsync builds from the tour's steps. It also sets
 * EstValidable from the tour state and the number of BonEnlevement records still waiting to be
 * sent. The commands open the selected step, delete the tour, or move on to confirmation.
 * OnViewClosed clears the row list, and the next opening rebuilds it.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Objects;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Valderel.Core.Navigation;
using Demat.Business.BusinessObject;

namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    public class ConsultationValidationTourneeViewModel : DematChauffeurViewModelBase
    {
        public Type TypeVuePrecedente { get; set; } = typeof(IMenuPrincipalChauffeurView);
        public ConsultationValidationTourneeViewModel()
        {
            // Reads DetailTourneeSelectionne, which the view is expected to set before running the
            // command. A row without an IDEtape sends the driver to the home view instead of to a
            // step.
            SelectionnerDetailCommand = new RelayCommand(() =>
            {
                if (DetailTourneeSelectionne.IDEtape != null)
                {
                    IEtape etape = Demat.Business.BusinessService.BusinessServices.EtapeService.GetByID(DetailTourneeSelectionne.IDEtape.Value);

                    
                    if(etape != null)
                    {
                        // Only a finished MANUT step is blocked, and it shows an info message. A
                        // MANUT step in any other state opens, and so does a step of any other
                        // type in any state.
                        if (etape.Type != TypeEtape.MANUT || etape.Etat != EtatEtape.Termine)
                        {
                            // Passing this view's type as the last argument gives the step view a
                            // page to come back to.
                            NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, etape, typeof(IConsultationValidationTourneeView));
                        }
                        else
                        {
                            MessageService.Instance.DisplayInfoMessageAsync(Properties.Resources.ModificationChargementTermineImpossible, null);
                        }
                      
                    }
                }
                else
                {
                    NavigationService.Navigate(typeof(IHomeChauffeurView), false, Tournee, typeof(IConsultationValidationTourneeView));
                }
                
            });
            // The question offers Yes, No and Cancel, but only Yes deletes; No and Cancel leave
            // the tour as it is. The service takes a list, so the single tour is wrapped in one.
            DeleteTourneeCommand = new RelayCommand(async () =>
            {
                if (await MessageService.Instance.AskQuestionAsync(QuestionType.YesNoCancel, Properties.Resources.SuppressionTourneeEnCours) == QuestionResult.Yes)
                {
                    List<ITournee> tournees = new List<ITournee>();

                    tournees.Add(Tournee);
                    // ConfigureAwait(true) keeps the navigation below on the UI thread.
                    await Demat.Business.BusinessService.BusinessServices.TourneeService.DeleteAsync(tournees).ConfigureAwait(true);
                    NavigationService.Navigate(typeof(IHomeView), false);
                }
            });
            // Navigates to the confirmation view without checking EstValidable itself.
            NextButtonCommand = new RelayCommand(() =>
           {
               NavigationService.Navigate(typeof(IConfirmationValidationTourneeView), false, Tournee);
           });
        }

        /// <summary>
        /// Backs EstValidable. OnViewOpened sets it true only when the tour is EnAttenteValidation
        /// and no BonEnlevement is left in EnAttenteEnvoi.
        /// </summary>
        private bool _estValidable;

        public bool EstValidable
        {
            get { return _estValidable; }
            set { Set(ref _estValidable, value); }
        }


        private string _url;

        public string Url
        {
            get { return _url; }
            set { Set(ref _url, value); }
        }

        private string _imageSyncText;

        public string ImageSyncText
        {
            get { return _imageSyncText; }
            set { Set(ref _imageSyncText, value); }
        }


        private IList<DetailTournee> _detailsTournee;

        public IList<DetailTournee> DetailsTournee
        {
            get { return _detailsTournee; }
            set { Set(ref _detailsTournee, value); }
        }

        private DetailTournee _detailTourneeSelectionne;

        public DetailTournee DetailTourneeSelectionne
        {
            get { return _detailTourneeSelectionne; }
            set { Set(ref _detailTourneeSelectionne, value); }
        }

        public ICommand SelectionnerDetailCommand
        {
            get;
            private set;
        }

        public ICommand DeleteTourneeCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Going back always leads to the main driver menu and carries the current tour.
        /// </summary>
        protected override void AllerPagePrecedente()
        {
            NavigationService.Navigate(typeof(IMenuPrincipalChauffeurView), false, Tournee);

        }

        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // The step query starts here but is awaited only when the rows are built, so the truck
            // lookup can run while it is pending.
            Task<IList<IReadOnlyEtape>> etapes = BusinessServices.EtapeService.FindWithLotsRegroupesByTourneeAsync(this.Tournee.ID);


            string nomCamion;
            // A tour without an IDCamion shows the resource text for an unknown truck instead of a
            // registration.
            if (this.Tournee.IDCamion != null)
                nomCamion = (await Demat.Business.BusinessService.BusinessServices.CamionService.GetByIDAsync(this.Tournee.IDCamion.Value)).Immatriculation;
            else
                nomCamion = Properties.Resources.CamionInconnu;

           

            // Builds the header text as the registration, " - ", then PrevueLe filled with the
            // creation date in day/month/year form.
            System.Text.StringBuilder sb = new StringBuilder(nomCamion).Append(" - ")
                .Append(string.Format(Properties.Resources.PrevueLe, this.Tournee.DateHeureCreation.ToString("dd/MM/yyyy")));


            // The header row goes first, so step rows always follow it.
            List<DetailTournee> detailsTournees = new List<DetailTournee>()
            {

                new DetailTournee(sb.ToString(),BusinessServices.SettingsService.Transporteur,null,null)

            };


            detailsTournees.AddRange(await DetailTournee.CreerListeAsync(await etapes, this.Tournee));
            this.DetailsTournee = detailsTournees;

            Url = Demat.Business.WebService.WebServiceBaseResource.UrlServeur;


            var bonsEnAttenteEnvoi = 0;
            // Counts pending BonEnlevement records from FindAll, which covers every record the
            // service returns and not only this tour's.
            var tousLesBons = await BusinessServices.BonEnlevementService.FindAll();
            var bonsEnAttente = tousLesBons.Where(be => be.Etat == Demat.Business.BusinessObject.Interface.EtatBonEnlevement.EnAttenteEnvoi);
            if (bonsEnAttente != null)
                bonsEnAttenteEnvoi = bonsEnAttente.Count();

            // Starts from the tour state, then any pending record forces the flag to false.
            EstValidable = Tournee.Etat == EtatTournee.EnAttenteValidation;

            
            if (bonsEnAttenteEnvoi > 0)
                EstValidable = false;

            // When there is no connection, the flag stays false and no question is asked. When
            // online, the message is singular for a count of 1, so 1 gives "bon … l'envoyer",
            // while 3 gives "bons … les envoyer".
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected && bonsEnAttenteEnvoi > 0 )
            {
                EstValidable = false;

               var e2 = "";
                if (bonsEnAttenteEnvoi == 1)
                {
                    e2 = e2 + bonsEnAttenteEnvoi.ToString() + " bon d'enlèvement est en attente d'envoi vers le serveur, voulez-vous tenter de l'envoyer ?";
                }
                else
                {
                    e2 = e2 + bonsEnAttenteEnvoi.ToString() + " bons d'enlèvements sont en attente d'envoi vers le serveur, voulez-vous tenter de les envoyer ?";
                }

                if(await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, e2) == QuestionResult.Yes)
                {
                    // A null result leaves EstValidable false. Otherwise the pending records are
                    // counted again, and validation is re-enabled only if none remain and the tour
                    // is still EnAttenteValidation.
                    var res = await BusinessServices.BackgroundService.EnvoyerTousLesBonsAsync();
                    if (res != null)
                    {
                        tousLesBons = await BusinessServices.BonEnlevementService.FindAll();
                        bonsEnAttente = tousLesBons.Where(be => be.Etat == Demat.Business.BusinessObject.Interface.EtatBonEnlevement.EnAttenteEnvoi);
                        if (bonsEnAttente != null)
                            bonsEnAttenteEnvoi = bonsEnAttente.Count();

                        if (bonsEnAttenteEnvoi == 0 && Tournee.Etat == EtatTournee.EnAttenteValidation)
                            EstValidable = true;
                    }
                }
            }
        }

        public override void OnViewClosed(IView view)
        {
            base.OnViewClosed(view);
            
            // Dropping the list when the view closes means the rows are built fresh from the
            // services each time the view opens.
            this.DetailsTournee = null;
        }
    }
}
