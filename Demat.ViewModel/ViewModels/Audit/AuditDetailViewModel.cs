/*
 * Presents one audit on a detail screen and drives its actions: question entry, viewing results,
 * deleting, publishing and synchronising answers with the server. OnViewOpened loads the
 * questionnaire, sets role-based flags and builds the Parameters text from two JSON documents.
 * OnViewReady then calls UpdateResultat, which in the quality module computes the result labels on
 * a background task before showing the view. SyncAuditAsync packages the audit and its stored
 * answers as JSON, sends them through the audit web service, and saves the audit with its sync
 * date when the server returns a matching id. CheckSynchro decides whether to sync based on
 * connectivity, elapsed time and answers changed since the last sync, then refreshes the sync icon
 * and label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Utils;
using Valderel.Core.Navigation;
using Demat.ViewModel.Properties;
using Demat.Business.BusinessService.Interface.Audit;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Async;
using Demat.Business.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;

namespace Demat.ViewModel.ViewModels.Audit
{
    #region AuditDetailViewModel class

    /// <summary>
    /// Defines a view-model containing the details of a audit.
    /// </summary>
    public class AuditDetailViewModel : DematSendViewModelBase
    {
        #region Fields

        /// <summary>
        /// Hides the view until its data is ready: reset on every opening, and set to true again by
        /// UpdateResultat.
        /// </summary>
        private bool _viewVisible;
        private bool _saisieFicheEngagementVisible;
        private string _parameters;
        /// <summary>
        /// Sync status text, written by SyncAuditAsync and CheckSynchro.
        /// </summary>
        private string _titleSync;
        private string _titleFiche;
        private string _libelleResultat;
        /// <summary>
        /// Holds an image file name: "envoye.png" marks a synced audit and an empty string hides
        /// the icon.
        /// </summary>
        private string _imageSourceSync;
        /// <summary>
        /// Gates SyncAuditAsync: when false, that method returns without sending anything.
        /// </summary>
        private bool _isSynchronisable;
        /// <summary>
        /// The question bound to the current list selection.
        /// </summary>
        private IQuestion _selectedItem;

        #endregion

        #region Properties

        /// <summary>
        /// Obtient ou définit la visibilité de la vue.
        /// </summary>
        public bool ViewVisible
        {
            get { return _viewVisible; }
            set { Set(ref _viewVisible, value); }
        }

        /// <summary>
        /// Obtient ou définit la visibilité du bouton pour saisir une fiche d'engagement.
        /// </summary>
        public bool SaisieFicheEngagementVisible
        {
            get { return _saisieFicheEngagementVisible; }
            set { Set(ref _saisieFicheEngagementVisible, value); }
        }

        /// <summary>
        /// Obtient la liste des paramètres de l'audit.
        /// </summary>
        public string Parameters
        {
            get { return _parameters; }
            set { Set(ref _parameters, value); }
        }

        /// <summary>
        /// Obtient ou définit le texte de synchronisation de l'audit.
        /// </summary>
        public string TitleSync
        {
            get { return _titleSync; }
            set { Set(ref _titleSync, value); }
        }

        /// <summary>
        /// Obtient ou définit le libellé du bouton de la fiche d'engagement.
        /// </summary>
        public string TitleFiche
        {
            get { return _titleFiche; }
            set { Set(ref _titleFiche, value); }
        }

        /// <summary>
        /// Obtient ou définit le texte pour afficher le résultat de l'audit.
        /// </summary>
        public string LibelleResultat
        {
            get { return _libelleResultat; }
            set { Set(ref _libelleResultat, value); }
        }

        /// <summary>
        /// Obtient ou définit le chemin de l'image à afficher en fonction de la syncrhonisation de l'audit.
        /// </summary>
        public string ImageSourceSync
        {
            get { return _imageSourceSync; }
            set { Set(ref _imageSourceSync, value); }
        }

        /// <summary>
        /// Obtient ou définit la synchronisabilité d'un audit.
        /// </summary>
        public bool IsSynchronisable
        {
            get { return _isSynchronisable; }
            set { Set(ref _isSynchronisable, value); }
        }

        /// <summary>
        /// Obtient la commande de saisie de questionnaire.
        /// </summary>
        public ICommand SaisieQuestionnaireCommand { get; }

        /// <summary>
        /// Obtient la commande de suppression d'audit.
        /// </summary>
        public ICommand DeleteAuditCommand { get; }

        /// <summary>
        /// Obtient la commande pour afficher les informations
        /// </summary>
        public ICommand InfoSiteCommand { get; }

        /// <summary>
        /// Obtient la commande de synchronisation de l'audit
        /// </summary>
        public ICommand SyncCommand { get; }

        /// <summary>
        /// Obtient la commande pour terminer un audit/une enquête
        /// </summary>
        public ICommand PublishCommand { get; }

        /// <summary>
        /// Obtient la commande pour afficher les paramètres d'un audit
        /// </summary>
        public ICommand ParamCommand { get; }

        /// <summary>
        /// Obtient la commande pour afficher le formulaire de saisie de la fiche d'engagement
        /// </summary>
        public ICommand FeuilleEngagementCommand { get; }

        /// <summary>
        /// Commande permettant d'afficher le résultat d'un audit.
        /// </summary>
        public ICommand ResultatAuditCommand { get; }

        /// <summary>
        /// Commande permettant de visualiser le questionnaire pendant la saisie de rponse
        /// </summary>
        public ICommand VisualiserQuestionnaireCommand { get; }

        /// <summary>
        /// Plain auto-property with no change notification; OnViewOpened sets it from the audit
        /// name.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Obtient ou définit l'élément sélectionné.
        /// </summary>
        public IQuestion SelectedItem
        {
            get { return _selectedItem; }
            set { Set(ref _selectedItem, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="AuditDetailViewModel"/>.
        /// </summary>
        public AuditDetailViewModel()
        {
            // Initialise les propriétés.
            ViewVisible = false;
            // Sync text and icon stay empty until CheckSynchro or SyncAuditAsync fills them.
            TitleSync = "";
            // Default label, which UpdateResultat restores unless the FicheValidated setting is
            // "true".
            TitleFiche = "Saisir fiche d'engagement";
            ImageSourceSync = "";

            // Initialisation des commandes.
            SaisieQuestionnaireCommand = new RelayCommand(SaisieQuestionnaire);
            VisualiserQuestionnaireCommand = new RelayCommand(VisualiserQuestionnaire);
            AccueilCommand = new RelayCommand(() => NavigationService.GoBack());
            // The delete, info and publish commands wrap async tasks in lambdas so that
            // RelayCommand can take them.
            DeleteAuditCommand = new RelayCommand(async () => await DeleteAudit());
            InfoSiteCommand = new RelayCommand(async () => await InfoSite());
            PublishCommand = new RelayCommand(async () => await AuditUtils.PublishAuditAsync(this, true));
            // The engagement form, questionnaire, results and parameter screens each receive the
            // current Audit as the navigation argument.
            FeuilleEngagementCommand = new RelayCommand(() => NavigationService.Navigate(typeof(IFeuilleEngagementView), false, Audit));
            SyncCommand =
                new RelayCommand(
                    async () =>
                    {
                        // A manual sync checks connectivity first; offline, the user gets a
                        // message and SyncAuditAsync is not called.
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            await SyncAuditAsync().ConfigureAwait(false);
                        }
                        else
                        {
                            await
                                MessageService.Instance.DisplayInfoMessageAsync(
                                    "Aucune connexion internet", "Erreur");
                        }
                    });

            // Uses the same family-list view as VisualiserQuestionnaire and differs only by the
            // extra true argument.
            ResultatAuditCommand = new RelayCommand(() => NavigationService.Navigate(typeof(IListeFamilleView), false, Audit, true));
            ParamCommand =
                new RelayCommand(() => NavigationService.Navigate(typeof(IAuditParamView), false, Audit));
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Runs each time the view opens; because it is async void, callers do not wait for the
        /// questionnaire load or the parameter parsing to finish.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            // Keeps the view hidden until UpdateResultat shows it again.
            ViewVisible = false;
            base.OnViewOpened(view);
            IsSynchronisable = true;
            SaisieFicheEngagementVisible = false;
            Title = Audit.Nom;
            // Reloads the questionnaire with its children so that its Parametres JSON is available
            // for the parsing below.
            Audit.Questionnaire =
                await BusinessServices.QuestionnaireService.GetByIDWithChildren(Audit.IdQuestionnaire);

            // Any positive EnCours value counts as in progress; zero or a negative value does not.
            if (Audit.EnCours > 0)
            {
                IsEnCours = true;
            }
            else
            {
                IsEnCours = false;
            }

            // Every profile counts as auditor except an inspector outside the Corbeille module.
            IsAuditeur = true;
            if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Inspecteur
                && BusinessServices.SettingsService.ModuleCourant != Module.Corbeille)
            {
                IsAuditeur = false;
            }

            // Inspectors in the quality module cannot sync, so SyncAuditAsync does nothing for
            // them.
            if (BusinessServices.SettingsService.ModuleCourant == Module.Qualite &&
                BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Inspecteur)
            {
                IsSynchronisable = false;
            }

            // A parsing error in either JSON document leaves Parameters at its previous value,
            // because the catch below does nothing.
            try
            {
                ObservableCollection<Parameter> parameters = new ObservableCollection<Parameter>();
                // The questionnaire's Parametres JSON lists the expected entries under "entrees",
                // each with a "nom" and a "placeholder"; only these names are looked up in the
                // audit.
                JObject paraQuestionnaire = JObject.Parse(Audit.Questionnaire.Parametres);
                if (paraQuestionnaire != null)
                {
                    foreach (JObject p in paraQuestionnaire["entrees"].ToObject<List<JObject>>())
                    {

                        parameters.Add(new Parameter { Nom = (string)p["nom"], Value = "", PlaceHolder = (string)p["placeholder"] });
                    }
                }

                string temp = "";
                // The audit's own Parametres JSON maps each entry name to an array whose first
                // element holds the filled values.
                JObject obj = JObject.Parse(Audit.Parametres).ToObject<JObject>();
                foreach (Parameter p in parameters)
                {
                    // Entries missing from the audit JSON are skipped, so they produce no line.
                    if (obj[p.Nom] != null)
                    {
                        // Example: for an entry "Site" whose first element has param_principal
                        // "A12", param_libelle "Nord" and the other fields empty, the line becomes
                        // "Site : A12 - Nord" plus a newline. With param_principal empty and only
                        // param_libelle set, it reads "Site :  - Nord".
                        temp += p.Nom + " : ";
                        if (!string.IsNullOrEmpty((string)obj[p.Nom][0]["param_principal"]))
                        {
                            temp += (string)obj[p.Nom][0]["param_principal"];
                        }

                        if (!string.IsNullOrEmpty((string)obj[p.Nom][0]["param_libelle"]))
                        {
                            temp += " - " + (string)obj[p.Nom][0]["param_libelle"];
                        }

                        if (!string.IsNullOrEmpty((string)obj[p.Nom][0]["param_date"]))
                        {
                            temp += " - " + (string)obj[p.Nom][0]["param_date"];
                        }

                        if (!string.IsNullOrEmpty((string)obj[p.Nom][0]["param1"]))
                        {
                            temp += " - " + (string)obj[p.Nom][0]["param1"];
                        }

                        if (!string.IsNullOrEmpty((string)obj[p.Nom][0]["param2"]))
                        {
                            temp += " - " + (string)obj[p.Nom][0]["param2"];
                        }

                        temp += "\n";
                    }
                }

                // One line per filled entry, in the questionnaire's order; InfoSite displays this
                // text.
                this.Parameters = temp;
            }
            catch (Exception)
            {

            }
        }

        public override void OnViewClosed(IView view)
        {
            base.OnViewClosed(view);
            // Clearing Parameters means InfoSite shows no parameter text until the view is
            // reopened and parsing succeeds again.
            Parameters = null;
        }

        /// <summary>
        /// Calling UpdateResultat here, after opening, means ViewVisible turns true only once the
        /// view is ready.
        /// </summary>
        public override void OnViewReady(IView view)
        {
            base.OnViewReady(view);
            // Met à jours le résultat de l'audit.
            UpdateResultat();
        }

        /// <summary>
        /// Synchronise l'audit.
        /// </summary>
        public async Task SyncAuditAsync()
        {
            // When the audit is not synchronisable, nothing is sent and Envoye is left unchanged.
            if (IsSynchronisable)
            {
                try
                {
                    // Envoye is tri-state here: null until a result is known, true after a
                    // non-empty reply, and false on a network or format error.
                    Envoye = null;
                    EnvoiEnCours = true;

                    AuditAnswerForJson answerToSend = new AuditAnswerForJson();
                    answerToSend.IDBdPorc = Audit.IDBdPorc;
                    answerToSend.Parametres = Audit.Parametres;
                    answerToSend.DateCreation = Audit.DateCreation;
                    answerToSend.Nom = Audit.Nom;
                    // An empty parent id is sent as null rather than as an empty string.
                    if (!string.IsNullOrEmpty(Audit.IDBdPorcAuditParent))
                    {
                        answerToSend.IDBdPorcAuditParent = Audit.IDBdPorcAuditParent;
                    }
                    else
                    {
                        answerToSend.IDBdPorcAuditParent = null;
                    }

                    answerToSend.Type = Audit.Etape;
                    // The status is always sent as "EN_COURS_MOBILE", whatever the audit's local
                    // state.
                    answerToSend.Status = "EN_COURS_MOBILE";
                    // int.Parse throws FormatException for a non-numeric questionnaire id, and the
                    // catch below then sets Envoye to false; an unparsable dateSynchro does the
                    // same.
                    answerToSend.IdQuestionnaire = int.Parse(Audit.Questionnaire.IDBdPorc);
                    answerToSend.Reponses = new List<IUtilisateurReponse>();
                    IList<IUtilisateurReponse> reponses =
                        await
                            BusinessServices.UtilisateurReponseService.FindByAudit(Audit.ID);
                    if (reponses != null)
                    {
                        foreach (IUtilisateurReponse reponse in reponses)
                        {
                            answerToSend.Reponses.Add(reponse);
                        }
                    }

                    // With no stored answers, the server is not contacted and Envoye stays null.
                    if (answerToSend.Reponses.Count > 0)
                    {
                        string identifiant = BusinessServices.SettingsService.Identifiant;
                        string password = BusinessServices.SettingsService.Password;

                        string s = null;
                        // The stored password is decrypted just before the call, and the answer
                        // object is serialized to JSON with Json.NET.
                        s =
                            await
                                WebServices.AuditWebService.SendAuditAsync(identifiant, CryptographyUtils.Decrypt(password),
                                    JsonConvert.SerializeObject(answerToSend), "Synchronisation en cours...", this);

                        Envoye = null;

                        JObject response = null;
                        // A null or empty reply leaves Envoye null and skips every update below.
                        if (!string.IsNullOrEmpty(s))
                        {
                            Envoye = true;
                            response = JObject.Parse(s);
                        }

                        if (response != null)
                        {
                            if (response["auditId"] != null)
                            {
                                string bddPorcAuditId = (string)response["auditId"];

                                // When the local IDBdPorc is "0", the server's auditId is adopted,
                                // so the comparison below succeeds. For any other local id, the
                                // sync date is recorded only if the server returns that same id.
                                if (Audit.IDBdPorc == "0")
                                {
                                    Audit.IDBdPorc = bddPorcAuditId;
                                }

                                if (bddPorcAuditId.Equals(Audit.IDBdPorc))
                                {
                                    // Uses the server's dateSynchro when present and the device
                                    // clock otherwise.
                                    if (!string.IsNullOrEmpty((string)response["dateSynchro"]))
                                    {
                                        Audit.DateSynchronisation = DateTime.Parse((string)response["dateSynchro"]);
                                    }
                                    else
                                    {
                                        Audit.DateSynchronisation = DateTime.Now;
                                    }

                                    this.TitleSync = "Synchronisé le " + Audit.DateSynchronisation;

                                    this.ImageSourceSync = "envoye.png";
                                    // Saving persists both a newly adopted IDBdPorc and the sync
                                    // date.
                                    await ((ITableService<IAudit>)BusinessServices.AuditService).SaveAsync(Audit);
                                }
                            }
                        }
                    }

                    answerToSend = null;
                }
                catch (WebServiceException exc)
                {
                    // Only network-type web service errors mark the send as failed; other error
                    // types leave Envoye null.
                    if (exc.TypeErreur == TypeErreurWebService.Reseau)
                    {
                        Envoye = false;
                    }
                }
                catch (FormatException)
                {
                    Envoye = false;
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Met à jours le résultat de l'audit.
        /// </summary>
        public void UpdateResultat()
        {
            // Only the quality module computes results; in other modules the view is shown at
            // once.
            if (BusinessServices.SettingsService.ModuleCourant == Module.Qualite)
            {
                SaisieFicheEngagementVisible = false;
                // The result work runs on a background task, so this method returns before the
                // labels are set, and ViewVisible becomes true only at the end of that task.
                Task.Run(async () =>
                {
                    string titleFiche = "Saisir fiche d'engagement";
                    // AuditUtils.UpdateResultat completes before the settings and the
                    // non-conformity count are read.
                    await AuditUtils.UpdateResultat(this.Audit).ConfigureAwait(false);
                    this.LibelleResultat = "Résultats de contrôle";
                    IList<IParametrageAudit> parametres = await BusinessServices.ParametrageAuditService.GetAllByAuditIdAsync(Audit.ID);
                    // Two per-audit settings are read. "FicheVisible" equal to "true" shows the
                    // engagement form button, and "FicheValidated" equal to "true" changes its
                    // label. A missing key, a null value or any other value keeps the defaults
                    // (button hidden, label "Saisir fiche d'engagement"); when a key appears more
                    // than once, only the first one counts.
                    if (parametres != null && parametres.Count > 0)
                    {
                        if (parametres.Where(p => p.Cle == "FicheVisible").Count() > 0)
                        {
                            if (parametres.First(p => p.Cle == "FicheVisible").Valeur != null)
                            {
                                if (parametres.First(p => p.Cle == "FicheVisible").Valeur == "true")
                                {
                                    this.SaisieFicheEngagementVisible = true;
                                }
                            }
                        }

                        if (parametres.Where(p => p.Cle == "FicheValidated").Count() > 0)
                        {
                            if (parametres.First(p => p.Cle == "FicheValidated").Valeur != null)
                            {
                                if (parametres.First(p => p.Cle == "FicheValidated").Valeur == "true")
                                {
                                    titleFiche = "Fiche d'engagement saisie";
                                }
                            }
                        }
                    }

                    this.TitleFiche = titleFiche;
                    // Worked numbers: an nc of 3 gives "3 non conformités", 1 gives "1 non
                    // conformité", and 0 or less gives "Aucune non conformité".
                    int nc = await AuditUtils.CountNc(Audit);
                    if (nc > 1)
                    {
                        this.LibelleResultat = nc.ToString() + " non conformités";
                    }
                    else if (nc == 1)
                    {
                        this.LibelleResultat = nc.ToString() + " non conformité";
                    }
                    else
                    {
                        this.LibelleResultat = "Aucune non conformité";
                    }

                    ViewVisible = true;
                });
            }
            else
            {
                ViewVisible = true;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Affiche les informations d'audit
        /// </summary>
        private async Task InfoSite()
        {
            // Combines the Parameters text with the server id and the creation date; after
            // OnViewClosed, Parameters is null and the message starts directly with the id line.
            await
                MessageService.Instance.DisplayInfoMessageAsync(
                    this.Parameters + "\nIdentifiant serveur : " + Audit.IDBdPorc + "\nDate de création : " + Audit.DateCreation,
                    Demat.ViewModel.Properties.Resources.InfoGeneraleAudit);
        }

        /// <summary>
        /// Supprime l'audit.
        /// </summary>
        private async Task DeleteAudit()
        {
            try
            {
                QuestionResult result =
                    await
                        MessageService.Instance.AskQuestionAsync(QuestionType.YesNo,
                            Demat.ViewModel.Properties.Resources.QuestionSupprimerAudit, Demat.ViewModel.Properties.Resources.Avertissement);
                // Nothing happens unless the user answers Yes.
                if (result == QuestionResult.Yes)
                {
                    string identifiant = BusinessServices.SettingsService.Identifiant;
                    string password = BusinessServices.SettingsService.Password;
                    // When the server deletion reports false, the audit is kept locally and marked
                    // EnAttenteSuppression; on success it is deleted locally with its children.
                    // Either way, the view then navigates back.
                    if (!await WebServices.AuditWebService.DeleteAuditAsync(identifiant, CryptographyUtils.Decrypt(password), Audit, this))
                    {
                        Audit.Etat = EtatAudit.EnAttenteSuppression;
                        await BusinessServices.AuditService.SaveAsync(Audit);
                    }
                    else
                    {
                        await BusinessServices.AuditService.DeleteWithChildrenAsync(Audit);
                    }

                    NavigationService.GoBack();
                }
            }
            catch (NullReferenceException exc)
            {
                // A NullReferenceException shows its message and still returns to the previous
                // screen; any other exception shows a generic message and keeps the view open.
                await MessageService.Instance.DisplayErrorMessageAsync(exc.Message, Demat.ViewModel.Properties.Resources.Erreur);
                NavigationService.GoBack();
            }
            catch (Exception)
            {
                await
                    MessageService.Instance.DisplayErrorMessageAsync(
                        "Impossible de supprimer l'audit, veuillez réessayer ultérieurement.");
            }
        }
        #endregion

        #region Private methods

        private void SaisieQuestionnaire()
        {
            // Opens question entry for the current audit.
            NavigationService.Navigate(typeof(IQuestionView), false, Audit);
        }

        private void VisualiserQuestionnaire()
        {
            NavigationService.Navigate(typeof(IListeFamilleView), false, Audit);
        }
        #endregion

        /// <summary>
        /// Assigne la signature à l'audit courant
        /// </summary>
        /// <param name="signature"></param>
        public async Task SetSignatureToCurrentAuditAsync(Byte[] signature)
        {
            // Stores the signature bytes on the audit and saves at once; passing null has the same
            // effect as DeleteSignatureToCurrentAuditAsync.
            Audit.Signature = signature;
            await BusinessServices.AuditService.SaveAsync(Audit);
        }

        /// <summary>
        /// Supprime la signature de l'audit courant
        /// </summary>
        public async Task DeleteSignatureToCurrentAuditAsync()
        {
            Audit.Signature = null;
            await BusinessServices.AuditService.SaveAsync(Audit);
        }

        /// <summary>
        /// When online, an audit never synced is synced, and a synced one is synced again only
        /// after more than 15 minutes: 20 minutes since the last sync triggers a sync, 10 minutes
        /// does not.
        /// </summary>
        public async Task CheckSynchro()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                if (Audit.DateSynchronisation != null)
                {
                    DateTime now = DateTime.Now;
                    TimeSpan? diff = now - Audit.DateSynchronisation;
                    if (diff.Value.TotalMinutes > 15)
                    {
                        await SyncAuditAsync();
                    }
                }
                else
                {
                    await SyncAuditAsync();
                }
            }

            // This display part runs whether or not the device is online, using the date the sync
            // above may have just updated.
            if (Audit.DateSynchronisation != null)
            {
                ImageSourceSync = "envoye.png";
                TitleSync = "Synchronisé le " + Audit.DateSynchronisation.ToString();

                DateTime now = DateTime.Now;
                TimeSpan? diff = now - Audit.DateSynchronisation;

                // Days counts whole days, so 2 days 23 hours keeps the icon and 3 days clears it.
                if (diff.Value.Days > 2)
                {
                    ImageSourceSync = "";
                }

                // Any stored answer updated after the last sync date clears the icon and starts
                // another sync, even offline, since SyncAuditAsync itself does not check
                // connectivity.
                IList<IUtilisateurReponse> ursDB =
                        await BusinessServices.UtilisateurReponseService.FindByAudit(Audit.ID);
                if (ursDB.Where(ur => ur.DateMaj > Audit.DateSynchronisation).Count() > 0)
                {
                    ImageSourceSync = "";
                    await SyncAuditAsync();
                }
            }
            else
            {
                ImageSourceSync = "";
                TitleSync = "Aucune synchronisation n'a été effectuée";
            }
        }
    }

    #endregion
}
