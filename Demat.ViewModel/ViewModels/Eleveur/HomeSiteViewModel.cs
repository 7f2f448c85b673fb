/*
 * Drives the breeder's home page for one loading site (SiteChargement): it shows per-state counts
 * of removal slips, runs a site synchronisation and shows how many slips are waiting to be sent.
 * The constructor wires the navigation and sync commands, each of which passes the current site to
 * the target view or to SyncService. OnViewOpened loads the four per-state counts and sums them,
 * while OnViewReady runs a non-forced sync and then rebuilds the sync icon and text. Bound
 * properties go through Set so that changes reach the view.
 */
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.WebService;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Exceptions;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    /// <summary>
    /// ViewModel de la page d'accueil site (éleveur)
    /// </summary>
    public class HomeSiteViewModel : DematEleveurViewModelBase
    {
        #region Propriétés privées

        /// <summary>
        /// Est en cours de chargement ?
        /// </summary>
        private bool InInitialize { get; set; }
        /// <summary>
        /// Reset to false at the start of each sync in OnViewReady, and set to true only when the
        /// web service reports the ApplicationObsolete error type.
        /// </summary>
        private bool IsObsolete { get; set; }

        #endregion Propriétés privées

        #region Propriétés publiques

        #region INotifyPropertyChanged

        private string _imageSyncName;

        /// <summary>
        /// Nom de l'image de synchronisation
        /// </summary>
        public string ImageSyncName
        {
            get
            {
                return _imageSyncName;
            }
            set
            {
                Set(ref _imageSyncName, value);
            }
        }

        private string _imageSyncText;

        /// <summary>
        /// Texte de synchronisation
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
        /// Passed as the last flag of the next sync in OnViewReady, then cleared once that sync
        /// returns without an exception, so it affects only one successful sync.
        /// </summary>
        public bool MajBonEnlevementForcee { get; set; }

        /// <summary>
        /// Commande du saisir bon d'abattoir
        /// </summary>
        public ICommand SaisirBonAbattoirCommand { get; private set; }

        /// <summary>
        /// Commande du saisir bon de transfert
        /// </summary>
        public ICommand SaisirBonTransfertCommand { get; private set; }

        /// <summary>
        /// Commande d'affichage du détail d'un bon d'enlèvement
        /// </summary>
        public ICommand AfficherDetailBonEnlevementCommand { get; private set; }

        /// <summary>
        /// Commande de synchro forcée
        /// </summary>
        public ICommand SynchronisationForceeCommand { get; private set; }

        private int _nombreBonsEnvoyes;
        /// <summary>
        /// Nombre de bons envoyés
        /// </summary>
        public int NombreBonsEnvoyes
        {
            get
            {
                return _nombreBonsEnvoyes;
            }
            set
            {
                Set(ref _nombreBonsEnvoyes, value);
            }
        }

        /// <summary>
        /// Etat Bon Enlevement Envoye
        /// </summary>
        public EtatBonEnlevement EtatBonEnlevementEnvoye { get; } = EtatBonEnlevement.Envoye;
        
        private int _nombreBonsEnCoursSaisie;
        /// <summary>
        /// Nombre de bons en cours de saisie
        /// </summary>
        public int NombreBonsEnCoursSaisie
        {
            get
            {
                return _nombreBonsEnCoursSaisie;
            }
            set
            {
                Set(ref _nombreBonsEnCoursSaisie, value);
            }
        }

        /// <summary>
        /// Etat Bon Enlevement EnCours Saisie
        /// </summary>
        public EtatBonEnlevement EtatBonEnlevementEnCoursSaisie { get; } = EtatBonEnlevement.EnCreation;

        private int _nombreBonsACompleter;
        /// <summary>
        /// Nombre de bons à compléter
        /// </summary>
        public int NombreBonsACompleter
        {
            get
            {
                return _nombreBonsACompleter;
            }
            set
            {
                Set(ref _nombreBonsACompleter, value);
            }
        }

        /// <summary>
        /// Etat Bon Enlevement A Completer
        /// </summary>
        public EtatBonEnlevement EtatBonEnlevementACompleter { get; } = EtatBonEnlevement.Annonce;


        private int _nombreBonsICAACompleter;
        /// <summary>
        /// Nombre de bons à finaliser
        /// </summary>
        public int NombreBonsICAACompleter
        {
            get
            {
                return _nombreBonsICAACompleter;
            }
            set
            {
                Set(ref _nombreBonsICAACompleter, value);
            }
        }

        /// <summary>
        /// Etat Bon Enlevement ICA A Completer
        /// </summary>
        public EtatBonEnlevement EtatBonEnlevementICAACompleter { get; } = EtatBonEnlevement.ICAACompleter;

        private int _nombreTotalBons;
        /// <summary>
        /// Nombre total de bons de l'éleveur connecté
        /// </summary>
        public int NombreTotalBons
        {
            get
            {
                return _nombreTotalBons;
            }
            set
            {
                Set(ref _nombreTotalBons, value);
            }
        }

        #endregion INotifyPropertyChanged

        #endregion Propriétés publiques

        #region Constructeur

        /// <summary>
        /// Commands only capture SiteChargement when they run, so they always use the site current
        /// at that time, not the site present at construction.
        /// </summary>
        public HomeSiteViewModel()
        {
            AccueilCommand = new RelayCommand(() =>
            {
                NavigationService.Navigate(typeof(IHomeView));
            });

            BackButtonIsEnabled = false;
            // Forced synchronisation of the current site only, with both boolean flags set to
            // true, unlike the automatic sync in OnViewReady.
            SynchronisationForceeCommand = new RelayCommand(async () =>
            {
                #region Préparation du paramétrage de la tâche de synchro
                try
                {
                    // A null or empty string means the sync had nothing to report, and no message
                    // or navigation follows.
                    string messageErreur = await SyncService.SynchronizeEleveurAsync(
                    new List<ISiteChargement> { SiteChargement }, true, true, this);

                    if (!string.IsNullOrEmpty(messageErreur))
                    {
                        await MessageService.Instance.DisplayMessageAsync(
                            messageErreur, "Avertissement");

                        // Every other non-empty message navigates again to the site home view for
                        // the same site. The exact "- Aucun envoi n'a été effectué" message stays
                        // on the current page.
                        if (messageErreur != "- Aucun envoi n'a été effectué")
                            NavigationService.Navigate(typeof(IHomeSiteView), true, SiteChargement, true);
                    }

                }
                catch (Exception)
                {
                    // Any exception, whatever its type, is shown only as this generic retry
                    // warning, and no navigation follows.
                    await MessageService.Instance.DisplayMessageAsync(
                        "Impossible de synchroniser actuellement, veuillez réessayer plus tard", "Avertissement");
                }


                #endregion Préparation du paramétrage de la tâche de synchro
            });

            // Defaut
            BackButtonCommand = AccueilCommand;

            SaisirBonAbattoirCommand = new RelayCommand(
            () =>
            {
                NavigationService.Navigate(typeof(IChoixModeSaisieView), false, SiteChargement);
            });

            SaisirBonTransfertCommand = new RelayCommand(
            () =>
            {
                NavigationService.Navigate(typeof(ISiteDechargementView), false, SiteChargement);
            });

            // The state to open arrives as the command parameter. The get-only Etat* properties
            // expose the four states counted on this page as values that can be bound.
            AfficherDetailBonEnlevementCommand = new RelayCommand<EtatBonEnlevement>(
            etat =>
            {
                NavigationService.Navigate(typeof(IDetailBonView), false, SiteChargement, etat);
            });
        }

        #endregion Constructeur

        #region Methode de life cycling
        
        /// <summary>
        /// The four counts are awaited one after another and each is assigned as soon as it
        /// arrives, so the view can briefly show a partial set before the total is computed.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // Each query is limited to the current site's ID and one state.
            NombreBonsEnvoyes = await BonEnlevementService.GetNombreBonEnlevementBySiteAndEtatAsync(SiteChargement.ID, EtatBonEnlevementEnvoye);
            
            NombreBonsEnCoursSaisie = await BonEnlevementService.GetNombreBonEnlevementBySiteAndEtatAsync(
                SiteChargement.ID, EtatBonEnlevementEnCoursSaisie);
            
            NombreBonsACompleter = await BonEnlevementService.GetNombreBonEnlevementBySiteAndEtatAsync(
                SiteChargement.ID, EtatBonEnlevementACompleter);

            NombreBonsICAACompleter = await BonEnlevementService.GetNombreBonEnlevementBySiteAndEtatAsync(
                SiteChargement.ID, EtatBonEnlevementICAACompleter);

            // The total is the sum of the four counted states only. For example, 3 sent, 1 in
            // creation, 2 announced and 0 ICA to complete gives 6, and slips in other states such
            // as EnAttenteEnvoi are not included.
            NombreTotalBons = NombreBonsEnvoyes + NombreBonsEnCoursSaisie + NombreBonsACompleter + NombreBonsICAACompleter;
        }

        /// <summary>
        /// Runs the automatic sync first and then recomputes the pending-send indicator. The
        /// indicator is rebuilt even when the sync threw or was skipped.
        /// </summary>
        public override async void OnViewReady(IView view)
        {
            base.OnViewReady(view);

            // Shows the normal icon while the sync is in progress, before the real state is known.
            ImageSyncName = "sync.png";
            // Guard against starting a second sync while one from an earlier OnViewReady call is
            // still awaiting. A call made during that time skips the sync but still refreshes the
            // indicator.
            if (!InInitialize)
            {
                try
                {                    
                    InInitialize = true;
                    IsObsolete = false;

                    IList<ISiteChargement> allSites = new List<ISiteChargement>();
                    allSites.Add(SiteChargement);

                    // Synchronises only the current site, with the first flag false and the second
                    // flag taken from MajBonEnlevementForcee.
                    await SyncService.SynchronizeEleveurAsync(allSites, false, MajBonEnlevementForcee, this);

                    // Reached only when the sync returns normally, so after an exception the
                    // forced flag stays set for the next attempt.
                    MajBonEnlevementForcee = false;
                }
                catch (WebServiceException businessEx)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(businessEx.Message, Resources.Erreur);

                    // The message is shown for every WebServiceException, and only the
                    // obsolete-application error type also sets IsObsolete.
                    if (businessEx.TypeErreur == TypeErreurWebService.ApplicationObsolete)
                        IsObsolete = true;
                }
                catch (BusinessException businessEx)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(businessEx.Message, Resources.Erreur);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Cleared in all cases so that later calls to OnViewReady can start a sync
                    // again after a failure.
                    InInitialize = false;
                }
            }

            // Récupération des bon à envoyer
            int NombreBonEnlevementEnAttente = 0;
            // Counts slips in the EnAttenteEnvoi state among everything FindAll returns. There is
            // no site filter here, unlike the per-site counts in OnViewOpened.
            var enlevementEnAttente = (await BonEnlevementService.FindAll()).Where(be => be.Etat == EtatBonEnlevement.EnAttenteEnvoi);
            if(enlevementEnAttente != null)
                NombreBonEnlevementEnAttente = enlevementEnAttente.Count();
            
            string msg = string.Empty;
            string fileNameSync = string.Empty;

            ImageSyncText = "";
            ImageSyncName = "sync.png";

            //update the opened view
            if (NombreBonEnlevementEnAttente > 0)
            {
                fileNameSync = "sync_warning.png";
                // One pending slip gives "1 bon d'enlèvement en attente " and a plural count
                // gives, for example, "4 bons d'enlèvements en attente ". Both use the warning
                // icon, while zero keeps the normal icon and an empty text.
                if (NombreBonEnlevementEnAttente == 1)
                {
                    msg = string.Concat(msg, NombreBonEnlevementEnAttente, " bon d'enlèvement en attente ");
                }
                else
                {
                    msg = string.Concat(msg, NombreBonEnlevementEnAttente, " bons d'enlèvements en attente ");
                }
            }
            else
            {
                fileNameSync = "sync.png";    
            }

            // Text and icon are assigned only after both are decided, so the view never shows the
            // warning icon with text from an earlier state.
            ImageSyncText = msg;
            ImageSyncName = fileNameSync;
        }

        #endregion Methode de life cycling

        #region Methodes de commande

        /// <summary>
        /// Steps back through the navigation history instead of using the default back command,
        /// which goes to the home view.
        /// </summary>
        protected override void AllerPagePrecedente()
        {
            NavigationService.GoBack();
        }

        #endregion Methodes de commande
    }
}
