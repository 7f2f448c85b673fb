/*
 * Runs the home screen of the app. Each time the view opens, Init clears the module menu flags,
 * synchronizes using the stored identifier and decrypted password, and turns on one menu for each
 * module value returned by the application settings service. For a breeder profile it also reloads
 * the stored sites and shows the site popup. The navigation commands write the profile and current
 * module into the shared SettingsService before navigating, and the target view reads them from
 * there. Adding a site validates the two input fields, authenticates through the web service and
 * reloads the site list. Logging out deletes every stored site, clears the session settings and
 * returns to the connection view.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Demat.Business.Async;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using Valderel.Core.ViewModel;
using Valderel.Core.Async;
using Valderel.Core.Navigation;
using Valderel.Core.Exceptions;
using Demat.Business.BusinessService;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using Demat.ViewModel.ValidationSaisie;
using Demat.Business.Properties;
using Demat.ViewModel.Properties;
using Valderel.Core;

namespace Demat.ViewModel.ViewModels
{
    public class HomeViewModel : ValderelViewModelBase
    {
        /// <summary>
        /// Form-level error flag that goes with MessageErreurGlobale. AjouterSiteAsync sets it when
        /// the IDM is already stored or when authentication returns no message, and clears both at
        /// the start of each attempt.
        /// </summary>
        private bool _aErreurGlobale;
        private string _messageErreurGlobale;
        /// <summary>
        /// Records loaded by UpdateSiteAffichee. The value stays null until a load succeeds, and it
        /// keeps its previous value when a later load throws before the assignment.
        /// </summary>
        private IList<ISiteChargement> Sites { get; set; }
        /// <summary>
        /// Reentrancy guard for UpdateSiteAffichee. It is true for the whole load, so an
        /// overlapping call, such as NavigationEleveurCommand running while Init is loading,
        /// returns at once without fetching and leaves Sites as it was.
        /// </summary>
        private bool InInitialize { get; set; }

        private IList<SiteElevageAffiche> _sitesAffiches;
        /// <summary>
        /// Display list rebuilt from Sites on every successful load. Each item carries
        /// ModifierSiteCommand, and its ID is how the select and modify commands find the matching
        /// Sites record.
        /// </summary>
        public IList<SiteElevageAffiche> SitesAffiches
        {
            get { return this._sitesAffiches; }
            set { this.Set(() => this.SitesAffiches, ref _sitesAffiches, value); }
        }

        private bool _isViewVisible;
        /// <summary>
        /// Init sets this to false when it starts and back to true in its finally block, so the
        /// view comes back even when synchronization or module loading throws.
        /// </summary>
        public bool IsViewVisible
        {
            get { return this._isViewVisible; }
            protected set { this.Set(() => this.IsViewVisible, ref _isViewVisible, value); }
        }

        private bool _needSyncAudit;
        /// <summary>
        /// True when any audit-type module (BIOSEC, BIOSEC_LAV, LPF or DA) is enabled. After the
        /// menus are built, Init then runs the auditor synchronization.
        /// </summary>
        public bool NeedSyncAudit
        {
            get { return this._needSyncAudit; }
            protected set { this.Set(() => this.NeedSyncAudit, ref _needSyncAudit, value); }
        }

        private bool _isModEleveurVisible;
        /// <summary>
        /// Each IsMod...Visible flag is cleared at the start of Init and set again only when
        /// GetModulesAsync returns the matching module value, so a module removed on the server
        /// disappears on the next opening.
        /// </summary>
        public bool IsModEleveurVisible
        {
            get { return this._isModEleveurVisible; }
            protected set { this.Set(() => this.IsModEleveurVisible, ref _isModEleveurVisible, value); }
        }

        private bool _isModChauffeurVisible;
        public bool IsModChauffeurVisible
        {
            get { return this._isModChauffeurVisible; }
            protected set { this.Set(() => this.IsModChauffeurVisible, ref _isModChauffeurVisible, value); }
        }

        private bool _isModBiosecVisible;
        public bool IsModBiosecVisible
        {
            get { return this._isModBiosecVisible; }
            protected set { this.Set(() => this.IsModBiosecVisible, ref _isModBiosecVisible, value); }
        }

        private bool _isModBiosecLavVisible;
        public bool IsModBiosecLavVisible
        {
            get { return this._isModBiosecLavVisible; }
            protected set { this.Set(() => this.IsModBiosecLavVisible, ref _isModBiosecLavVisible, value); }
        }

        private bool _isModBeepVisible;
        public bool IsModBeepVisible
        {
            get { return this._isModBeepVisible; }
            protected set { this.Set(() => this.IsModBeepVisible, ref _isModBeepVisible, value); }
        }

        private bool _isModDaVisible;
        public bool IsModDaVisible
        {
            get { return this._isModDaVisible; }
            protected set { this.Set(() => this.IsModDaVisible, ref _isModDaVisible, value); }
        }

        private bool _isModLpfVisible;
        public bool IsModLpfVisible
        {
            get { return this._isModLpfVisible; }
            protected set { this.Set(() => this.IsModLpfVisible, ref _isModLpfVisible, value); }
        }

        private bool _isPopupVisible;
        /// <summary>
        /// Init sets this to true only for the breeder profile, after the sites have been reloaded,
        /// even when no stored site matches the current identifier.
        /// </summary>
        public bool IsPopupVisible
        {
            get { return this._isPopupVisible; }
            protected set { this.Set(() => this.IsPopupVisible, ref _isPopupVisible, value); }
        }

        private ValidationSaisieTexte _idm;
        /// <summary>
        /// The constructor caps the length at the web service IDM length. AjouterSiteAsync trims
        /// the entry and upper-cases it before the duplicate lookup and authentication.
        /// </summary>
        public ValidationSaisieTexte IDM
        {
            get { return this._idm; }
            set { this.Set(() => this.IDM, ref _idm, value); }
        }

        private ValidationSaisieTexte _motPasse;
        /// <summary>
        /// Only trimmed, never upper-cased. The new site stores it encrypted, and Init decrypts the
        /// stored value before synchronizing.
        /// </summary>
        public ValidationSaisieTexte MotPasse
        {
            get { return this._motPasse; }
            set { this.Set(() => this.MotPasse, ref _motPasse, value); }
        }

        private bool _isObsolete;
        /// <summary>
        /// Set when a site load fails with the ApplicationObsolete web service error. While it is
        /// true, the select, add and modify commands only show the obsolete message and return.
        /// Each UpdateSiteAffichee call resets it to false before loading.
        /// </summary>
        private bool IsObsolete
        {
            get { return this._isObsolete; }
            set { this._isObsolete = value; }
        }

        private EventHandler _connexionReussieEvent;
        /// <summary>
        /// A delegate held in a property with a setter. OnConnexionReussie invokes it once a site
        /// has been authenticated and the site list reloaded.
        /// </summary>
        public EventHandler ConnexionReussieEvent
        {
            get { return this._connexionReussieEvent; }
            set { this.Set(ref this._connexionReussieEvent, value); }
        }
        /// <summary>
        /// Passed to SynchronizeEleveurAsync when a forced breeder synchronization is requested.
        /// UpdateSiteAffichee resets it to false after every load that does not throw, forced or
        /// not.
        /// </summary>
        public bool MajBonEnlevementForcee { get; set; }
        public bool PremiereConnexion { get; set; }

        public ICommand SelectionnerProfilCommand { get; private set; }
        public ICommand ConsultNotifCommand { get; private set; }
        public ICommand NavigationBiosecCommand { get; }
        public ICommand NavigationBiosecLavCommand { get; }
        public ICommand NavigationEleveurCommand { get; }
        public ICommand NavigationChauffeurCommand { get; }
        public ICommand NavigationLPFCommand { get; }
        public ICommand NavigationBeepCommand { get; }
        public ICommand NavigationPwaCommand { get; }
        public ICommand NavigationDaCommand { get; }
        public ICommand DeconnecterCommand { get; private set; }
        public ICommand AjouterSiteCommand { get; private set; }
        public ICommand ModifierSiteCommand { get; private set; }
        public ICommand SelectionnerSiteCommand { get; private set; }
        public ICommand ValiderNouvelleConnexionCommand { get; private set; }

        public bool AErreurGlobale
        {
            get { return this._aErreurGlobale; }
            set { this.Set(() => this.AErreurGlobale, ref _aErreurGlobale, value); }
        }
        public string MessageErreurGlobale
        {
            get { return this._messageErreurGlobale; }
            set { this.Set(() => this.MessageErreurGlobale, ref _messageErreurGlobale, value); }
        }

        private string _messageInfo;
        public string MessageInfo
        {
            get { return this._messageInfo; }
            protected set { this.Set(() => this.MessageInfo, ref _messageInfo, value); }
        }

        private string _identifiant;
        /// <summary>
        /// Holds display text, not the raw IDM. Init copies SettingsService.Nom into it, which for
        /// a selected site has the form IDM, dash, site name.
        /// </summary>
        public string Identifiant
        {
            get { return this._identifiant; }
            set { this.Set(ref this._identifiant, value); }
        }

        private string _description;
        /// <summary>
        /// Filled from SettingsService.Informations. When that is null or empty, Init replaces it
        /// with a prompt to pick a module.
        /// </summary>
        public string Description
        {
            get { return this._description; }
            set { this.Set(ref this._description, value); }
        }
        /// <summary>
        /// Sets the starting state, starts a database check, prepares the two input fields and
        /// wires every command. The commands share state only through SettingsService and this
        /// instance's Sites list.
        /// </summary>
        public HomeViewModel()
        {
            this.IsModBiosecVisible = false;
            this.IsModEleveurVisible = false;
            this.IsModLpfVisible = false;
            this.IsModBeepVisible = false;
            this.IsModDaVisible = false;
            this.IsModChauffeurVisible = false;
            this.IsPopupVisible = false;
            this.AErreurGlobale = false;
            this.MessageErreurGlobale = string.Empty;
            this.Identifiant = string.Empty;
            this.Description = string.Empty;
            this.MessageInfo = string.Empty;

            // Set before any site can be added, because AjouterSiteAsync stamps new sites with
            // SettingsService.CodePays.
            SettingsService.CodePays = "FR";

            // The result is not awaited, so construction continues before the database check
            // finishes.
            BusinessServices.SyncService.CheckDatabaseAsync(this);
            this.AErreurGlobale = false;
            this.MessageErreurGlobale = string.Empty;
            // Both maximum lengths come from the web service resource constants, so these fields
            // use the same limits as the service.
            this.IDM = new ValidationSaisieTexte() { MaxLength = Demat.Business.WebService.WebServiceSiteResource.IDMLength };
            this.MotPasse = new ValidationSaisieTexte() { MaxLength = Demat.Business.WebService.WebServiceUtilisateurResource.PasswordMaxLength };
            // Starts from the main profile. Init does the same on each opening, which undoes any
            // profile switch made by a navigation command before the user returned here.
            SettingsService.ProfilUtilisateur = SettingsService.MainProfilUtilisateur;

            this.NavigationBeepCommand = new RelayCommand(() =>
            {
                // BEEP, DA and LPF keep a breeder as Eleveur and switch any other profile to
                // Technicien (auditor). BIOSEC and BIOSEC_LAV always switch to Technicien.
                if (SettingsService.ProfilUtilisateur != ProfilUtilisateur.Eleveur)
                {
                    //Connexion as Auditeur, if menu exister he is no longer Eleveur
                    SettingsService.ProfilUtilisateur = ProfilUtilisateur.Technicien;
                }
                // The module is written before navigating because the target view reads the
                // current module from settings.
                SettingsService.ModuleCourant = Module.MOD_BEEP;
                this.NavigationService.Navigate(typeof(IBeepHomeView), false);
            });

            // Uses MOD_BEEP as the current module but, unlike the BEEP command, leaves the user
            // profile unchanged.
            this.NavigationPwaCommand = new RelayCommand(() =>
            {
                SettingsService.ModuleCourant = Module.MOD_BEEP;
                this.NavigationService.Navigate(typeof(IPwaView), false);
            });
            this.NavigationDaCommand = new RelayCommand(() =>
            {
                if (SettingsService.ProfilUtilisateur != ProfilUtilisateur.Eleveur)
                {
                    //Connexion as Auditeur, if menu exister he is no longer Eleveur
                    SettingsService.ProfilUtilisateur = ProfilUtilisateur.Technicien;
                }
                SettingsService.ModuleCourant = Module.MOD_DA;
                // DA, LPF, BIOSEC and BIOSEC_LAV all open the same audit list view, and only the
                // module set just before tells them apart.
                this.NavigationService.Navigate(typeof(IAuditListView), false);
            });

            this.NavigationLPFCommand = new RelayCommand(() =>
            {
                if (SettingsService.ProfilUtilisateur != ProfilUtilisateur.Eleveur)
                {
                    //Connexion as Auditeur, if menu exister he is no longer Eleveur
                    SettingsService.ProfilUtilisateur = ProfilUtilisateur.Technicien;
                }
                SettingsService.ModuleCourant = Module.MOD_LPF;
                this.NavigationService.Navigate(typeof(IAuditListView), false);
            });

            NavigationBiosecCommand = new RelayCommand(() =>
            {
                SettingsService.ProfilUtilisateur = ProfilUtilisateur.Technicien;
                SettingsService.ModuleCourant = Module.MOD_BIOSEC;
                this.NavigationService.Navigate(typeof(IAuditListView), false);
            });
            NavigationBiosecLavCommand = new RelayCommand(() =>
            {
                SettingsService.ProfilUtilisateur = ProfilUtilisateur.Technicien;
                SettingsService.ModuleCourant = Module.MOD_BIOSEC_LAV;
                this.NavigationService.Navigate(typeof(IAuditListView), false);
            });

            // Async lambda behind an ICommand. Sites is loaded on demand if no load has succeeded
            // yet, then the site whose IDM equals the current identifier is opened. When the load
            // is skipped or fails, or no site matches, nothing happens and no message is shown.
            this.NavigationEleveurCommand = new RelayCommand(async () =>
            {
                SettingsService.ModuleCourant = Module.MOD_ELEVAGE;
                SettingsService.ProfilUtilisateur = ProfilUtilisateur.Eleveur;

                if (Sites == null)
                {
                    await this.UpdateSiteAffichee();
                }
                // Sites can still be null here if the load threw or was skipped by the
                // InInitialize guard, and the null-conditional operator then yields no site.
                ISiteChargement site = Sites?.Where(s => s.IDM == SettingsService.Identifiant).FirstOrDefault();

                if (site != null)
                {
                    this.NavigationService.Navigate(typeof(IHomeSiteView), false, site);
                }
            });

            this.NavigationChauffeurCommand = new RelayCommand(() =>
            {
                SettingsService.ModuleCourant = Module.MOD_CHAUFFEUR;
                SettingsService.ProfilUtilisateur = ProfilUtilisateur.Chauffeur;

                // Passes true as the navigation parameter of the driver home view.
                this.NavigationService.Navigate(typeof(IHomeChauffeurView), false, true);
            });


            this.ConsultNotifCommand = new RelayCommand(() =>
            {
                this.NavigationService.Navigate(typeof(INotificationView), false);
            });

            this.DeconnecterCommand = new RelayCommand(async () =>
            {
                // Only an explicit Yes answer clears the session. Any other answer leaves
                // everything as it is.
                QuestionResult result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.QuestionDeconnexion, Resources.Avertissement);
                if (result == QuestionResult.Yes)
                {
                    await this.ClearSessionAsync();
                }
            });
            // Copies the chosen site's identifier, encrypted password and labels into settings,
            // then reruns Init so synchronization uses those credentials. Exceptions thrown while
            // copying or by Init are shown as an error message.
            this.SelectionnerSiteCommand = new RelayCommand<SiteElevageAffiche>(async (siteAffiche) =>
            {
                if (this.IsObsolete)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(Business.Properties.BusinessResources.ApplicationObsolete, Demat.ViewModel.Properties.Resources.Erreur);
                    return;
                }
                // The display item is matched back to its record by ID. If no record matches,
                // nothing is copied and Init does not run.
                ISiteChargement site = this.Sites.Where(s => s.ID == siteAffiche.ID).FirstOrDefault();
                try
                {
                    if (site != null)
                    {
                        SettingsService.Identifiant = site.IDM;

                        SettingsService.Password = site.Password;
                        // For example, IDM "ABC1" and name "Ferme" give "ABC1 - Ferme". Here
                        // Informations is only the postal code and commune, whereas Init rebuilds
                        // it with the address on a first line for a breeder.
                        SettingsService.Nom = site.IDM + " - " + site.Nom;
                        SettingsService.Informations = site.CodePostal + " " + site.Commune;
                        // The last synchronization time is set to exactly one day before the
                        // current local time.
                        SettingsService.DateHeureDerniereSynchronisation = DateTime.Now.AddDays(-1);
                        await this.Init();
                    }
                }
                catch (Exception ex)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Demat.ViewModel.Properties.Resources.Erreur);
                }
            });

            // Tests the ValeurInvalide flags as they stand before this attempt's validation.
            // AjouterSiteAsync validates both fields again and tests the flags a second time. The
            // command parameter is not read.
            this.ValiderNouvelleConnexionCommand = new RelayCommand<string>(async (parameter) =>
            {
                if (this.IDM.ValeurInvalide || this.MotPasse.ValeurInvalide)
                {
                   await MessageService.Instance.DisplayInfoMessageAsync("Pas de  co !", Demat.ViewModel.Properties.Resources.Erreur);
                }
                else
                {
                    await this.AjouterSiteAsync();
                }
            });

            // Only opens the add-site view. The actual addition goes through
            // ValiderNouvelleConnexionCommand and AjouterSiteAsync.
            this.AjouterSiteCommand = new RelayCommand(async () =>
            {
                if (this.IsObsolete)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(Business.Properties.BusinessResources.ApplicationObsolete, Demat.ViewModel.Properties.Resources.Erreur);
                    return;
                }
                this.NavigationService.Navigate(typeof(IAjoutSiteView), false);
            });
            this.ModifierSiteCommand = new RelayCommand<SiteElevageAffiche>(async (siteAffiche) =>
            {
                if (this.IsObsolete)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(Business.Properties.BusinessResources.ApplicationObsolete, Demat.ViewModel.Properties.Resources.Erreur);
                    return;
                }
                // Finds the record by ID like SelectionnerSiteCommand does, and passes the record
                // itself, not the display item, to the settings view.
                ISiteChargement site = this.Sites.Where(s => s.ID == siteAffiche.ID).FirstOrDefault();
                if (site != null)
                {
                    this.NavigationService.Navigate(typeof(IParametrageSiteView), false, site);
                }
            });

        }

        /// <summary>
        /// Async void override of the view hook. The base call runs first, and Init handles its own
        /// exceptions, so none escape from here.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            await this.Init();
        }
        /// <summary>
        /// Resets all menu flags, synchronizes, builds the menus from the enabled modules,
        /// refreshes the breeder's site data, fills the header texts and finally runs the auditor
        /// synchronization when it is needed. Each step depends on the settings written by the step
        /// before it.
        /// </summary>
        private async Task Init()
        {
            try
            {
                this.IsViewVisible = false;
                this.IsModBiosecVisible = false;
                this.IsModBiosecLavVisible = false;

                this.IsModEleveurVisible = false;
                this.IsModLpfVisible = false;
                this.IsModBeepVisible = false;
                this.IsModDaVisible = false;
                this.IsModChauffeurVisible = false;
                this.IsPopupVisible = false;
                this.NeedSyncAudit = false;

                int visibleMenus = 0;

                string message = string.Empty;
                // Restores the main profile so the breeder check and the audit synchronization
                // below use the logged-in profile, not one set earlier by a navigation command.
                SettingsService.ProfilUtilisateur = SettingsService.MainProfilUtilisateur;
                // Synchronizes with the stored identifier and the decrypted stored password, and
                // shows the returned text as MessageInfo.
                message = await BusinessServices.SyncService.SynchronizeAsync(true, BusinessServices.SettingsService.Identifiant, CryptographyUtils.Decrypt(SettingsService.Password), this);
                this.MessageInfo = message;
                // ClearSessionAsync deletes the sites and navigates to the connection view. Init
                // does not return here, so the module loading below still runs.
                if (string.IsNullOrEmpty(SettingsService.Identifiant))
                {
                    // on n'a pas récupéré de siteCharegemtn donc on retourne à l'authentification
                    await this.ClearSessionAsync();
                   
                }

                // Each value is compared as an exact string, and unknown values are ignored. For
                // example, MOD_ELEVAGE and MOD_DA show the breeder and DA menus and set
                // NeedSyncAudit. MOD_TRANSPORTEUR is the value that shows the driver menu.
                IList<IParametrageAppli> parametragesAppli = await BusinessServices.ParametrageAppliService.GetModulesAsync();
                foreach (IParametrageAppli parametrageAppli in parametragesAppli)
                {
                    switch (parametrageAppli.Valeur)
                    {
                        case "MOD_BIOSEC":
                            visibleMenus++;
                            this.NeedSyncAudit = true;
                            this.IsModBiosecVisible = true;
                            break;
                        case "MOD_BIOSEC_LAV":
                            visibleMenus++;
                            this.IsModBiosecLavVisible = true;
                            this.NeedSyncAudit = true;
                            break;
                        case "MOD_ELEVAGE":
                            visibleMenus++;
                            this.IsModEleveurVisible = true;
                            break;
                        case "MOD_LPF":
                            visibleMenus++;
                            this.NeedSyncAudit = true;
                            this.IsModLpfVisible = true;
                            break;
                        case "MOD_BEEP":
                            visibleMenus++;
                            this.IsModBeepVisible = true;
                            break;
                        case "MOD_TRANSPORTEUR":
                            visibleMenus++;
                            this.IsModChauffeurVisible = true;
                            break;
                        case "MOD_DA":
                            visibleMenus++;
                            this.NeedSyncAudit = true;
                            this.IsModDaVisible = true;
                            break;
                    }
                }

                // Only for the breeder profile: reloads the sites, refreshes the identifier,
                // password and labels from the stored record matching the current identifier, and
                // shows the popup.
                if (SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                {
                    await this.UpdateSiteAffichee();
                    ISiteChargement site = this.Sites?.Where(s => s.IDM == SettingsService.Identifiant).FirstOrDefault();
                    if (site != null)
                    {
                        SettingsService.Identifiant = site.IDM;
                        SettingsService.Password = site.Password;
                        SettingsService.Nom = site.IDM + " -  " + site.Nom;
                        // Address, a line break, then the postal code and commune. This is the
                        // fuller form of what SelectionnerSiteCommand writes.
                        SettingsService.Informations = site.Adresse + "\n" + site.CodePostal + " " + site.Commune;
                    }
                    this.IsPopupVisible = true;
                }

                // Read after the breeder block so the header texts reflect any labels it just
                // refreshed.
                this.Description = SettingsService.Informations;
                this.Identifiant = SettingsService.Nom;
                if (string.IsNullOrEmpty(this.Description))
                {
                    this.Description = "Sélectionner un module ci-dessous";
                }

                // The first argument is true only for the breeder profile. Every other profile
                // gets false.
                if (this.NeedSyncAudit)
                {
                    if (SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur)
                    {
                        await BusinessServices.SyncService.SynchronizeAuditeurAsync(true, this, false);
                    }
                    else
                    {
                        await BusinessServices.SyncService.SynchronizeAuditeurAsync(false, this, false);
                    }
                }
            }
            catch (WebServiceException ex)
            {
                // Web service errors pass the whole exception to DisplayErrorMessageAsync. The two
                // catches below show only the message text. The more specific exception types must
                // stay above the general one.
                await MessageService.Instance.DisplayErrorMessageAsync(ex, null);
            }
            catch (BusinessException ex)
            {
                await MessageService.Instance.DisplayInfoMessageAsync (ex.Message, Demat.ViewModel.Properties.Resources.Erreur);
            }
            catch (Exception ex)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Demat.ViewModel.Properties.Resources.Erreur);
            }
            finally
            {
                // Runs whatever happens above, so the view, hidden at the start of Init, is always
                // shown again.
                this.IsViewVisible = true;
            }
        }

        /// <summary>
        /// Checks the delegate for null, then invokes it with this instance as sender and empty
        /// EventArgs.
        /// </summary>
        private void OnConnexionReussie()
        {
            if (this._connexionReussieEvent != null)
            {
                this._connexionReussieEvent(this, new EventArgs());
            }
        }
        /// <summary>
        /// Loads every stored site into Sites and SitesAffiches and, when forceSyncElev is true,
        /// runs the breeder synchronization over them. Errors never reach the caller. Only the web
        /// service error is shown, and it may set IsObsolete.
        /// </summary>
        private async Task UpdateSiteAffichee(bool forceSyncElev = false)
        {
            if (this.InInitialize)
            {
                return;
            }
            try
            {
                this.IsObsolete = false;
                this.InInitialize = true;
                // Sites is assigned only after GetAsync returns, so a failed load leaves the
                // previous list in place.
                IList<ISiteChargement> sites = await BusinessServices.SiteChargementService.GetAsync();
                this.Sites = sites;
                // Cast requires each record to also be an ISite. Otherwise it throws
                // InvalidCastException, which the general catch below discards after Sites has
                // already been updated.
                this.SitesAffiches = SiteElevageAffiche.CreerListe(sites.Cast<ISite>().ToList(), true, this.ModifierSiteCommand);
                if (forceSyncElev)// obligé de syncroniser aprés les collectes enlevement si remarque il peut y avoir besion . sans forceSyncElev PB sync on ne récupère pas les collectes en cours
                {
                    await BusinessServices.SyncService.SynchronizeEleveurAsync(sites, false, this.MajBonEnlevementForcee, this, false);// pour les besoins de la synchro eleveur car on peu clos une collecte enlevement

                }
                this.MajBonEnlevementForcee = false;
            }
            catch (WebServiceException ex)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Demat.ViewModel.Properties.Resources.Erreur);
                // Only the ApplicationObsolete error type blocks the site commands. Other web
                // service errors are shown and then forgotten.
                if (ex.TypeErreur == TypeErreurWebService.ApplicationObsolete)
                {
                    this.IsObsolete = true;
                }
            }
            catch (BusinessException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                // Always clears the guard, even after a swallowed exception, so later loads are
                // not blocked for good.
                this.InInitialize = false;
            }
        }
        /// <summary>
        /// Validates the inputs, rejects an IDM that is already stored, authenticates, builds the
        /// new site with the encrypted password and country code, and reloads the site list. A busy
        /// task is registered around the authentication.
        /// </summary>
        private async Task AjouterSiteAsync()
        {
            DematGenericAsyncTask task = null;
            // Tracks whether the task was registered, so the outer finally unregisters only what
            // was registered, including on the early return and after exceptions.
            bool taskRegistered = false;
            try
            {
                this.AErreurGlobale = false;
                this.MessageErreurGlobale = string.Empty;
                // Validation must run first, because the ValeurInvalide flags read on the next
                // line are the ones it produces.
                this.IDM.ValiderValeurSaisie();
                this.MotPasse.ValiderValeurSaisie();

                if (!this.IDM.ValeurInvalide && !this.MotPasse.ValeurInvalide)
                {
                    // For example, " abc12 " becomes "ABC12". Stored IDMs are compared in this
                    // normalized form.
                    string idm = ((string)this.IDM.ValeurSaisie).Trim().ToUpper();
                    string motPasse = ((string)this.MotPasse.ValeurSaisie).Trim();
                    // When a site with this IDM already exists, the form error is set and shown,
                    // and nothing is authenticated.
                    ISiteChargement siteExistant = await BusinessServices.SiteChargementService.GetByIDMAsync(idm);
                    if (siteExistant != null)
                    {
                        this.AErreurGlobale = true;
                        this.MessageErreurGlobale = string.Format(Demat.ViewModel.Properties.Resources.SiteExistant, idm);
                        await MessageService.Instance.DisplayErrorMessageAsync(this.MessageErreurGlobale, Demat.ViewModel.Properties.Resources.Confirmation);
                    }
                    else
                    {
                        ISiteChargement siteAjout = null;

                        try
                        {
                            string message;
                            // Registered just before the web call and unregistered in the outer
                            // finally.
                            task = new DematGenericAsyncTask(string.Format(Demat.Business.Properties.BusinessResources.Authentification), false);
                            this.RegisterAsyncTask(task);
                            taskRegistered = true;
                            message = await WebServices.UtilisateurWebService.AuthentifierAsync(idm, motPasse, false, this);
                            // A non-null, non-empty message counts as successful authentication. A
                            // null or empty one is reported as no network, and the method returns
                            // without reloading the sites.
                            if (message != null && !string.IsNullOrEmpty(message))
                            {
                                siteAjout = BusinessServices.SiteChargementService.CreateObject();
                                siteAjout.IDM = idm;
                                // Stored encrypted. Init and SelectionnerSiteCommand read this
                                // value back, and Init decrypts it before synchronizing.
                                siteAjout.Password = CryptographyUtils.Encrypt(motPasse);
                                siteAjout.CodePays = BusinessServices.SettingsService.CodePays;
                                await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Demat.ViewModel.Properties.Resources.AuthentificationSiteReussi, siteAjout.IDM), Demat.ViewModel.Properties.Resources.Confirmation);
                                // The new site is synchronized only when the stored count is not
                                // zero. With zero stored sites this call is skipped.
                                int nbItems = await BusinessServices.SiteChargementService.GetCountAsync();

                                if (nbItems != 0)
                                {
                                    await BusinessServices.SyncService.SynchronizeSiteAsync(siteAjout, this, null, null);
                                }
                            }
                            else
                            {
                                this.AErreurGlobale = true;
                                this.MessageErreurGlobale = Demat.ViewModel.Properties.Resources.AbsenceReseau;
                                return;
                            }

                            // The list is reloaded before the success delegate is invoked, so its
                            // handlers see the updated Sites.
                            await this.UpdateSiteAffichee();
                            this.OnConnexionReussie();
                        }
                        catch (WebServiceException wsex)
                        {
                            // A web service failure only replaces the message text and does not
                            // set AErreurGlobale. Business errors are shown, and any other
                            // exception is discarded.
                            this.MessageErreurGlobale = wsex.Message;
                        }
                        catch (BusinessException bex)
                        {
                            await MessageService.Instance.DisplayInfoMessageAsync(bex.Message, Demat.ViewModel.Properties.Resources.Erreur);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            finally
            {
                if (taskRegistered)
                {
                    this.UnregisterAsyncTask(task);
                }
            }
        }

        /// <summary>
        /// Deletes every stored site first, then clears the identifier, password, approval number,
        /// carrier and labels, resets the module and navigates to the connection view. If the
        /// deletion throws, the settings stay as they were and no navigation happens.
        /// </summary>
        private async Task ClearSessionAsync()
        {

            await BusinessServices.SiteChargementService.DeleteAllAsync();
            SettingsService.Identifiant = null;
            SettingsService.Password = null;
            SettingsService.NumeroAgrement = null;
            SettingsService.Transporteur = null;
            SettingsService.Nom = null;
            SettingsService.Informations = null;
            SettingsService.ModuleCourant = Module.Default;
            this.NavigationService.Navigate(typeof(IConnexionView), false);
        }
    }
}
