/*
 * Drives the login screen. OnViewOpened shows the app version, starts a database check, clears the
 * global error and creates the two input fields, then awaits the check. ValiderCommand runs
 * ConnexionAsync, which validates both fields, authenticates through the web service, maps the
 * returned profile and stores the credentials in SettingsService. For a breeder whose identifier
 * has the IDM length, it then creates and synchronizes a loading site before navigating to the
 * home view. Failures are reported through AErreurGlobale and MessageErreurGlobale for expected
 * cases, or through a message dialog for caught exceptions.
 */
using Demat.Business.Async;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Helpers;
using Demat.Business.Properties;
using Demat.Business.WebService;
using static Demat.Business.WebService.WebServices;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Valderel.Core;
using Valderel.Core.Async;
using Valderel.Core.Exceptions;
using Valderel.Core.Navigation;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels
{
    public class ConnexionViewModel : DematViewModelBase
    {
        #region Variables

        /// <summary>
        /// Both input fields are created only in OnViewOpened, so ConnexionAsync depends on the
        /// view having been opened first.
        /// </summary>
        private ValidationSaisieTexte _identifiant;
        private ValidationSaisieTexte _motPasse;

        /// <summary>
        /// Together with _messageErreurGlobale, this is the error shown on the form itself; both
        /// are reset at the start of each opening and each login attempt.
        /// </summary>
        private bool _aErreurGlobale = false;
        private string _messageErreurGlobale;

        private string _versionApp;

        #endregion

        #region Propriétés

        public ValidationSaisieTexte Identifiant
        {
            get
            {
                return _identifiant;
            }
            set
            {
                base.Set(() => this.Identifiant, ref _identifiant, value);
            }
        }
        public ValidationSaisieTexte MotPasse
        {
            get
            {
                return _motPasse;
            }
            set
            {
                base.Set(() => this.MotPasse, ref _motPasse, value);
            }
        }

        public bool AErreurGlobale
        {
            get
            {
                return _aErreurGlobale;
            }
            set
            {
                base.Set(() => this.AErreurGlobale, ref _aErreurGlobale, value);
            }
        }
        public string MessageErreurGlobale
        {
            get
            {
                return _messageErreurGlobale;
            }
            set
            {
                base.Set(() => this.MessageErreurGlobale, ref _messageErreurGlobale, value);
            }
        }

        public string VersionApp
        {
            get
            {
                return _versionApp;
            }
            set
            {
                base.Set(() => this.VersionApp, ref _versionApp, value);
            }
        }

        #endregion

        #region Commands

        public ICommand ValiderCommand { get; private set; }

        #endregion

        #region Constructeurs/Init

        public ConnexionViewModel() : base()
        {
            // The lambda awaits ConnexionAsync, which catches web, HTTP and business exceptions
            // itself and shows them in a dialog.
            this.ValiderCommand = new RelayCommand(async () =>
            {
                await ConnexionAsync();
            });

            this.VersionApp = "";
        }

        public async override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            try
            {
                VersionApp = "v" + AppUpdateService.Instance.CurrentVersion.ToString();
                // The check is started before the fields are reset, so it runs alongside that
                // work.
                Task checkDatabaseTask = SyncService.CheckDatabaseAsync(this);
                this.AErreurGlobale = false;
                this.MessageErreurGlobale = string.Empty;

                this.Identifiant = new ValidationSaisieTexte()
                {
                    MaxLength = 150,
                };

                this.MotPasse = new ValidationSaisieTexte()
                {
                    MaxLength = 150,
                };

                // Awaiting here inside the try lets a BusinessException from the database check
                // reach the catch below.
                await checkDatabaseTask;
            }
            catch (BusinessException be)
            {
                await Valderel.Core.Navigation.MessageService.Instance.DisplayInfoMessageAsync(be.Message, Demat.ViewModel.Properties.Resources.Erreur);
            }
        }

        #endregion

        #region Méthodes

        async Task ConnexionAsync()
        {
            DematGenericAsyncTask at = null;

            this.AErreurGlobale = false;
            this.MessageErreurGlobale = string.Empty;

            this.Identifiant.ValiderValeurSaisie();
            this.MotPasse.ValiderValeurSaisie();
            // Returning here happens before the try, so no async task is registered and the
            // finally block does not run.
            if (this.Identifiant.ValeurInvalide || this.MotPasse.ValeurInvalide) return;

            try
            {
                string identifiant = ((string)this.Identifiant.ValeurSaisie).Trim();
                string motPasse = ((string)this.MotPasse.ValeurSaisie).Trim();

                #region Authentification

                // The task is registered before the web call and is removed in the finally block,
                // whatever the outcome.
                at = new DematGenericAsyncTask(string.Format(BusinessResources.Authentification));
                RegisterAsyncTask(at);
                // A null result is read as a network problem and an empty string as rejected
                // credentials; any other text is parsed as JSON.
                string content = await UtilisateurWebService.AuthentifierAsync(identifiant, motPasse, true);

                // Si la content vaut nul c'est qu'il y'a un problème
                if (content == null)
                {
                    this.AErreurGlobale = true;
                    this.MessageErreurGlobale = Resources.AbsenceReseau;
                    return;
                }

                if (string.IsNullOrEmpty(content))
                {
                    this.AErreurGlobale = true;
                    this.MessageErreurGlobale = Resources.AuthentificationChauffeurInvalide;
                    return;
                }


                // The profile is reset before parsing, so an answer with an empty PROFIL leaves
                // Default rather than a previous session's value.
                SettingsService.ProfilUtilisateur = ProfilUtilisateur.Default;
                JObject json = JObject.Parse(content);
                if (json != null)
                {
                    // A missing or empty PROFIL field counts as a failed authentication, with the
                    // same message as an empty response.
                    if (string.IsNullOrEmpty((string)json["PROFIL"]))
                    {
                        this.AErreurGlobale = true;
                        this.MessageErreurGlobale = Resources.AuthentificationChauffeurInvalide;
                        return;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty((string)json["PROFIL"]))
                        {
                            // The same mapped value is written to both the current and the main
                            // profile.
                            SettingsService.ProfilUtilisateur = (this.ConvertProfilUtilisateurForConnexion((string)json["PROFIL"]));
                            SettingsService.MainProfilUtilisateur = (this.ConvertProfilUtilisateurForConnexion((string)json["PROFIL"]));

                        }
                    }

                }

                // The trimmed identifier is used as both login and display name, and the password
                // is stored only through CryptographyUtils.Encrypt. These settings are written
                // before the site check, so they remain stored even if that check then stops the
                // login.
                SettingsService.Identifiant = identifiant;
                SettingsService.Nom = identifiant;
                SettingsService.Password = CryptographyUtils.Encrypt(motPasse);

                #endregion

                #region Si profil est éleveur, contrôle et synchronisation du site

                // The site step runs only for a breeder whose identifier length equals IDMLength;
                // other profiles go straight to navigation.
                if (SettingsService.ProfilUtilisateur == ProfilUtilisateur.Eleveur && identifiant.Length == Demat.Business.WebService.WebServiceSiteResource.IDMLength)
                {
                    // The IDM is the identifier upper-cased, so it is compared and stored in one
                    // case, whatever case was typed.
                    string idm = identifiant.ToUpper();

                    // If a local site already has this IDM, the login stops with a message naming
                    // it and no navigation happens.
                    if (await SiteChargementService.GetByIDMAsync(idm) != null)
                    {
                        this.AErreurGlobale = true;
                        this.MessageErreurGlobale = string.Format(Demat.ViewModel.Properties.Resources.SiteExistant, idm);
                        return;
                    }

                    ISiteChargement site = null;
                    site = SiteChargementService.CreateObject();
                    site.IDM = idm;
                    site.Password = CryptographyUtils.Encrypt(motPasse);
                    site.CodePays = SettingsService.CodePays;

                    // With no site stored yet, the breeder synchronization runs with a one-element
                    // list; otherwise only this site is synchronized.
                    if (await SiteChargementService.GetCountAsync() == 0)
                    {
                        await SyncService.SynchronizeEleveurAsync(new List<ISiteChargement> { site }, true, false, this);
                    }
                    else
                        await SyncService.SynchronizeSiteAsync(site,this);
                }

                #endregion

                // Navigation is reached only after every check above has passed without returning
                // early.
                this.NavigationService.Navigate(typeof(IHomeView), false);
            }
            catch (WebServiceException wse)
            {
                await Valderel.Core.Navigation.MessageService.Instance.DisplayInfoMessageAsync(wse.Message, Demat.ViewModel.Properties.Resources.Erreur);
            }
            catch (HttpRequestException hre)
            {
                await Valderel.Core.Navigation.MessageService.Instance.DisplayInfoMessageAsync(hre.Message, Demat.ViewModel.Properties.Resources.Erreur);
            }
            catch (BusinessException be)
            {
                await Valderel.Core.Navigation.MessageService.Instance.DisplayInfoMessageAsync(be.Message, Demat.ViewModel.Properties.Resources.Erreur);
            }
            finally
            {
                // The task is null if an exception was raised before it was created at the
                // authentication step.
                if (at != null)
                    UnregisterAsyncTask(at);
            }
        }

        // Convertit le profil utilisateur reçu lors de la connexion
        protected ProfilUtilisateur ConvertProfilUtilisateurForConnexion(string profil)
        {
            // Matching is case-insensitive through ToUpper. For example "auditeur" becomes
            // "AUDITEUR" and maps to Technicien, while "standard", "default" and any unknown text
            // all map to Default. A null profil would throw here, but the only caller passes a
            // value it has already checked to be non-empty.
            switch (profil.ToUpper())
            {
                case "ELEVEUR":
                    return ProfilUtilisateur.Eleveur;
                case "CHAUFFEUR":
                    return ProfilUtilisateur.Chauffeur;
                case "AUDITEUR":
                    return ProfilUtilisateur.Technicien;
                case "DEFAULT":
                    return ProfilUtilisateur.Default;
                case "STANDARD":
                    return ProfilUtilisateur.Default;
                default:
                    return ProfilUtilisateur.Default;
            }
        }

        protected override System.Threading.Tasks.Task<bool> EnregistrerAsync()
        {
            // Returns null rather than a task.
            return null;
        }
        #endregion
    }
}
