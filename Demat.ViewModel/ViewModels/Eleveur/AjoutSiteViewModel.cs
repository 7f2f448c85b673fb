/*
 * View model for the screen where a user registers a site by entering an identifier and a
 * password. Each time the view opens, it starts a database check, resets the error state and
 * creates fresh input validators, then awaits the check. The add command validates and normalizes
 * the inputs and rejects an identifier already stored locally. It then authenticates against the
 * web service and builds a site object holding the encrypted password and the country code. Next
 * it runs a full breeder synchronization if no site exists yet, or a sync of this site only
 * otherwise, and returns to the home view.
 */
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.ViewModel.ValidationSaisie;
using Valderel.Core.Exceptions;
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Threading.Tasks;
using Valderel.Core.Navigation;
using static Demat.Business.WebService.WebServices;
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class AjoutSiteViewModel : DematEleveurViewModelBase
    {
        #region Propriétés

        private ValidationSaisieTexte _idm;
        public ValidationSaisieTexte IDM
        {
            get { return _idm; }
            set { Set(ref _idm, value); }
        }

        private ValidationSaisieTexte _motPasse;
        public ValidationSaisieTexte MotPasse
        {
            get { return _motPasse; }
            set { Set(ref _motPasse, value); }
        }

        public ICommand AjouterSiteCommand { get; private set; }

        public ICommand AideCommand { get; private set; }

        /// <summary>
        /// Set to true together with MessageErreurGlobale to show an inline error for a duplicate
        /// site or a missing token; exceptions are shown in dialogs instead.
        /// </summary>
        private bool _aErreurGlobale;

        public bool AErreurGlobale
        {
            get { return _aErreurGlobale; }
            set { Set(ref _aErreurGlobale, value); }
        }

        private string _messageErreurGlobale;

        public string MessageErreurGlobale
        {
            get { return _messageErreurGlobale; }
            set { Set(ref _messageErreurGlobale, value); }
        }

        #endregion

        #region Constructeur

        public AjoutSiteViewModel()
        {
            //Initialisation du bouton retour vers l'accueil
            AccueilCommand = new RelayCommand(() => NavigationService.Navigate(typeof(IHomeEleveurView)));

            //Initialisation du bouton retour de l'appareil
            BackButtonCommand = AccueilCommand;

            //Initialisation de l'ajout du site
            AjouterSiteCommand = new RelayCommand(async () => await AjouterSiteAsync());

            //Affichage de l'aide
            AideCommand = new RelayCommand(async () => await MessageService.Instance.DisplayMessageAsync(Demat.ViewModel.Properties.Resources.AideAuthentificationSite,
    Demat.ViewModel.Properties.Resources.Aide));
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Runs on every opening, so earlier input and errors are cleared each visit; only a
        /// BusinessException is caught and shown in a dialog.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            //Appel aux méthodes ancêtres
            base.OnViewOpened(view);

            try
            {
                //Vérification de l'intégrité de la base de données
                Task verificationBase = SyncService.CheckDatabaseAsync(this);

                //Initialisation
                AErreurGlobale = false;
                MessageErreurGlobale = string.Empty;
                // Identifier input is limited to 5 characters and the password to 150; new
                // instances replace any previous input.
                IDM = new ValidationSaisieTexte
                {
                    MaxLength = 5,
                };
                MotPasse = new ValidationSaisieTexte
                {
                    MaxLength = 150,
                };

                // The check was started before the initialization so both proceed together;
                // awaiting it here lets its BusinessException reach the catch below.
                await verificationBase;
            }
            catch (BusinessException bex)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(bex.Message, Properties.Resources.Erreur);
            }
        }

        private async Task AjouterSiteAsync()
        {

            //Initialisation des warnings
            AErreurGlobale = false;
            MessageErreurGlobale = string.Empty;

            //Validation des saisies
            IDM.ValiderValeurSaisie();
            // Both validators run before either result is tested, so each field flags its own
            // error in the same pass.
            MotPasse.ValiderValeurSaisie();

            //Cas où on a une erreur de saisie
            if (IDM.ValeurInvalide || MotPasse.ValeurInvalide) return;

            //Cas des valeurs saisies qui sont à priori correctes
            string idm = ((string)IDM.ValeurSaisie).Trim().ToUpper();
            // The identifier is trimmed and uppercased, e.g. " ab12c " becomes "AB12C", so the
            // duplicate lookup, authentication and stored site all use one form; the password is
            // only trimmed and keeps its case.
            string motPasse = ((string)MotPasse.ValeurSaisie).Trim();

            //Vérification que le site n'est pas déjà enregistré en local
            if (await SiteChargementService.GetByIDMAsync(idm) != null)
            {
                AErreurGlobale = true;
                // The message shows the normalized identifier, not the raw input.
                MessageErreurGlobale = string.Format(Demat.ViewModel.Properties.Resources.SiteExistant, idm);
                return;
            }

            //Connexion à la web-application
            ISiteChargement siteAAjouter = null;
            try
            {
                //Vérification des authentifiants sur la webapp
                string token = await UtilisateurWebService.AuthentifierAsync(idm,
                    motPasse, false, this);
                // A null or empty token is reported as a network absence rather than as wrong
                // credentials, and no site object is created.
                if (token == null || String.IsNullOrEmpty(token))
                {
                    AErreurGlobale = true;
                    MessageErreurGlobale = Demat.ViewModel.Properties.Resources.AbsenceReseau;
                    return;
                }
                siteAAjouter = SiteChargementService.CreateObject();
                siteAAjouter.IDM = idm;
                // Only the encrypted password is set on the site object; the plain value stays in
                // the local variable.
                siteAAjouter.Password = CryptographyUtils.Encrypt(motPasse);
                siteAAjouter.CodePays = SettingsService.CodePays;
                // The confirmation appears after authentication but before synchronization, so a
                // sync error dialog can follow this success message.
                await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Properties.Resources.AuthentificationSiteReussi, siteAAjouter.IDM),
                    Properties.Resources.Confirmation);

                //Cas de l'enregistrement du premier site => Il faut synchroniser les statuts
                if (await SiteChargementService.GetCountAsync() == 0)
                    await SyncService.SynchronizeEleveurAsync(new System.Collections.Generic.List<ISiteChargement> { siteAAjouter }, true, false, this);
                else
                    await SyncService.SynchronizeSiteAsync(siteAAjouter, this);

                // Reached only if every step succeeded; after a caught exception the user stays on
                // this screen with the entered values.
                NavigationService.Navigate(typeof(IHomeEleveurView));
            }
            catch (WebServiceException wex)
            {
                // Failures from authentication or synchronization appear as a dialog instead of
                // the inline error properties.
                await MessageService.Instance.DisplayInfoMessageAsync(wex.Message, Properties.Resources.Erreur);
            }
            catch (BusinessException ex)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Properties.Resources.Erreur);
            }
        }
        #endregion
    }
}
