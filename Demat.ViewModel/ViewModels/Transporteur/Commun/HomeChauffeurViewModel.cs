/*
 * View model for the driver's home screen, where the driver manages a list of trucks, chooses one,
 * and reaches sync, profile and logout actions. Each time the view opens, it loads the current
 * pickup vouchers and synchronizes the driver's data. It then refreshes the sync indicator and
 * picks a tour: today's, an older one the driver confirms, or else a forecast one. In its finally
 * block it reloads the truck rows into CamionsAffiches and hooks each row's FieldValueChanged.
 * Plate edits are checked for format and duplicates through that event, and _modifie is set. Edits
 * are saved before a truck is selected, or before leaving for the profile if the driver confirms.
 * IsObsolete, set on an obsolete-application web service error, blocks adding and selecting
 * trucks.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Properties;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.ViewModel.Event;
using Demat.ViewModel.Properties;
using Demat.ViewModel.Objects;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Async;
using Valderel.Core.BusinessObject;
using Valderel.Core.Exceptions;
using Valderel.Core.Navigation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService;

namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    public class HomeChauffeurViewModel : DematChauffeurViewModelBase
    {

        #region attributs privés

        /// <summary>
        /// File name of the sync button image; CheckSynchroAsync switches it between "sync.png" and
        /// "sync_warning.png" depending on pending items.
        /// </summary>
        private string _imageSyncName;

        /// <summary>
        /// Text shown over the sync button, rebuilt by CheckSynchroAsync from the counts of tours
        /// and pickup vouchers waiting to be sent; empty when nothing is pending.
        /// </summary>
        private string _imageSyncText;

        /// <summary>
        /// Truck row currently selected in the list; cleared on each view opening and whenever a
        /// selection is refused.
        /// </summary>
        private CamionAffiche _camionAfficheSelectionne = null;

        /// <summary>
        /// Truck rows shown to the driver; replaced with a new collection on view opening and after
        /// a favourite toggle, and set to null when the view closes.
        /// </summary>
        private ObservableCollection<CamionAffiche> _camionsAffiches = null;
        #endregion

        #region attributs publics

        /// <summary>
        /// Obtient ou définit l'obsolescence de l'application.
        /// </summary>
        private bool IsObsolete
        {
            // Reset to false at each view opening and set to true when a web service call reports
            // ApplicationObsolete; while true, adding or selecting a truck only shows the
            // obsolete-application message.
            get;
            set;
        }

        /// <summary>
        /// Obtient ou définit si le chauffeur vient de changer.
        /// </summary>
        public bool ChangementChauffeur { get; set; }

        /// <summary>
        /// Obtient la référence du fichier image.
        /// </summary>
        public string ImageName
        {
            // Initialised to "star_empty.png" by the constructor.
            get;
            set;
        }

        /// <summary>
        /// Obtient ou définit le nom du fichier image.
        /// </summary>
        public string ImageSyncName
        {
            get
            {
                return _imageSyncName;
            }
            set
            {
                // MVVM Light's Set stores the value and raises PropertyChanged only when it
                // differs, so binding the button image refreshes on each switch.
                Set(ref _imageSyncName, value);
            }
        }

        /// <summary>
        /// Obtient ou définit le texte incrusté dans le bouton image.
        /// </summary>
        public string ImageSyncText
        {
            get
            {
                return _imageSyncText;
            }
            set
            {
                Set(ref _imageSyncText, value);
            }
        }

        /// <summary>
        /// Obtient ou définit le camion sélectionné.
        /// </summary>
        public CamionAffiche CamionAfficheSelectionne
        {
            get
            {
                return _camionAfficheSelectionne;
            }
            set
            {
                Set(ref _camionAfficheSelectionne, value);
            }
        }

        /// <summary>
        /// Liste des camions associés au chauffeur.
        /// </summary>
        public ObservableCollection<CamionAffiche> CamionsAffiches
        {
            get
            {
                return _camionsAffiches;
            }
            set
            {
                // Set returns true only when a different collection is stored, and the null check
                // skips the hook when OnViewClosed clears it. CollectionChanged reports only later
                // additions and removals, so callers also pass the initial items to
                // HandleCamionsAffichesCollectionChanged right after assigning.
                if (Set(ref _camionsAffiches, value) && (CamionsAffiches != null))
                {
                    // Forwards added and removed rows so each row's FieldValueChanged handler is
                    // attached when it enters the list and detached when it leaves.
                    CamionsAffiches.CollectionChanged += (s, e) => HandleCamionsAffichesCollectionChanged(e.NewItems, e.OldItems);
                }
            }
        }

        /// <summary>
        /// Obtient la commande liée à la sélection d'un camion.
        /// </summary>
        public ICommand SelectionnerCamionCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtient la commande liée à l'ajout d'un camion.
        /// </summary>
        public ICommand AjouterCamionCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtient la commande associée au bouton Supprimer un camion dans la ligne du camion.
        /// </summary>
        public ICommand SupprimerCamionCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtient la commande associé au bouton "Gérer mon profil".
        /// </summary>
        public ICommand GererProfilCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtient la commande associee au bouton "Deconnecter".
        /// </summary>
        public ICommand DeconnecterCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtient la commande associée au bouton "F".
        /// </summary>
        public ICommand AjouterFavCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtient la commande associée à la synchronisation forcée.
        /// </summary>
        public ICommand SynchronisationForceeCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Obtient le type de la vue précédente.
        /// </summary>
        public Type TypeVuePrecedente
        {
            // SelectionnerCamionAsync navigates back to this view type after a truck is chosen;
            // only for the main menu (or null) is the chosen truck passed along with the tour.
            get;
            set;
        } = typeof(IMenuPrincipalChauffeurView);

        #endregion

        #region constructeurs

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="HomeChauffeurViewModel"/>
        /// </summary>
        public HomeChauffeurViewModel()
            : base()
        {
            // Adding a truck is refused while the application is flagged obsolete; otherwise a
            // blank editable row is appended.
            AjouterCamionCommand = new RelayCommand(async () =>
            {
                if (IsObsolete)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ApplicationObsolete, Resources.Erreur);
                }
                else
                {
                    AjouterCamion();
                }
            });

            // The row is the command parameter; deletion is only carried out for manually added
            // trucks, after confirmation.
            SupprimerCamionCommand = new RelayCommand<CamionAffiche>(async camionAffiche =>
            {
                await SupprimerCamionAsync(camionAffiche);
            });

            SelectionnerCamionCommand = new RelayCommand<CamionAffiche>(async camionAffiche =>
            {
                await SelectionnerCamionAsync(camionAffiche);
            });

            // Handed to CamionAffiche.CreerListe each time rows are built, so every row carries
            // the favourite toggle command.
            AjouterFavCommand = new RelayCommand<CamionAffiche>(async camionAffiche =>
            {
                await ReverseFavCamionAsync(camionAffiche);
            });

            // Forced synchronization: passes true as the first and fourth arguments where
            // OnViewOpened passes false, and shows any error then stops without navigating.
            SynchronisationForceeCommand = new RelayCommand(async () =>
            {
                // Starts empty so a synchronization that reports nothing shows no message.
                string resultSync = "";
                try
                {
                    resultSync = await SyncService.SynchronizeChauffeurAsync(true, ChangementChauffeur, this, true);
                }
                catch (WebServiceException wsEx)
                {
                    // An obsolete-application error also flags the view model, so later add and
                    // select attempts are refused.
                    if (wsEx.TypeErreur == Business.WebService.TypeErreurWebService.ApplicationObsolete)
                    {
                        this.IsObsolete = true;
                    }
                    await MessageService.Instance.DisplayInfoMessageAsync(wsEx.Message, Resources.Erreur);
                    return;
                }
                catch (BusinessException bEx)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(bEx.Message, Resources.Erreur);
                    return;
                }

                // A non-empty result is shown as a warning; the home view is then reopened, which
                // reruns OnViewOpened, unless the result is the specific message saying nothing
                // was sent.
                if (!string.IsNullOrEmpty(resultSync))
                {
                    await MessageService.Instance.DisplayMessageAsync(resultSync, "Avertissement");

                    if (resultSync != "- Aucun envoi n'a été effectué")
                    {
                        NavigationService.Navigate(typeof(IHomeChauffeurView), true, true);
                    }
                }

            }, false);

            GererProfilCommand = new RelayCommand(async () =>
            {
                // Pending truck edits are confirmed or saved first; navigation happens only when
                // that step returns true, so Cancel or a failed save keeps the driver here.
                bool enregistrementEnCoursReussi = await DemanderConfirmationEnregistrementAsync();

                if (enregistrementEnCoursReussi)
                {
                    NavigationService.Navigate(typeof(IGestionProfilChauffeurView), false);
                }

            }, false);

            AccueilCommand = new RelayCommand(() =>
            {
                NavigationService.GoBack();
            }, false);

            DeconnecterCommand = new RelayCommand(async () =>
            {
                // Logging out clears the stored credentials, approval number and carrier, resets
                // the main profile to driver and opens the driver login view.
                QuestionResult answer = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, "Voulez vous vraiment vous déconnecter du profil chauffeur ?", "Avertissement");
                if (answer == QuestionResult.Yes)
                {
                    SettingsService.Identifiant = null;
                    SettingsService.Password = null;
                    SettingsService.NumeroAgrement = null;
                    SettingsService.Transporteur = null;
                    SettingsService.MainProfilUtilisateur = ProfilUtilisateur.Chauffeur;
                    NavigationService.Navigate(typeof(IConnexionChauffeurView), false);
                }
            }, false);

            BackButtonCommand = new RelayCommand(async () =>
            {
                NavigationService.Navigate(typeof(IHomeView), false);
            }, false);

            // Initial button images; the sync image is recomputed by CheckSynchroAsync when the
            // view opens.
            ImageName = "star_empty.png";
            ImageSyncName = "sync.png";

        }

        #endregion

        #region méthodes publiques

        /// <summary>
        ///  Cette méthode est appelée par le ViewManager à l'ouverture d'une nouvelle vue.
        /// </summary>
        /// <param name="view">View.</param> 
        public override async void OnViewOpened(IView view)
        {
            // Base handling runs first, before any loading done here.
            base.OnViewOpened(view);

            try
            {
                // Holds whichever of the two caught exception types occurred so both share one
                // display path after the try block.
                Exception exception = null;

                try
                {
                    // Cleared at each opening so a previous obsolete flag or selection does not
                    // carry over.
                    this.IsObsolete = false;
                    this.CamionAfficheSelectionne = null;

                    //BonEnlevement en cours
                    await BonEnlevementService.GetAsync();

                    // ChangementChauffeur is passed once and then cleared, so only the first
                    // synchronization after a driver change receives true.
                    await SyncService.SynchronizeChauffeurAsync(false, ChangementChauffeur, this, false);
                    ChangementChauffeur = false;
                    // Reset to the normal image before CheckSynchroAsync decides whether items are
                    // still pending.
                    ImageSyncName = "sync.png";
                    await CheckSynchroAsync();

                    //s'il vient de faire une synchro et qu'il n'y a pas de tournee
                    if (Tournee == null)
                    {
                        //Recuperation de sa tournée du jour ou la plus récente s'il n'a pas de tournée du jour.
                        IList<ITournee> searchResultTournee = await TourneeService.FindByChauffeurTypeAndEtatsAsync(SettingsService.Identifiant, TypeTournee.Realisee, new List<EtatTournee>() { EtatTournee.EnCours, EtatTournee.EnCours });

                        //S'il y a des tournees
                        if (searchResultTournee.Count > 0)
                        {
                            // Walks candidates from the first: today's tour is taken at once; an
                            // older one is offered with its creation date and, if refused, deleted
                            // and dropped from the list. For [yesterday, today], refusing
                            // yesterday deletes it and today's is then taken. If every candidate
                            // is refused, Tournee stays null.
                            while (searchResultTournee.Count > 0)
                            {
                                ITournee candidatTournee = searchResultTournee[0];
                                if (candidatTournee.DateHeureCreation.Date == DateTime.Today)
                                {
                                    Tournee = candidatTournee;
                                    break;
                                }
                                else
                                {
                                    if (await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, string.Format(Resources.AncienneTourneeEnCours, candidatTournee.DateHeureCreation.ToString("dd/MM/yyyy à H:mm")), Resources.DemandeConfirmation) == QuestionResult.Yes)
                                    {
                                        Tournee = candidatTournee;
                                        break;
                                    }
                                    else
                                    {
                                        await TourneeService.DeleteByIDAsync(candidatTournee.ID);
                                        searchResultTournee.Remove(candidatTournee);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //sinon il n'a pas de tournee planifiee donc on teste si il a une tournee previsionnelle
                            IList<ITournee> searchResultTournees = await TourneeService.FindByChauffeurTypeAndEtatsAsync(SettingsService.Identifiant, TypeTournee.Previsionnelle, new List<EtatTournee>() { EtatTournee.EnCours, EtatTournee.EnCours });

                            // With no realised tour, the first forecast tour found becomes the
                            // current one and the driver is told how many were retrieved.
                            if (searchResultTournees.Count > 0)
                            {
                                Tournee = searchResultTournees[0];
                                await MessageService.Instance.DisplayMessageAsync(string.Format(Resources.TourneesPrevisionnellesRecuperees, searchResultTournees.Count), null);
                            }
                        }
                    }
                }
                catch (WebServiceException wsEx)
                {
                    exception = wsEx;
                }
                catch (BusinessException bEx)
                {
                    exception = bEx;
                }

                // The error message is shown first; only a web service error of type
                // ApplicationObsolete also flags the application as obsolete.
                if (exception != null)
                {
                    WebServiceException wsEx = exception as WebServiceException;

                    await MessageService.Instance.DisplayInfoMessageAsync(exception.Message, Resources.Erreur);

                    if (wsEx != null)
                    {
                        if (wsEx.TypeErreur == Business.WebService.TypeErreurWebService.ApplicationObsolete)
                        {
                            this.IsObsolete = true;
                        }
                    }
                }
            }
            finally
            {
                //Récupération des camions du chauffeur
                IList<ICamion> listeCamions = await CamionService.FindByChauffeurAsync(SettingsService.Identifiant);

                // Chargement des camions
                CamionsAffiches = new ObservableCollection<CamionAffiche>(CamionAffiche.CreerListe(listeCamions, SettingsService.Transporteur, this.AjouterFavCommand));
                // Hooks the handler on the rows just loaded, since the collection's
                // CollectionChanged fires only for later changes.
                HandleCamionsAffichesCollectionChanged(CamionsAffiches, null);
                // The freshly loaded list counts as unmodified, clearing any flag left by earlier
                // edits.
                _modifie = false;
            }
        }

        /// <summary>
        /// Cette méthode est exécutée lors de la fermeture de la vue.
        /// </summary>
        /// <param name="view">View.</param>
        public override void OnViewClosed(IView view)
        {
            base.OnViewClosed(view);

            // Clearing the collection drops the rows; the setter's null check skips the
            // subscription.
            CamionsAffiches = null;
        }

        #endregion

        #region méthodes protégées

        /// <summary>
        /// Asks only when _modifie is set. Yes saves and returns the save result, Cancel returns
        /// false, and No falls through to true, so the caller proceeds and the unsaved edits are
        /// dropped when the list is reloaded. With no pending edits it returns true without asking.
        /// </summary>
        protected override async Task<bool> DemanderConfirmationEnregistrementAsync()
        {
            // S'il y a des modifications
            if (_modifie)
            {
                QuestionResult result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNoCancel, Resources.ConfirmationEnregistrement, Resources.DemandeConfirmation);

                switch (result)
                {
                    // Le chauffeur confirme l'enregistrement
                    case QuestionResult.Yes:
                        return await EnregistrerCamionAsync();
                    // Le chauffeur annule
                    case QuestionResult.Cancel:
                        return false;
                }
            }

            return true;
        }

        #endregion

        #region méthodes privées

        /// <summary>
        /// Sélectionner un camion
        /// </summary>
        /// <param name="camionAffiche"> Le camion selectionné</param>
        private async Task SelectionnerCamionAsync(CamionAffiche camionAffiche)
        {
            // While obsolete, the selection is refused and cleared.
            if (IsObsolete)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ApplicationObsolete, Resources.Erreur);
                CamionAfficheSelectionne = null;
            }
            else
            {
                // All truck rows are saved first; an invalid entry, a save already running or a
                // business error returns false and nothing further happens.
                if (await EnregistrerCamionAsync())
                {
                    // A row with an entry field uses the typed plate, otherwise the stored plate
                    // of the truck.
                    string immatriculationStr = camionAffiche.ImmatriculationSaisie == null ? camionAffiche.Immatriculation : (string)camionAffiche.ImmatriculationSaisie.ValeurSaisie;

                    // Looks up the stored truck for this driver and plate; if none is found, the
                    // selection silently does nothing.
                    ICamion camion = await CamionService.FindByChauffeurAndImmatriculationAsync(SettingsService.Identifiant, immatriculationStr);
                    if (camion != null)
                    {
                        // The current tour, if any, is linked to the chosen truck and saved before
                        // navigating.
                        if (Tournee != null)
                        {
                            Tournee.IDCamion = camion.ID;
                            await TourneeService.SaveAsync(Tournee);
                        }

                        if (TypeVuePrecedente == null || TypeVuePrecedente == typeof(IMenuPrincipalChauffeurView))
                        {
                            NavigationService.Navigate(typeof(IMenuPrincipalChauffeurView), false, Tournee, camion);
                        }
                        else
                        {
                            NavigationService.Navigate(TypeVuePrecedente, false, Tournee);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverse le booléen Favori du camion.
        /// </summary>
        /// <returns>true si l'enregistrement a réussi, false sinon.</returns>
        /// <param name="camionAffiche">Camion affiche.</param>
        private async Task<bool> ReverseFavCamionAsync(CamionAffiche camionAffiche)
        {
            // Same plate choice as SelectionnerCamionAsync: the typed value when the row has an
            // entry field, else the stored plate.
            string immatriculationStr = camionAffiche.ImmatriculationSaisie == null ? camionAffiche.Immatriculation : (string)camionAffiche.ImmatriculationSaisie.ValeurSaisie;

            ICamion camion = await CamionService.FindByChauffeurAndImmatriculationAsync(SettingsService.Identifiant, immatriculationStr);
            if (camion != null)
            {
                // Flips and saves the favourite flag, then rebuilds every row from stored trucks
                // so the list shows the new state; any unsaved row edits are replaced by stored
                // data.
                camion.Favori = !camion.Favori;
                await CamionService.SaveAsync(camion);

                // Chargement des camions
                IList<ICamion> listeCamions = await CamionService.FindByChauffeurAsync(SettingsService.Identifiant);
                CamionsAffiches = new ObservableCollection<CamionAffiche>(CamionAffiche.CreerListe(listeCamions, SettingsService.Transporteur, this.AjouterFavCommand));
                HandleCamionsAffichesCollectionChanged(CamionsAffiches, null);

                // Returns true only when a stored truck matched the plate; false when the lookup
                // found none.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false as soon as one row's entry is marked invalid; rows without an entry field
        /// are ignored, and an empty list gives true.
        /// </summary>
        private bool ControlerValiditeSaisie()
        {
            bool result = true;

            foreach (var camion in CamionsAffiches)
            {
                if (camion.ImmatriculationSaisie != null && camion.ImmatriculationSaisie.ValeurInvalide)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private async Task<bool> EnregistrerCamionAsync()
        {
            // Guard against overlapping saves: a second call while one is running returns false at
            // once; the finally block clears the flag even when an exception is thrown.
            if (_enregistrementEnCours)
            {
                return false;
            }

            _enregistrementEnCours = true;

            try
            {
                // Any invalid row blocks the whole save, and the selection is cleared so the
                // driver stays on the list.
                if (!ControlerValiditeSaisie())
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(Demat.ViewModel.Properties.Resources.ChampEnErreur, Demat.ViewModel.Properties.Resources.Erreur);
                    this.CamionAfficheSelectionne = null;
                    return false;
                }

                // Enregistrement des camions
                IList<ICamion> lstCamion = new List<ICamion>();
                string identifiant = SettingsService.Identifiant;

                foreach (CamionAffiche camionAffiche in CamionsAffiches)
                {
                    // Only rows with an entry field are saved; each becomes a new truck object
                    // owned by the current driver and marked as manually added.
                    if(camionAffiche.ImmatriculationSaisie != null)
                    { 
                        ICamion camion = CamionService.CreateObject();
                    
                        camion.ID = camionAffiche.ID;
                        // The plate is trimmed and uppercased before saving, e.g. " ab-123-cd "
                        // becomes "AB-123-CD".
                        camion.Immatriculation = ((string)camionAffiche.ImmatriculationSaisie.ValeurSaisie).Trim().ToUpper();
                        camion.IDChauffeur = identifiant;
                        camion.EstAjouteManuellement = true;

                        lstCamion.Add(camion);
                    }
                }

                // Saves the whole batch in one call; a BusinessException is shown and the method
                // returns false.
                await CamionService.SaveAsync(lstCamion);

                // Donnee enregistree
                return true;
            }
            catch (BusinessException bEx)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(bEx.Message, Demat.ViewModel.Properties.Resources.Erreur);
            }
            finally
            {
                _enregistrementEnCours = false;
            }

            // Donnee non enregistree
            return false;
        }

        /// <summary>
        /// Creates a blank row for the current carrier and validates its empty entry so the new row
        /// does not start with an empty-field error.
        /// </summary>
        private void AjouterCamion()
        {
            CamionAffiche camionAffiche = new CamionAffiche(SettingsService.Transporteur, null);

            // Validation du camion afin de ne pas provoquer une erreur de champ vide
            camionAffiche.ImmatriculationSaisie.ValiderValeurSaisie();

            if ((camionAffiche != null) && (CamionsAffiches != null))
            {
                // Adding to the collection raises CollectionChanged, which hooks the plate-change
                // handler on the new row.
                CamionsAffiches.Add(camionAffiche);
            }

            // Marks pending edits so leaving for the profile asks for confirmation.
            _modifie = true;
        }

        /// <summary>
        /// Supprime un camion
        /// </summary>
        /// <param name="camionAffiche">Camion affiche.</param>
        private async Task SupprimerCamionAsync(CamionAffiche camionAffiche)
        {
            // Si l'utilisateur a ajouté manuellement le camion
            if (camionAffiche.EstAjouteManuellement)
            {
                // Only manually added trucks can be deleted, and only after the driver confirms.
                QuestionResult answer = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionCamion, Resources.ConfirmationSuppression);

                if (answer == QuestionResult.Yes)
                {
                    // Finds the realised tours of this truck that are in progress or awaiting
                    // validation; if any exist, a second confirmation is needed and No cancels the
                    // whole deletion, keeping the truck.
                    IList<ITournee> listTournee = await TourneeService.FindByCamionTypeAndEtatsAsync(camionAffiche.ID, TypeTournee.Realisee, new List<EtatTournee>() { EtatTournee.EnCours, EtatTournee.EnCours, EtatTournee.EnAttenteValidation });

                    if (listTournee.Count > 0)
                    {
                        QuestionResult answer2 = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionTourneeAssocieeCamion, Resources.ConfirmationSuppression);
                        if (answer2 == QuestionResult.No)
                        {
                            return;
                        }

                        // If the current tour is among those being deleted, it is cleared so the
                        // view model does not keep a deleted tour.
                        if (Tournee != null)
                        {
                            if (listTournee.Where(t => t.ID == Tournee.ID).FirstOrDefault() != null)
                            {
                                Tournee = null;
                            }
                        }

                        await TourneeService.DeleteAsync(listTournee);
                    }

                    // Removing the row raises CollectionChanged, which detaches its handler.
                    CamionsAffiches.Remove(camionAffiche);

                    if (camionAffiche.ImmatriculationSaisie != null)
                    {
                        string oldImmat = camionAffiche.ImmatriculationSaisie.ValeurSaisie as string;

                        if (oldImmat != null)
                        {
                            // The removed plate may leave a single remaining row holding it, which
                            // then loses its duplicate error.
                            MajUniciteCamion(oldImmat);
                        }
                    }

                    // S'il s'agit d'un camion déjà enregistré
                    if (camionAffiche.ID > 0)
                    {
                        // Suppression du camion
                        await CamionService.DeleteByIDAsync(camionAffiche.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only on entries not already invalid. The typed plate is normalised with
        /// FormaterImmatriculation and compared, ignoring case, with every other row: stored trucks
        /// by their stored plate, manually added rows by their typed value. On the first match only
        /// this row gets the duplicate error; the other row is left unchanged.
        /// </summary>
        private void VerifierUniciteCamion(CamionAffiche camionSaisie)
        {
            bool result = true;

            if (!camionSaisie.ImmatriculationSaisie.ValeurInvalide)
            {
                string immatriculation = camionSaisie.ImmatriculationSaisie.ValeurSaisie as string;

                if (immatriculation != null)
                {
                    immatriculation = CamionService.FormaterImmatriculation(immatriculation);

                    foreach (CamionAffiche camionAffiche in CamionsAffiches)
                    {
                        if (camionSaisie != camionAffiche)
                        {
                            string strImmatriculation = null;

                            if (!camionAffiche.EstAjouteManuellement)
                            {
                                strImmatriculation = camionAffiche.Immatriculation;
                            }
                            else
                            {
                                if (camionAffiche.ImmatriculationSaisie != null)
                                {
                                    string aux = camionAffiche.ImmatriculationSaisie.ValeurSaisie as string;

                                    if (aux != null)
                                    {
                                        strImmatriculation = aux;
                                    }
                                }
                            }

                            if (strImmatriculation != null)
                            {
                                strImmatriculation = CamionService.FormaterImmatriculation(strImmatriculation);

                                if (immatriculation.Equals(strImmatriculation, StringComparison.OrdinalIgnoreCase))
                                {
                                    result = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (!result)
                    {
                        camionSaisie.ImmatriculationSaisie.AjouterErreur(Resources.CamionDoublon);
                    }
                }
            }
        }

        /// <summary>
        /// Mettre à jour l'unicité du camion si une immatriculation vient d'être modifiée
        /// </summary>
        /// <param name="oldImmatriculation">Ancienne valeur de l'immatriculation du camion modifié.</param>
        private void MajUniciteCamion(string oldImmatriculation)
        {
            // Called after a plate leaves a row, by edit or removal. Counts the rows whose typed
            // plate still matches the old one after normalisation; if exactly one remains, it is
            // no longer a duplicate and its error is removed. If two or more still share it, their
            // errors stay.
            if (!string.IsNullOrWhiteSpace(oldImmatriculation))
            {
                oldImmatriculation = CamionService.FormaterImmatriculation(oldImmatriculation);

                IList<CamionAffiche> listeCamions = CamionsAffiches.Where(c =>
                {
                    if (c.ImmatriculationSaisie != null)
                    {
                        string immat = c.ImmatriculationSaisie.ValeurSaisie as string;

                        if (immat != null)
                        {
                            immat = CamionService.FormaterImmatriculation(immat);

                            return oldImmatriculation.Equals(immat, StringComparison.OrdinalIgnoreCase);
                        }
                    }

                    return false;
                }).ToList();

                if (listeCamions.Count == 1)
                {
                    listeCamions[0].ImmatriculationSaisie.SupprimerErreur(Resources.CamionDoublon);
                }
            }
        }

        /// <summary>
        /// Met à jour l'indicateur de synchronisation selon les éléments en attente d'envoi.
        /// </summary>
        private async Task CheckSynchroAsync()
        {
            int nbTourneeEnAttenteSync = 0;
            int nbBeEnAttenteSync = 0;

            #region bucket

            // Fetches realised tours in progress or awaiting sending, then counts only those
            // awaiting sending.
            IList<ITournee> lstTourneesAEnvoyer = await TourneeService.FindByChauffeurTypeAndEtatsAsync(SettingsService.Identifiant, TypeTournee.Realisee, new List<EtatTournee>() { EtatTournee.EnCours, EtatTournee.EnAttenteEnvoi });

            nbTourneeEnAttenteSync = lstTourneesAEnvoyer.Count(tournee => tournee.Etat == EtatTournee.EnAttenteEnvoi);

            // Pickup vouchers awaiting sending are counted across all vouchers returned by
            // FindAll.
            IList<IBonEnlevement> lstBesAEnvoyer = await BonEnlevementService.FindAll();
            IEnumerable<IBonEnlevement> lstBucket = lstBesAEnvoyer.Where(be => be.Etat == EtatBonEnlevement.EnAttenteEnvoi);
            if (lstBucket != null)
            {
                nbBeEnAttenteSync = lstBucket.Count();
            }
            ImageSyncText = "";
            // Any pending item switches the image to the warning version and builds the text, e.g.
            // 2 tours and 1 voucher give "2 tournées en attente,1 bon d'enlèvement en attente ";
            // singular or plural wording follows each count.
            if (nbTourneeEnAttenteSync > 0 || nbBeEnAttenteSync > 0)
            {

                ImageSyncName = "sync_warning.png";
                if (nbTourneeEnAttenteSync > 0)
                {
                    if (nbTourneeEnAttenteSync == 1)
                    {
                        ImageSyncText += nbTourneeEnAttenteSync.ToString() + " tournée en attente,";
                    }
                    else
                    {
                        ImageSyncText += nbTourneeEnAttenteSync.ToString() + " tournées en attente,";
                    }
                }
                if (nbBeEnAttenteSync > 0)
                {
                    if (nbBeEnAttenteSync == 1)
                    {
                        ImageSyncText += nbBeEnAttenteSync.ToString() + " bon d'enlèvement en attente ";
                    }
                    else
                    {
                        ImageSyncText += nbBeEnAttenteSync.ToString() + " bons d'enlèvements en attente ";
                    }
                }


            }
            else
            {
                ImageSyncName = "sync.png";
            }

            #endregion
        }

        /// <summary>
        /// Gère la collection d'objet métier.
        /// </summary>
        /// <param name="newList">Nouvelle liste d'objets métier.</param>
        /// <param name="oldList">Ancienne liste d'objets métier.</param>
        private void HandleCamionsAffichesCollectionChanged(IList newList, IList oldList)
        {
            // En cas d'ajout
            if (newList != null)
            {
                // Ajout d'un gestionnaire de modification pour les objets métier de la collection
                // afin de propager les erreurs des objets métier vers la collection.
                foreach (CamionAffiche camion in newList)
                {
                    camion.FieldValueChanged += OnImmatriculationSaisieChanged;
                }
            }

            if (oldList != null)
            {
                // Suppression du gestionnaire de modification pour les anciens objets métier de la collection
                foreach (CamionAffiche camion in oldList)
                {
                    camion.FieldValueChanged -= OnImmatriculationSaisieChanged;
                }
            }
        }

        private void OnImmatriculationSaisieChanged(object sender, FieldValueChangedEventArgs e)
        {
            // Reacts only to changes of the entry field: marks pending edits, adds a format error
            // when the new plate is not valid, releases the old plate's duplicate, then checks the
            // new plate.
            CamionAffiche camionAffiche = (CamionAffiche)sender;

            if (e.ParameterName == "ImmatriculationSaisie")
            {
                _modifie = true;

                // The format check is skipped when the entry is already invalid, so errors do not
                // pile up.
                if (!camionAffiche.ImmatriculationSaisie.ValeurInvalide)
                {
                    string immatriculation = camionAffiche.ImmatriculationSaisie.ValeurSaisie as string;

                    if (immatriculation != null && !CamionService.VerifierValiditeImmatriculation(immatriculation))
                    {
                        camionAffiche.ImmatriculationSaisie.AjouterErreur(Resources.ErreurFormatInvalide);
                    }
                }

                string oldImmatriculation = e.OldValue as string;

                // Releasing the old plate before checking the new one matters: if rows X and Y
                // both held "AA" and X changes to "BB", Y's duplicate error is cleared, then X is
                // checked against the others for "BB".
                if (oldImmatriculation != null)
                {
                    MajUniciteCamion(oldImmatriculation);
                }

                VerifierUniciteCamion(camionAffiche);
            }
        }

        #endregion
    }
}
