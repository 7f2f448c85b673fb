/*
 * Lets the user either start a new removal slip from scratch or copy one of the loading site's
 * recent abattoir slips. Opening the view loads the recent slips and builds display items from
 * them. Selecting one matches it back to the loaded slip by ID, resets its identity and state so
 * it is stored as a new record, saves it and moves to the animal-count screen.
 * ApresEnregistrementBonEnlevementAsync re-links the slip's child collections to the slip's ID,
 * saves them and then detaches them. Selection depends on the list filled by OnViewOpened, so it
 * only finds slips once that load has finished.
 */
using Valderel.Core.BusinessObject;
using Valderel.Core.Navigation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class ChoixModeSaisieViewModel : DematEleveurViewModelBase
    {
        #region Properties

        #region BonEnlevementHistorique

        /// <summary>
        /// Raw recent slips as returned by the service; the selection command looks copies up here
        /// by ID, so this stays null until the fetch in OnViewOpened completes.
        /// </summary>
        private IList<IBonEnlevement> _bonsEnlevementHistorique;

        #endregion

        #region BonEnlevementHistoriqueAffiches

        private IList<DetailBonEnlevement> _bonsEnlevementHistoriqueAffiches;

        /// <summary>
        /// Display items built from _bonsEnlevementHistorique; Set raises change notification so
        /// the bound list refreshes when it is replaced.
        /// </summary>
        public IList<DetailBonEnlevement> BonsEnlevementHistoriqueAffiches
        {
            get { return _bonsEnlevementHistoriqueAffiches; }
            set { Set(ref _bonsEnlevementHistoriqueAffiches, value); }
        }

        #endregion

        #region SaisirBonClassiqueCommand

        public ICommand SaisirBonClassiqueCommand { get; private set; }

        #endregion

        #region SelectionnerBonEnlevementHistoriqueCommand

        public ICommand SelectionnerBonEnlevementHistoriqueCommand { get; private set; }

        #endregion

        #endregion

        #region Constructeur

        public ChoixModeSaisieViewModel()
        {
            // Classic entry goes to the owner-site screen with only the loading site and no
            // prepared slip.
            SaisirBonClassiqueCommand = new RelayCommand(() =>
                NavigationService.Navigate(typeof(ISiteProprietaireView), false, SiteChargement)
            );

            // Receives the clicked display item, which is matched back to the raw slip by its ID.
            SelectionnerBonEnlevementHistoriqueCommand = new RelayCommand<DetailBonEnlevement>(
                async (bon) =>
                    await SelectionnerBonEnlevementHistoriqueAsync(bon)
            );
        }

        #endregion

        #region Gestion des évènements liés à la page

        public async override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            // The current slip is cleared so nothing from a previous visit carries over.
            BonEnlevement = null;

            // The list is emptied before the fetch so the view shows no stale entries while
            // loading.
            BonsEnlevementHistoriqueAffiches = new List<DetailBonEnlevement>();
            // Only abattoir-type slips belonging to the current loading site are fetched.
            _bonsEnlevementHistorique = await BusinessServices.BonEnlevementService.GetRecentsBonsEnlevementAsync(SiteChargement.ID, TypeBonEnlevement.Abattoir);

            BonsEnlevementHistoriqueAffiches = await DetailBonEnlevement.CreerListeAsync(_bonsEnlevementHistorique, SiteChargement, detailBonHistorique: true);
        }

        #endregion

        #region Gestion des actions sur les boutons

        protected override void AllerPagePrecedente()
        {
            //Le bon n'est pas encore enregistré en base
            NavigationService.Navigate(typeof(IHomeSiteView), false, SiteChargement);
        }

        /// <summary>
        /// Children copied from a history slip still carry their original IDs. Each one is reset to
        /// ID 0 and an empty GUID so it is stored as a new row, then linked to BonEnlevement.ID,
        /// which must already hold the saved slip's ID. Null collections are skipped.
        /// </summary>
        protected override async Task ApresEnregistrementBonEnlevementAsync()
        {
            // Les IDs doivent être initialisés en amont
            if (BonEnlevement.Lots != null)
            {
                foreach (ILot lot in BonEnlevement.Lots)
                {
                    // Le lot n'est pas en base
                    lot.ID = 0;
                    lot.GUID = Guid.Empty;
                    lot.IDBonEnlevement = BonEnlevement.ID;
                }

                await BusinessServices.LotService.SaveAsync(BonEnlevement.Lots);
            }

            if (BonEnlevement.ReponsesQuestionsICA != null)
            {
                foreach (IReponseQuestionICA reponseQuestionICA in BonEnlevement.ReponsesQuestionsICA)
                {
                    // La réponse n'est pas en base
                    reponseQuestionICA.ID = 0;
                    reponseQuestionICA.GUID = Guid.Empty;
                    reponseQuestionICA.IDBonEnlevement = BonEnlevement.ID;
                }

                await BusinessServices.ReponseQuestionICAService.SaveAsync(BonEnlevement.ReponsesQuestionsICA);
            }

            if (BonEnlevement.DemarchesQualite != null)
            {
                foreach (IBonEnlevementDemarcheQualite bonEnlevementDemarcheQualite in BonEnlevement.DemarchesQualite)
                {
                    // La réponse n'est pas en base
                    bonEnlevementDemarcheQualite.ID = 0;
                    bonEnlevementDemarcheQualite.GUID = Guid.Empty;
                    bonEnlevementDemarcheQualite.IDBonEnlevement = BonEnlevement.ID;
                }

                await BusinessServices.BonEnlevementDemarcheQualiteService.SaveAsync(BonEnlevement.DemarchesQualite);
            }

            if (BonEnlevement.Contremarques != null)
            {
                foreach (IContremarque contremarques in BonEnlevement.Contremarques)
                {
                    // La contremarque n'est pas en base
                    contremarques.ID = 0;
                    contremarques.GUID = Guid.Empty;
                    contremarques.IDBonEnlevement = BonEnlevement.ID;
                }
                await BusinessServices.ContremarqueService.SaveAsync(BonEnlevement.Contremarques);
            }

            // Once stored separately, the child lists are removed from the in-memory slip.
            BonEnlevement.Lots = null;
            BonEnlevement.ReponsesQuestionsICA = null;
            BonEnlevement.DemarchesQualite = null;
            BonEnlevement.Contremarques = null;
        }

        #endregion

        #region Méthodes propres

        private async Task SelectionnerBonEnlevementHistoriqueAsync(DetailBonEnlevement detailBonEnlevement)
        {
            // FirstOrDefault gives null when no loaded slip has that ID, which leads to the info
            // message. A match is the same object held in the history list, so the resets below
            // change that loaded entry in place.
            BonEnlevement = _bonsEnlevementHistorique.Where(b => b.ID == detailBonEnlevement.ID).FirstOrDefault();

            if (BonEnlevement == null)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(Resources.BonEnlevementInexistant, Resources.Erreur);
            }
            else
            {
                // BonEnlevement existant mais originellement saisi par un autre acheteur
                // Réinitialisation des ID
                BonEnlevement.ID = 0;
                // With ID 0 and an empty GUID the save creates a new slip rather than updating the
                // original, and it is reassigned to the current site as a draft.
                BonEnlevement.GUID = Guid.Empty;
                BonEnlevement.IDSiteChargement = SiteChargement.ID;
                BonEnlevement.Etat = EtatBonEnlevement.EnCreation;
                BonEnlevement.DateCreation = DateTime.Now;
                BonEnlevement.DateEnvoi = null;

                // Réinitialisation des réponses aux questions ICA
                if (BonEnlevement.ReponsesQuestionsICA != null)
                {
                    // Old ICA answers are dropped, so the after-save step finds no answers to
                    // re-link and they must be entered again.
                    BonEnlevement.ReponsesQuestionsICA.Clear();
                }

                // Réinitialisation des heures
                BonEnlevement.DateHeureDernierRepas = null;
                BonEnlevement.HeureMiseQuai = null;

                // Navigation happens only when the save reports success; on false the user stays
                // on this screen.
                bool resultat = await EnregistrerAsync();

                if (resultat)
                {
                    NavigationService.Navigate(typeof(INombreAnimauxView), false, SiteChargement, BonEnlevement);
                }
            }
        }
        #endregion
    }
}
