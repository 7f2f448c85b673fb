/*
 * Lists the saved audits of the current module, shows how many entries are waiting to be sent, and
 * launches creation, opening or forced synchronisation of audits. Opening the view calls
 * InitAsync, which reloads Items through UpdateList, computes the sync icon and text, then
 * refreshes the stored webresults of every question that has a webhook. IsObsolete is shared
 * state: it is set only when a synchronisation fails with an obsolete-application error, and from
 * then on the create and open commands refuse to act until InitAsync runs again. In the DA module,
 * creation starts and saves the audit here; in other modules it opens the edition view.
 */
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Helpers;
using Demat.Business.Properties;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Utils;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Audit
{

    public class AuditListViewModel : DematViewModelBase
    {

        #region [Propriétés]

        /// <summary>
        /// Backing field of Items, replaced wholesale by UpdateList rather than edited in place.
        /// </summary>
        private ObservableCollection<IAudit> items;
        /// <summary>
        /// Liste des items
        /// </summary>
        public ObservableCollection<IAudit> Items
        {
            // Bindings see a new list only when the whole collection is reassigned through Set, as
            // UpdateList does.
            get { return items; }
            set { Set(() => Items, ref items, value); }
        }

        /// <summary>
        /// Si l'application comporte une ou plusieurs actions bloquante
        /// </summary>
        private bool IsObsolete { get; set; }

        /// <summary>
        /// Holds either "sync.png" or "sync_warning.png", chosen in InitAsync from the number of
        /// entries waiting to be sent.
        /// </summary>
        private string _imageSyncName;
        /// <summary>
        /// Nom du l'image de synchronisation (sync, upload)
        /// </summary>
        public string ImageSyncName
        {
            get { return _imageSyncName; }
            set
            {
                Set(() => ImageSyncName, ref _imageSyncName, value);
            }
        }

        /// <summary>
        /// Built in InitAsync from that same count, for example "2 saisies en attente d'envoi".
        /// </summary>
        private string _imageSyncText;
        /// <summary>
        /// Texte de synchronisation (sync, upload)
        /// </summary>
        public string ImageSyncText
        {
            get { return _imageSyncText; }
            set
            {
                Set(() => ImageSyncText, ref _imageSyncText, value);
            }
        }

        #endregion [Propriétés]

        #region [Commandes]

        /// <summary>
        /// Commande pour créer un nouveau BSA
        /// </summary>
        public ICommand AddNewItemCommand { get; }
        public ICommand LogoutCommand { get; }
        /// <summary>
        /// Receives the tapped audit as its parameter and forwards it to the detail view.
        /// </summary>
        public ICommand SelectedCommand { get; }

        public ICommand DeconnecterCommand { get; private set; }
        public ICommand HomeCommand { get; private set; }
        /// <summary>
        /// Commande particulière pour forcer la synchronisation des audits
        /// </summary>
        public ICommand SynchronisationForceeCommand { get; private set; }

        #endregion [Commandes]

        #region [Fonctions standard]

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public AuditListViewModel()
        {
            IsBusy = false;
            // Default state before InitAsync has counted the pending entries.
            ImageSyncName = "sync.png";
            ImageSyncText = "";

            AddNewItemCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                async () =>
                {
                    // IsObsolete only becomes true in the catch below, so after an
                    // obsolete-application error no new entry can be started until the view is
                    // opened again.
                    if (IsObsolete)
                    {                        
                        await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ApplicationObsolete, Properties.Resources.Erreur);
                        return;
                    }
                    // Only the DA module creates the audit directly from this list; every other
                    // module falls through to the edition view.
                    if (BusinessServices.SettingsService.ModuleCourant == Module.MOD_DA)
                    {
                        ListeParameters = new ObservableCollection<Parameter>();
                        ListeQuestionnaireUnique = new ObservableCollection<IQuestionnaire>();
                        //Récupération de la liste des questionnaires
                        List<IQuestionnaire> listeQuestionnaire = await BusinessServices.QuestionnaireService.GetAllWithChildren();
                        //Mise en mémoire
                        ListeQuestionnaire = new ObservableCollection<IQuestionnaire>(listeQuestionnaire);

                        //Recherche des questionnaires DA
                        foreach (IQuestionnaire item in ListeQuestionnaire)
                        {
                            // Only questionnaires typed "DA" qualify, and InsertIfNotExist keeps a
                            // single copy of each so one questionnaire gives one start.
                            if (item.TypeQuestionnaire == "DA")
                            {
                                //Si le questionnaire n'existe pas, il est ajouté à la liste unique pour permettre un seul démarrage par questionnaire
                                ListeQuestionnaireUnique = StartAuditUtils.InsertIfNotExist(item, ListeQuestionnaireUnique);
                            }
                        }

                        //Récupération de la demande de saisie
                        QuestionResult reponse = await MessageService.Instance.AskQuestionAsync(QuestionType.OKCancel, "Voulez-vous démarrer une nouvelle saisie ?");

                        //Si la saisie continue
                        if (reponse == QuestionResult.OK)
                        {
                            // Set only after the user confirms, so cancelling leaves the busy
                            // indicator untouched.
                            IsBusy = true;
                            
                            //Récupération du premier questionnaire unique
                            QuestionnaireItem = ListeQuestionnaireUnique.FirstOrDefault();

                            // Null when no DA questionnaire is stored locally, for example before
                            // any import has succeeded.
                            if (QuestionnaireItem != null)
                            {
                                // The list is rebuilt so that SaveAudit receives only the IDM
                                // parameter, filled with the current user identifier.
                                ListeParameters = new ObservableCollection<Parameter>();

                                //Ajout de l'IDM pour the cas particulier : SaveAudit
                                ListeParameters.Add(new Parameter
                                {
                                    Nom = "IDM",
                                    Value = BusinessServices.SettingsService.Identifiant,
                                    PlaceHolder = "",
                                });

                                //Sauvegarde de l'audit
                                await StartAuditUtils.SaveAudit(QuestionnaireItem, ListeParameters, true, this);

                                // SaveAudit above sits outside this try, so a web service error
                                // raised there is not turned into a message here.
                                try
                                {
                                    //Synchronisation des audits auditeurs
                                    await BusinessServices.SyncService.SynchronizeAuditeurAsync(false, this);

                                    // Reloads Items so the new audit appears, and RefreshWebResult
                                    // below then walks the reloaded list.
                                    await UpdateList();

                                    // The busy indicator is cleared before the webresults
                                    // download, so the user is not blocked while it runs.
                                    IsBusy = false;

                                    //Récupération du webresult
                                    await RefreshWebResult().ConfigureAwait(false);  
                                }
                                catch (WebServiceException ex)
                                {
                                    await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Properties.Resources.Erreur);
                                    // Only this error type latches IsObsolete; other web service
                                    // errors just show their message.
                                    if (ex.TypeErreur == TypeErreurWebService.ApplicationObsolete)
                                    {
                                        IsObsolete = true;
                                    }
                                }                               
                            }
                            else
                            {               
                                await MessageService.Instance.DisplayInfoMessageAsync("Le questionnaire de la DA n'a pu être importé, veuillez vérifier votre connexion et actualiser",Properties.Resources.Erreur);
                            }

                            // Reached after success, after a caught web service error and when no
                            // questionnaire exists, so the indicator is never left on in those
                            // cases.
                            IsBusy = false;
                        }

                        // Keeps the DA module from reaching the edition navigation below, whether
                        // or not the user confirmed.
                        return;
                    }
                    // The false argument and the missing parameter mean the edition view opens for
                    // a new entry.
                    NavigationService.Navigate(typeof(IAuditEditionView), false);
                });

            AccueilCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    // AccueilCommand simply returns to the previous page in the navigation stack.
                    NavigationService.GoBack();
                });

            SelectedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<IAudit>(
                async (item) =>
                {
                    // Same obsolete guard as creation, so existing audits cannot be opened either
                    // once the flag is set.
                    if (IsObsolete)
                    {
                        await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ApplicationObsolete, Properties.Resources.Erreur);
                        return;
                    }
                    NavigationService.Navigate(typeof(IAuditDetailView), false, item);
                });

            SynchronisationForceeCommand = new GalaSoft.MvvmLight.Command.RelayCommand(
                async () =>
                {
                    await SynchronisationForcee();
                });
            // Assigned to the field, not the property, so no change notification is raised while
            // the object is being built.
            items = new ObservableCollection<IAudit>();
        }

        /// <summary>
        /// Méthode permettant l'initialisation du viewmodel
        /// </summary>
        /// <returns></returns>
        public async Task InitAsync()
        {
            // Hides the view while it loads; UpdateList makes it visible again as soon as the list
            // is filled.
            IsViewVisible = false;

            // Each opening clears the obsolete flag, giving the user a fresh attempt.
            IsObsolete = false;

            //Récupération de la liste des items
            await UpdateList();

            // The entries returned for a null module and the value 3 are the ones counted as
            // waiting to be sent.
            IList<IAudit> listeAuditsEnAttenteEnvoi = await BusinessServices.AuditService.GetAll(null, 3);

            // Cleared first because the lines below append to it; with a count of 1 the result is
            // "1 saisie en attente d'envoi".
            ImageSyncText = "";

            // Any pending entry switches the icon to the warning image.
            if (listeAuditsEnAttenteEnvoi.Count > 0)
            {
                ImageSyncName = "sync_warning.png";

                if (listeAuditsEnAttenteEnvoi.Count == 1)
                {
                    ImageSyncText = ImageSyncText + listeAuditsEnAttenteEnvoi.Count + " saisie en attente d'envoi";
                }
                else
                {
                    ImageSyncText = ImageSyncText + listeAuditsEnAttenteEnvoi.Count + " saisies en attente d'envoi";
                }
            }
            else
            {
                ImageSyncName = "sync.png";
                ImageSyncText = "Aucune saisies en attente d'envoi";
            }

            // Runs after Items is loaded, because RefreshWebResult only walks questions of the
            // listed audits.
            await RefreshWebResult().ConfigureAwait(false);

            IsViewVisible = true;
        }

        /// <summary>
        /// Méthode permettant l'actualisation de la liste des items
        /// </summary>
        /// <returns></returns>
        public async Task UpdateList()
        {
            // Maps the module setting to the text filter passed to GetAll; any other module value
            // leaves CurrentModule as it was.
            switch (BusinessServices.SettingsService.ModuleCourant)
            {
                case Module.MOD_BIOSEC:
                    CurrentModule = "BIOSEC";
                    break;
                case Module.MOD_BIOSEC_LAV:
                    CurrentModule = "BIOSEC_LAV";
                    break;
                case Module.MOD_LPF:
                    CurrentModule = "LPF";
                    break;
                case Module.MOD_DA:
                    CurrentModule = "DA";
                    break;
            }

            // Fetches the audits of the current module, with -1 as the second argument, and swaps
            // in a new collection.
            IList<IAudit> liste = await BusinessServices.AuditService.GetAll(CurrentModule, -1);
            Items = new ObservableCollection<IAudit>(liste);

            // NoItems drives the empty-list state: zero audits set it to true, any audit sets it
            // to false.
            if (Items.Count > 0)
            {
                NoItems = false;
            }
            else
            {
                NoItems = true;
            }

            IsViewVisible = true;
        }

        /// <summary>
        /// The list has nothing to save, so it always reports false.
        /// </summary>
        protected override Task<bool> EnregistrerAsync()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Initialisation à l'ouverture de la vue
        /// </summary>
        /// <param name="view"></param>
        public override async void OnViewOpened(IView view)
        {
            // Runs on every opening, so the list, the pending count and the webresults are
            // reloaded each time the view is shown.
            await InitAsync();
        }

        #endregion [Fonctions standard]

        #region [Fonctions spécifiques]

        /// <summary>
        /// Méthode de téléchargement et stockage du webresult
        /// </summary>
        /// <returns></returns>
        protected async Task RefreshWebResult()
        {
            // Both caught exception types end the whole refresh silently, so questions after the
            // failing one keep their previous stored results.
            try
            {
                foreach (IAudit item in this.Items)
                {
                    // Audits sharing a questionnaire visit the same questions, so one webhook can
                    // be fetched and stored again for each audit.
                    foreach (IPage page in item.Questionnaire.ListePages)
                    {
                        foreach (IQuestion question in page.ListeQuestions)
                        {
                            // Only questions carrying a webhook are refreshed; the call sends the
                            // user identifier and decrypted password with the webhook and question
                            // ID.
                            if (!string.IsNullOrEmpty(question.Webhook))
                            {
                                string result = await WebServices.WebhookWebService.GetWebresultAsync(BusinessServices.SettingsService.Identifiant, CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password), question.Webhook, question.ID, null);
                                if (!string.IsNullOrEmpty(result))
                                {
                                    Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(result);
                                    // The local items below is the JSON array from the response
                                    // and shadows the items field.
                                    var dataElements = data.ToObject<Newtonsoft.Json.Linq.JObject>();

                                    // Old results of the question are deleted as soon as a JSON
                                    // object arrives, so a response with no "items" array leaves
                                    // that question with no stored results.
                                    if (dataElements != null)
                                    {
                                        //Supprimer la BD où QuestionId égal à X
                                        await BusinessServices.WebresultService.DeleteByQuestionIdAsync(Int32.Parse(question.IDBdPorc));
                                        
                                        //Ajouter data
                                        var items = dataElements["items"];
                                        if (items != null)
                                        {
                                            foreach (var element in items)
                                            {
                                                // Elements lacking CODE or NOM are skipped: with
                                                // [{"CODE":"A1","NOM":"X"},{"CODE":"","NOM":"Y"}]
                                                // only A1 is saved.
                                                if (!string.IsNullOrEmpty((string)element["CODE"]) && !string.IsNullOrEmpty((string)element["NOM"]))
                                                {
                                                    Webresult webresult = new Webresult
                                                    {
                                                        Code = (string)element["CODE"],
                                                        Nom = (string)element["NOM"],
                                                        QuestionId = Int32.Parse(question.IDBdPorc),
                                                        Url = question.Webhook
                                                    };

                                                    // Each result is keyed by the parsed IDBdPorc, the
                                                    // same value used for the deletion above, so a
                                                    // refresh replaces rather than accumulates.
                                                    await BusinessServices.WebresultService.SaveAsync(webresult);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (WebServiceException) { }
            catch (SQLite.SQLiteException) { }
        }

        /// <summary>
        /// Méthode de synchronisation forcée des audits auditeurs
        /// </summary>
        /// <returns></returns>
        private async Task SynchronisationForcee()
        {
            //Synchronisation des audits auditeurs
            string message = await BusinessServices.SyncService.SynchronizeAuditeurAsync(true, this, true);

            // An empty message means nothing to report, and the user sees no dialog.
            if (!string.IsNullOrEmpty(message))
            {
                await MessageService.Instance.DisplayMessageAsync(message, "Avertissement");

                // Any message other than this exact text means something was sent, so the list
                // view is opened again with true to show the new state.
                if (message != "- Aucun envoi n'a été effectué")
                {
                    NavigationService.Navigate(typeof(IAuditListView), true);
                }
            }
        }

        #endregion [Fonctions spécifiques]


        /// <summary>
        /// Si le message doit être visible ou non
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// Bound to the busy indicator shown while a new DA entry is being created and
        /// synchronised.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                Set(() => IsBusy, ref _isBusy, value);
            }
        }

        /// <summary>
        /// Si il n'y a aucun audit enregistré
        /// </summary>
        private bool _noItems;
        /// <summary>
        /// Recomputed by UpdateList after every reload, never set elsewhere.
        /// </summary>
        public bool NoItems
        {
            get { return _noItems; }
            set
            {
                Set(() => NoItems, ref _noItems, value);
            }
        }

        private string _currentModule;
        /// <summary>
        /// Holds "BIOSEC", "BIOSEC_LAV", "LPF" or "DA", the filter UpdateList passes to GetAll.
        /// </summary>
        public string CurrentModule
        {
            get { return _currentModule; }
            set
            {
                Set(() => CurrentModule, ref _currentModule, value);
            }
        }

        /// <summary>
        /// Si la vue doit être affichée ou non
        /// </summary>
        private bool _isViewVisible;
        /// <summary>
        /// Toggled by InitAsync and UpdateList to hide the list during loading.
        /// </summary>
        public bool IsViewVisible
        {
            get { return _isViewVisible; }
            set
            {
                Set(() => IsViewVisible, ref _isViewVisible, value);
            }
        }

        private ObservableCollection<Parameter> _listeParameters;
        /// <summary>
        /// Parameters handed to SaveAudit; rebuilt on every creation attempt so no earlier value
        /// carries over.
        /// </summary>
        public ObservableCollection<Parameter> ListeParameters
        {
            get { return _listeParameters; }
            set
            {
                Set(() => ListeParameters, ref _listeParameters, value);
            }
        }

        private ObservableCollection<IQuestionnaire> _listeQuestionnaire;
        /// <summary>
        /// All questionnaires with their children, kept in memory by the create command before the
        /// DA filter is applied.
        /// </summary>
        public ObservableCollection<IQuestionnaire> ListeQuestionnaire
        {
            get { return _listeQuestionnaire; }
            set
            {
                Set(() => ListeQuestionnaire, ref _listeQuestionnaire, value);
            }
        }

        private ObservableCollection<IQuestionnaire> _listeQuestionnaireUnique;
        /// <summary>
        /// DA questionnaires without duplicates, from which only the first entry is used to start
        /// an audit.
        /// </summary>
        public ObservableCollection<IQuestionnaire> ListeQuestionnaireUnique
        {
            get { return _listeQuestionnaireUnique; }
            set
            {
                Set(() => ListeQuestionnaireUnique, ref _listeQuestionnaireUnique, value);
            }
        }

        private IQuestionnaire _questionnaireItem;
        /// <summary>
        /// Questionnaire used for the current creation; null means no DA questionnaire was found.
        /// </summary>
        public IQuestionnaire QuestionnaireItem
        {
            get { return _questionnaireItem; }
            set
            {
                Set(() => QuestionnaireItem, ref _questionnaireItem, value);
            }
        }
    }
}
