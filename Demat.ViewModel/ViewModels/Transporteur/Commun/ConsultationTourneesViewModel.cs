/*
 * Lists a driver's tours and opens the chosen one for validation. When the view opens,
 * OnViewOpened asks TourneeService for the tours of the identifier held in SettingsService that
 * are of type Realisee and in state EnAttenteValidation or EnCours. It wraps each one in a
 * TourneeAffichee and publishes them through TourneesAffichees. Selecting an entry and running
 * SelectionnerTourneeCommand navigates to the validation view, and closing the view drops the
 * list.
 */
namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using Business.BusinessObject.Interface;
    using static Demat.Business.BusinessService.BusinessServices;
    using Business.BusinessService.Interface;
    using Valderel.Core.Navigation;
    using GalaSoft.MvvmLight.Command;

    public class ConsultationTourneesViewModel : DematChauffeurViewModelBase
    {
        #region Fields

        private IList<TourneeAffichee> _tourneesAffichees;
        private TourneeAffichee _tourneeAfficheeSelectionne;

        #endregion Fields

        #region Constructors

        public ConsultationTourneesViewModel()
        {
            // Expects TourneeAfficheeSelectionne to be set when run; it passes the selected
            // entry's ITournee and this view's type to the validation view.
            this.SelectionnerTourneeCommand = new RelayCommand(() => this.NavigationService.Navigate(typeof(IConsultationValidationTourneeView), false, this.TourneeAfficheeSelectionne.Tournee, typeof(IConsultationTourneesView)));
        }

        #endregion Constructors

        #region Properties

        public IList<TourneeAffichee> TourneesAffichees
        {
            get
            {
                return this._tourneesAffichees;
            }

            set
            {
                this.Set(() => this.TourneesAffichees, ref this._tourneesAffichees, value);
            }
        }

        public TourneeAffichee TourneeAfficheeSelectionne
        {
            get
            {
                return this._tourneeAfficheeSelectionne;
            }

            set
            {
                this.Set(() => this.TourneeAfficheeSelectionne, ref this._tourneeAfficheeSelectionne, value);
            }
        }

        public ICommand SelectionnerTourneeCommand { get; private set; }

        #endregion Properties

        #region Methods

        public async override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            var businessService = TourneeService;
            // Only tours that match the Realisee type and one of the two listed states come back;
            // an empty result still yields an empty, non-null list below.
            var tournees = await businessService.FindByChauffeurTypeAndEtatsAsync(SettingsService.Identifiant, TypeTournee.Realisee, new List<EtatTournee> { EtatTournee.EnAttenteValidation, EtatTournee.EnCours });
            // The list is filled before it is assigned, so bindings are notified once with all the
            // items; a fresh list replaces the previous one on every opening.
            var tourneesAffichees = new List<TourneeAffichee>();
            foreach (var tournee in tournees)
            {
                tourneesAffichees.Add(new TourneeAffichee(tournee));
            }

            this.TourneesAffichees = tourneesAffichees;
        }

        public override void OnViewClosed(IView view)
        {
            base.OnViewClosed(view);
            // Setting null on close releases the loaded tours until the next opening reloads them.
            this.TourneesAffichees = null;
        }

        protected override void AllerPagePrecedente()
        {
            // Going back leads to the driver's main menu and carries the current Tournee along.
            this.NavigationService.Navigate(typeof(IMenuPrincipalChauffeurView), false, this.Tournee);
        }

        #endregion Methods
    }
}
