/*
 * Drives the screen that starts an audit by choosing a questionnaire and, when needed, a site
 * found through a remote search. Opening the view resets all state, loads every questionnaire with
 * its children, and keeps in ListeQuestionnaireUnique only those matching the current module. The
 * commands then build a one-entry "IDM" parameter list and pass it with the chosen questionnaire
 * to StartAuditUtils.SaveAudit, and they navigate back once that call finishes. Closing the view
 * releases the lists and clears the search state, so the next opening starts from nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using Demat.ViewModel.Utils;
using GalaSoft.MvvmLight.Command;
using IView = Valderel.Core.Navigation.IView;
using MessageService = Valderel.Core.Navigation.MessageService;

namespace Demat.ViewModel.ViewModels.Audit
{
    /// <summary>
    /// Bindable state and commands for the audit start screen; every property setter goes through
    /// Set, which raises a change notification for the view.
    /// </summary>
    public class AuditEditionViewModel : DematViewModelBase
    {
        #region Membres

        private ObservableCollection<Parameter> _listeParameters;
        /// <summary>
        /// Holds the rows shown after a search; it is replaced on each successful search and
        /// emptied in place when the view closes.
        /// </summary>
        private ObservableCollection<ResultParameterAffiche> _sitesAffichesRecherches;
        private ResultParameterAffiche _siteAfficheSelectionne;
        private string _critereQuestionnaire;
        /// <summary>
        /// True only after a search that completed and returned zero rows; a failed search does not
        /// set it.
        /// </summary>
        private bool _rechercheLanceeSansResultat;
        private bool _aErreurGlobale;
        /// <summary>
        /// Kept false while questionnaires load in OnViewOpened, so the view can hide content that
        /// is not ready yet.
        /// </summary>
        private bool _isViewVisible;
        private String _messageErreurGlobale;
        private ObservableCollection<IQuestionnaire> _listeQuestionnaire;
        /// <summary>
        /// Subset of _listeQuestionnaire allowed for the current module, built in OnViewOpened.
        /// </summary>
        private ObservableCollection<IQuestionnaire> _listeQuestionnaireUnique;
        private string _questionnaireSelected;
        private string _idmSelected;
        private string _urlSelected;
        /// <summary>
        /// Questionnaire handed to SaveAudit; ConfirmStartCommand sets it from the first allowed
        /// entry, while SaveCommand and SelectionnerSiteCommand use whatever value it already
        /// holds.
        /// </summary>
        private IQuestionnaire _questionnaireItem;
        private bool _confirmPage;
        private bool _isSearchMode;
        private string _placeHolder;
        private string _critereRecherche;
        #endregion

        #region Proprietes

        public IAudit Audit { get; set; }

        public ObservableCollection<Parameter> ListeParameters
        {
            get => _listeParameters;
            set => Set(ref _listeParameters, value);
        }

        public ObservableCollection<ResultParameterAffiche> SitesAffichesRecherches
        {
            get => _sitesAffichesRecherches;
            set => Set(ref _sitesAffichesRecherches, value);
        }

        public ResultParameterAffiche SiteAfficheSelectionne
        {
            get => _siteAfficheSelectionne;
            set => Set(ref _siteAfficheSelectionne, value);
        }

        public string CritereQuestionnaire
        {
            get => _critereQuestionnaire;
            set => Set(ref _critereQuestionnaire, value);
        }

        public Boolean RechercheLanceeSansResultat
        {
            get => _rechercheLanceeSansResultat;
            set => Set(ref _rechercheLanceeSansResultat, value);
        }

        public bool AErreurGlobale
        {
            get => _aErreurGlobale;
            set => Set(ref _aErreurGlobale, value);
        }

        public bool IsViewVisible
        {
            get => _isViewVisible;
            set => Set(ref _isViewVisible, value);
        }

        public String MessageErreurGlobale
        {
            get => _messageErreurGlobale;
            set => Set(ref _messageErreurGlobale, value);
        }

        public ObservableCollection<IQuestionnaire> ListeQuestionnaire
        {
            get { return _listeQuestionnaire; }
            set { Set(ref _listeQuestionnaire, value); }
        }

        public ObservableCollection<IQuestionnaire> ListeQuestionnaireUnique
        {
            get { return _listeQuestionnaireUnique; }
            set { Set(ref _listeQuestionnaireUnique, value); }
        }

        public string QuestionnaireSelected
        {
            get { return _questionnaireSelected; }
            set { Set(ref _questionnaireSelected, value); }
        }

        public string IDMSelected
        {
            get { return _idmSelected; }
            set { Set(ref _idmSelected, value); }
        }

        public string UrlSelected
        {
            get { return _urlSelected; }
            set { Set(ref _urlSelected, value); }
        }

        public IQuestionnaire QuestionnaireItem
        {
            get { return _questionnaireItem; }
            set { Set(ref _questionnaireItem, value); }
        }

        public bool ConfirmPage
        {
            get { return _confirmPage; }
            set { Set(ref _confirmPage, value); }
        }

        public bool IsSearchMode
        {
            get => _isSearchMode;
            set => Set(ref _isSearchMode, value);
        }

        public string PlaceHolder
        {
            get { return _placeHolder; }
            set { Set(ref _placeHolder, value); }
        }

        public string CritereRecherche
        {
            get { return _critereRecherche; }
            set { Set(ref _critereRecherche, value); }
        }

        #endregion

        #region Commandes

        public System.Windows.Input.ICommand SaveCommand { get; }

        public System.Windows.Input.ICommand SearchCommand { get; }

        public System.Windows.Input.ICommand ConfirmStartCommand { get; }
        public System.Windows.Input.ICommand SelectionnerSiteCommand { get; private set; }
        public System.Windows.Input.ICommand ImportCommand { get; }
        public System.Windows.Input.ICommand BackCommand { get; }

        #endregion

        /// <summary>
        /// Wires each command to its action and starts with no error, no empty-result flag and an
        /// empty error message.
        /// </summary>
        public AuditEditionViewModel()
        {
            this.IsSearchMode = false;
            // Saves with false as the third SaveAudit argument, using the parameter list already
            // present, then returns to the previous page after the await completes.
            SaveCommand = new RelayCommand(async () =>
            {
                await StartAuditUtils.SaveAudit(QuestionnaireItem, ListeParameters, false, this);
                NavigationService.GoBack();
            });

            SearchCommand = new RelayCommand(async () =>
            {
                await RechercherAsync();
            });

            AccueilCommand = new RelayCommand(() => { NavigationService.GoBack(); });
            // Starts with the first questionnaire allowed for the module; if none is allowed,
            // nothing is saved and the command only navigates back.
            ConfirmStartCommand = new RelayCommand(async () =>
            {
                QuestionnaireItem = ListeQuestionnaireUnique.FirstOrDefault();
                if (QuestionnaireItem != null)
                {
                    ListeParameters = new ObservableCollection<Parameter>();
                    // Uses the stored identifier from settings as the IDM value, which replaces
                    // any earlier parameter list.
                    ListeParameters.Add(new Parameter() { Nom = "IDM", Value = SettingsService.Identifiant, PlaceHolder = "" });

                    // The boolean result of the save is stored but not read; navigation back
                    // follows whatever it returns.
                    bool save = await StartAuditUtils.SaveAudit(QuestionnaireItem, ListeParameters, true, this);
                }
                NavigationService.GoBack();
            });

            // Same flow as ConfirmStartCommand, except the IDM value comes from the main parameter
            // of the site row picked in the search results and QuestionnaireItem keeps its current
            // value.
            SelectionnerSiteCommand = new RelayCommand(async () =>
            {
                ListeParameters = new ObservableCollection<Parameter>();
                ListeParameters.Add(new Parameter() { Nom = "IDM", Value = SiteAfficheSelectionne.ParamPrinc, PlaceHolder = "" });

                await StartAuditUtils.SaveAudit(QuestionnaireItem, ListeParameters, true, this);
                NavigationService.GoBack();

            });

            BackCommand = new RelayCommand(() => { NavigationService.GoBack(); });
            AErreurGlobale = false;
            RechercheLanceeSansResultat = false;
            MessageErreurGlobale = string.Empty;
        }

        #region Overrides de classe parente

        protected override Task<bool> EnregistrerAsync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs the remote search with UrlSelected and CritereRecherche, wraps the returned
        /// parameters into display rows, and sets the empty-result flag from the row count, e.g.
        /// zero rows give true and three rows give false.
        /// </summary>
        private async Task RechercherAsync()
        {
            IList<IResultParameter> resultParameters;
            try
            {
                resultParameters =
                    await StartAuditUtils.SearchSomethingAsync(this.UrlSelected, CritereRecherche, this);
                SitesAffichesRecherches = new ObservableCollection<ResultParameterAffiche>(ResultParameterAffiche.CreerListe(resultParameters));
                RechercheLanceeSansResultat = SitesAffichesRecherches.Count == 0;
            }

            catch (WebServiceException e)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(e.Message, Resources.Erreur);
            }

            catch (NullReferenceException)
            {
                await MessageService.Instance.DisplayInfoMessageAsync("Impossible d'effectuer la recherche, vérifier votre connexion.",Resources.Erreur);
            }

            finally
            {
                // Runs on success and on failure, so a row chosen before the search can never stay
                // selected against a new result list.
                this.SiteAfficheSelectionne = null;
            }
        }

        /// <summary>
        /// Resets every search and selection field before loading, so a reopened view never shows a
        /// previous session's results or parameters.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            IsViewVisible = false;
            RechercheLanceeSansResultat = false;
            IsSearchMode = false;
            CritereRecherche = "";
            SitesAffichesRecherches = new ObservableCollection<ResultParameterAffiche>();
            ListeParameters = new ObservableCollection<Parameter>();
            ListeQuestionnaireUnique = new ObservableCollection<IQuestionnaire>();
            
            // Loads the questionnaires asynchronously; the view stays hidden until the filter
            // below completes.
            List<IQuestionnaire> listquest = await QuestionnaireService.GetAllWithChildren();
            ListeQuestionnaire = new ObservableCollection<IQuestionnaire>(listquest);
            // With the default module every questionnaire goes through InsertIfNotExist; otherwise
            // only those whose TypeQuestionnaire string matches the module do. For example, with
            // MOD_LPF and types LPF, DA, LPF, only the two LPF items are passed on, and a module
            // value not listed here adds none.
            foreach (IQuestionnaire itemQuestionnaireFromListQuestionnaire in ListeQuestionnaire)
            {
                if (SettingsService.ModuleCourant != Module.Default)
                {
                    if (SettingsService.ModuleCourant == Module.MOD_BIOSEC)
                    {
                        if (itemQuestionnaireFromListQuestionnaire.TypeQuestionnaire == "BIOSEC")
                            ListeQuestionnaireUnique = StartAuditUtils.InsertIfNotExist(itemQuestionnaireFromListQuestionnaire, ListeQuestionnaireUnique);
                    }
                    else if (SettingsService.ModuleCourant == Module.MOD_BIOSEC_LAV)
                    {
                        if (itemQuestionnaireFromListQuestionnaire.TypeQuestionnaire == "BIOSEC_LAV")
                            ListeQuestionnaireUnique = StartAuditUtils.InsertIfNotExist(itemQuestionnaireFromListQuestionnaire, ListeQuestionnaireUnique);
                    }
                    else if (SettingsService.ModuleCourant == Module.MOD_LPF)
                    {
                        if (itemQuestionnaireFromListQuestionnaire.TypeQuestionnaire == "LPF")
                            ListeQuestionnaireUnique = StartAuditUtils.InsertIfNotExist(itemQuestionnaireFromListQuestionnaire, ListeQuestionnaireUnique);
                    }
                    else if (SettingsService.ModuleCourant == Module.MOD_DA)
                    {
                        if (itemQuestionnaireFromListQuestionnaire.TypeQuestionnaire == "DA")
                            ListeQuestionnaireUnique = StartAuditUtils.InsertIfNotExist(itemQuestionnaireFromListQuestionnaire, ListeQuestionnaireUnique);
                    }
                }
                else
                {
                    ListeQuestionnaireUnique = StartAuditUtils.InsertIfNotExist(itemQuestionnaireFromListQuestionnaire, ListeQuestionnaireUnique);
                }

            }

            // Shows the view only after the list of allowed questionnaires is complete.
            IsViewVisible = true;
        }

        /// <summary>
        /// Adds nothing to the base behaviour; kept as an override point.
        /// </summary>
        public override async void OnViewReady(IView view)
        {
            base.OnViewReady(view);
        }

        /// <summary>
        /// Drops the parameter and questionnaire lists and empties the search results in place, so
        /// the next OnViewOpened starts from a blank screen.
        /// </summary>
        public override async void OnViewClosed(IView view)
        {
            base.OnViewClosed(view);
            ListeParameters = null;
            ListeQuestionnaire = null;
            if (SitesAffichesRecherches != null)
                SitesAffichesRecherches.Clear();
            RechercheLanceeSansResultat = false;
            CritereRecherche = "";
            if (ListeQuestionnaire != null)
                ListeQuestionnaire.Clear();
            // The filtered list is emptied rather than replaced, so the view bound to that same
            // instance sees it become empty.
            if (ListeQuestionnaireUnique != null)
                ListeQuestionnaireUnique.Clear();
        }

        #endregion
    }
}
