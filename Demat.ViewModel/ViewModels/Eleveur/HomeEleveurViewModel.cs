/*
 * Home screen view model that loads the user's sites, shows them, and keeps the sync indicator up
 * to date. OnViewOpened counts the pickup vouchers whose state is EnAttenteEnvoi and sets the sync
 * icon and caption. OnViewReady loads Sites, builds the displayed list from them and runs a
 * background sync. The site commands look up the tapped entry in Sites by ID, so they depend on
 * that load having finished. IsObsolete is set from the web service error and blocks the select,
 * add and edit commands.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Properties;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using Valderel.Core.Async;
using Valderel.Core.Exceptions;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class HomeEleveurViewModel : DematEleveurViewModelBase
    {
        #region " Properties "

        /// <summary>
        /// Guards OnViewReady against starting a second load while one is still awaiting; the
        /// finally block clears it.
        /// </summary>
        private bool InInitialize { get; set; }
        private IList<ISiteChargement> Sites { get; set; }
        /// <summary>
        /// Set to true only when a web service call reports ApplicationObsolete, and reset to false
        /// at the start of each OnViewReady load.
        /// </summary>
        private bool IsObsolete { get; set; }
        private string _imageSyncName;

        public string ImageSyncName
        {
            get { return _imageSyncName; }
            set { Set(ref _imageSyncName, value); }
        }

        private string _imageSyncText;

        public string ImageSyncText
        {
            get { return _imageSyncText; }
            set { Set(ref _imageSyncText, value); }
        }

        /// <summary>
        /// Passed to the sync in OnViewReady and cleared only after that sync returns without
        /// throwing, so a failed load keeps the request for the next attempt.
        /// </summary>
        public bool MajBonEnlevementForcee { get; set; }

        private IList<SiteElevageAffiche> _sitesAffiches;

        public IList<SiteElevageAffiche> SitesAffiches
        {
            get { return _sitesAffiches; }
            set { Set(ref _sitesAffiches, value); }
        }

        #endregion

        #region " Commands "

        public ICommand SelectionnerSiteCommand { get; private set; }
        public ICommand AjouterSiteCommand { get; private set; }
        public ICommand ModifierSiteCommand { get; private set; }
        public ICommand HomeCommand { get; private set; }
        public ICommand SynchronisationForceeCommand { get; private set; }

        #endregion

        #region " Constructeur "

        public HomeEleveurViewModel()
            : base()
        {
            HomeCommand = new RelayCommand
            (
                () => this.NavigationService.Navigate(typeof(IHomeView))
            );

            SelectionnerSiteCommand = new RelayCommand<SiteElevageAffiche>
            (
                async (siteAffiche) =>
                {
                    if (this.IsObsolete)
                    {
                        await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ApplicationObsolete, Resources.Erreur);
                    }
                    else
                    {
                        // Sites is the list loaded when the view is ready and passed to the sync. If
                        // no site matches the displayed ID, the tap is ignored.
                        var site = this.Sites.Where(s => s.ID == siteAffiche.ID).FirstOrDefault();
                        if (site != null)
                        {
                            this.NavigationService.Navigate(typeof(IHomeSiteView), false, site);
                        }
                    }
                }
            );

            AjouterSiteCommand = new RelayCommand
            (
                async () =>
                {
                    if (this.IsObsolete)
                    {
                        await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ApplicationObsolete, Resources.Erreur);
                    }
                    else
                    {
                        this.NavigationService.Navigate(typeof(IAjoutSiteView));
                    }
                }
            );

            ModifierSiteCommand = new RelayCommand<SiteElevageAffiche>
            (
                async (siteAffiche) =>
                {
                    if (this.IsObsolete)
                    {
                        await MessageService.Instance.DisplayInfoMessageAsync(BusinessResources.ApplicationObsolete, Resources.Erreur);
                    }
                    else
                    {
                        // Same lookup by ID as the selection command; a displayed entry with no
                        // matching loaded site does nothing.
                        var site = this.Sites.Where(s => s.ID == siteAffiche.ID).FirstOrDefault();
                        if (site != null)
                        {
                            this.NavigationService.Navigate(typeof(IParametrageSiteView), false, site);
                        }
                    }
                }
            );

            SynchronisationForceeCommand = new RelayCommand
            (
                async () => 
                {
                    // Forced synchronisation. The returned text summarises the outcome, and an
                    // empty result shows nothing and stays on this screen.
                    string message = await SyncService.SynchronizeEleveurAsync(this.Sites, true, true, this, true);

                    if (!string.IsNullOrEmpty(message)) 
                    {
                        await MessageService.Instance.DisplayMessageAsync(message, "Avertissement");
                        // Only this exact text leaves the user on the current screen. Any other
                        // non-empty message navigates to IHomeEleveurView again, passing true
                        // twice.
                        if (message != "- Aucun envoi n'a été effectué") 
                        {
                            this.NavigationService.Navigate(typeof(IHomeEleveurView), true, true);
                        }
                    }  
                }
            );
        }

        #endregion

        public override async void OnViewOpened(Valderel.Core.Navigation.IView view)
        {
            // Example: three vouchers in EnAttenteEnvoi give sync_warning.png and "3 bons
            // d'enlèvements en attente ". Exactly one uses the singular caption, and none gives
            // sync.png with an empty caption.
            var bonsEnlevements = await BonEnlevementService.FindAll();
            var bonsEnlevementsTermines = bonsEnlevements.Where(be => be.Etat == EtatBonEnlevement.EnAttenteEnvoi);
            int nbBonsEnlevement = (bonsEnlevementsTermines != null) ? bonsEnlevementsTermines.Count() : 0;

            // Clears the caption before appending, so counts from an earlier opening do not pile
            // up.
            this.ImageSyncText = "";

            if (nbBonsEnlevement > 0)
            {
                this.ImageSyncName = "sync_warning.png";
                if (nbBonsEnlevement == 1)
                {
                    this.ImageSyncText = this.ImageSyncText + nbBonsEnlevement + " bon d'enlèvement en attente ";
                }
                else
                {
                    this.ImageSyncText = this.ImageSyncText + nbBonsEnlevement + " bons d'enlèvements en attente ";
                }
            }
            else
            {
                this.ImageSyncName = "sync.png";
            }


        }

        public override async void OnViewReady(IView view)
        {
            // The base handler runs on every ready event, including ones that the guard below then
            // ignores.
            base.OnViewReady(view);
            if (this.InInitialize)
                return;

            try
            {
                IsObsolete = false;
                InInitialize = true;

                this.Sites = await SiteChargementService.GetAsync();
                // Each displayed entry receives ModifierSiteCommand, so editing starts from the
                // list item and resolves back to a loaded site by ID.
                this.SitesAffiches = SiteElevageAffiche.CreerListe(this.Sites.Cast<ISite>().ToList(), true, this.ModifierSiteCommand);

                // Background sync with the non-forced flags; its returned message is discarded,
                // unlike in the forced command.
                await SyncService.SynchronizeEleveurAsync(this.Sites, false, this.MajBonEnlevementForcee, this, false);

                this.MajBonEnlevementForcee = false;
            }
            catch (WebServiceException we)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(we.Message, Resources.Erreur);
                // Other web service errors only show their message and leave the commands usable.
                if (we.TypeErreur == TypeErreurWebService.ApplicationObsolete)
                {
                    IsObsolete = true;
                }
            }
            catch (BusinessException be)
            {
                // Business errors are reported without touching IsObsolete or
                // MajBonEnlevementForcee.
                await MessageService.Instance.DisplayInfoMessageAsync(be.Message, Resources.Erreur);
            }
            finally
            {
                // Cleared even after a failure, so a later ready event can retry the load.
                this.InInitialize = false;
            }
        }
    }
}
