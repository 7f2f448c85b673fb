using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Properties;
using Demat.ViewModel.Utils;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class SiteDechargementViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        #region Propriétés du numéro d'étape du bon d'enlèvement

    /// <summary>
    /// Récupère le numéro d'étape du bon d'enlèvement (abattoir)
    /// </summary>
    public int NumeroEtapeBEAbattoir { get; }

    /// <summary>
    /// Récupère le numéro d'étape du bon d'enlèvement (retour atelier)
    /// </summary>
    public int NumeroEtapeBETransfert { get; } = 1;

        #endregion

        #region Propriétés

        /// <summary>
        /// Site de déchargement initial
        /// </summary>
        private SiteElevageAffiche _siteDechargementInitial;

        #region BackButtonText

        /// <summary>
        /// Contient le texte de la page de saisie précédente
        /// </summary>
        private string _backButtonText;

        /// <summary>
        /// Obtient ou définie le texte de la page de saisie précédente
        /// </summary>
        public string BackButtonText
        {
            get { return _backButtonText; }
            set { Set(ref _backButtonText, value); }
        }

        #endregion

        #region CritereRechercheMaxLength

        /// <summary>
        /// Obtient la longueur maximale du critère de recherche
        /// </summary>
        public int CritereRechercheMaxLength { get; private set; } = 5;

        #endregion

        #region CritereRecherche

        /// <summary>
        /// Contient le critère de recherche
        /// </summary>
        private string _critereRecherche;

        /// <summary>
        /// Obtient ou définie le critère de recherche
        /// </summary>
        public string CritereRecherche
        {
            get { return _critereRecherche; }
            set
            {
                // Set returns false when the value is unchanged, so the clearing, reloading and
                // validation below run only when the value actually changes.
                if (Set(ref _critereRecherche, value))
                {
                    if (string.IsNullOrWhiteSpace(CritereRecherche))
                    {
                        SitesAffichesRecherches.Clear();
                        ChargerSiteDechargementInitial();
                    }

                    // The limit applies to the trimmed text. With a maximum of 5, " 12345 " is
                    // valid and "123456" is not. This throws if the criterion is set to null.
                    CritereRechercheInvalide = (CritereRecherche.Trim().Length > CritereRechercheMaxLength);
                    // Changing the criterion hides any "no result" message from the previous
                    // search.
                    RechercheLanceeSansResultat = false;
                }
            }
        }

        #endregion

        #region CritereRechercheInvalide

        /// <summary>
        /// Contient le critère de recherche invalide
        /// </summary>  
        private bool _critereRechercheInvalide;

        /// <summary>
        /// Obtient ou définie le critère de recherche invalide
        /// </summary>  
        public bool CritereRechercheInvalide
        {
            get { return _critereRechercheInvalide; }
            set { Set(ref _critereRechercheInvalide, value); }
        }

        #endregion

        #region RechercheLanceeSansResultat

        /// <summary>
        /// Contient si une recherche a été lancée sans résultat
        /// </summary>
        private bool _rechercheLanceeSansResultat;

        /// <summary>
        /// Obtient ou définie si une recherche a été lancée sans résultat
        /// </summary>
        public bool RechercheLanceeSansResultat
        {
            get { return _rechercheLanceeSansResultat; }
            set { Set(ref _rechercheLanceeSansResultat, value); }
        }

        #endregion

        #region SiteDechargementInconnu

        /// <summary>
        /// Contient si le site de déchargement est inconnu
        /// </summary>
        private bool? _siteDechargementInconnu;

        /// <summary>
        /// Obtient ou définie si le site de déchargement est inconnu
        /// </summary>
        public bool? SiteDechargementInconnu
        {
            get { return _siteDechargementInconnu; }
            set
            {
                if (Set(ref _siteDechargementInconnu, value))
                {
                    // Marking the site as unknown clears the selection. The selection setter sets
                    // the flag back to false only when a site is selected, so the two stay
                    // exclusive.
                    if (SiteDechargementInconnu.HasValue && SiteDechargementInconnu.Value)
                    {
                        SiteAfficheSelectionne = null;
                    }

                    ControlerValiditeSaisie();
                }
            }
        }

        #endregion

        #region SitesAffichesRecherches

        /// <summary>
        /// Contient la liste des sites affichés
        /// </summary>
        private ObservableCollection<SiteElevageAffiche> _sitesAffichesRecherches;

        /// <summary>
        /// Obtient ou définie la liste des sites affichés
        /// </summary>
        public ObservableCollection<SiteElevageAffiche> SitesAffichesRecherches
        {
            get { return _sitesAffichesRecherches; }
            set { Set(ref _sitesAffichesRecherches, value); }
        }

        #endregion

        #region SiteAfficheSelectionne

        /// <summary>
        /// Contient le site affiché séléctionné
        /// </summary>
        private SiteElevageAffiche _siteAfficheSelectionne;

        /// <summary>
        /// Obtient ou définie le site affiché sélectionné
        /// </summary>
        public SiteElevageAffiche SiteAfficheSelectionne
        {
            get { return _siteAfficheSelectionne; }
            set
            {
                if (Set(ref _siteAfficheSelectionne, value))
                {
                    if (SiteAfficheSelectionne != null)
                    {
                        // Choosing a site forces the flag to false. This re-enters the
                        // SiteDechargementInconnu setter, which does nothing further because the
                        // value is not true.
                        SiteDechargementInconnu = false;
                    }

                    // Validity is recomputed here, when SiteDechargementInconnu changes, and at
                    // explicit calls.
                    ControlerValiditeSaisie();
                }
            }
        }

        #endregion

        #region SitesAffichesHistorique

        /// <summary>
        /// Contient la liste des sites affichés de l'historique
        /// </summary>
        private IList<SiteElevageAffiche> _sitesAffichesHistorique;

        /// <summary>
        /// Obtient ou définie la liste des sites affichés
        /// </summary>
        public IList<SiteElevageAffiche> SitesAffichesHistorique
        {
            get { return _sitesAffichesHistorique; }
            set { Set(ref _sitesAffichesHistorique, value); }
        }

        #endregion

        #endregion

        #region Commandes

        #region SelectionnerSiteCommand

        /// <summary>
        /// Commande permettant de sélectionner un site
        /// </summary>
        public ICommand SelectionnerSiteCommand { get; private set; }

        #endregion

        #region RechercherSiteCommand

        /// <summary>
        /// Récupère la commande permettant d'effectuer une recherche de site
        /// </summary>
        public ICommand RechercherSiteCommand { get; private set; }

        #endregion     

        #endregion

        #region Constructeur

        /// <summary>
        /// Constructeur
        /// </summary>
        public SiteDechargementViewModel()
        {
            NextButtonCommand = new RelayCommand(() => AllerPageSuivanteAsync());

            RechercherSiteCommand = new RelayCommand(async () => await RechercherSiteAsync());

            SelectionnerSiteCommand = new RelayCommand(async () =>
            {
                // The unloading site must differ from the loading site. The IDM values are
                // compared as ordinal strings, and on a match the selection is cleared so that
                // nothing is saved.
                if (SiteAfficheSelectionne != null && (SiteAfficheSelectionne.IDM == SiteChargement.IDM))
                {
                    await MessageService.Instance.DisplayErrorMessageAsync(Demat.ViewModel.Properties.Resources.SiteChargementDechargementIdentique, Demat.ViewModel.Properties.Resources.Erreur);
                    SiteAfficheSelectionne = null;
                }
                else if (await EnregistrerAsync())
                {
                    AllerPageSuivanteAsync();
                }
            });
        }

        #endregion

        #region OnViewOpened

        /// <summary>
        /// This is async void, so an exception thrown after the await cannot be caught by the
        /// caller. SitesAffichesHistorique is filled last and stays at its previous value until the
        /// query completes.
        /// </summary>
        public async override void OnViewOpened(IView view)
        {
            // The history query starts before the screen state is reset and is only awaited at the
            // end, so it runs while the initial site is being rebuilt.
            var sitesHistorique = BusinessServices.SiteHistoriqueService.GetRecentsSiteHistoriqueAsync(TypeSiteHistorique.S);

            base.OnViewOpened(view);
            SaisieValide = false;
            UpdateNumeroEtape(TypeBonEnlevement.Transfert, false);

            BackButtonText = (BonEnlevement == null) ? Resources.Annuler : Resources.Retour;

            _siteDechargementInitial = null;
            SiteAfficheSelectionne = null;
            SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>();
            // Setting an empty criterion takes the whitespace branch of the setter, which clears
            // the list and reloads the initial site. At this point the initial site is still null.
            CritereRecherche = string.Empty;
            RechercheLanceeSansResultat = false;

            // The flag is copied from the voucher. It is null when there is no voucher yet, and in
            // that case the "unknown" state is not shown as chosen.
            SiteDechargementInconnu = BonEnlevement?.SiteDechargementInconnu;

            // The site is rebuilt only when the voucher explicitly says the site is known (false).
            // Null or true leaves the selection empty.
            if (SiteDechargementInconnu != null && !SiteDechargementInconnu.Value)
            {
                var site = BusinessServices.SiteService.CreateSite();
                site.IDM = BonEnlevement.IDBdPorcSiteDechargement;
                site.Nom = BonEnlevement.NomImmatriculationSiteDechargement;
                site.Civilite = BonEnlevement.RaisonSocialeSiteDechargement;
                site.Adresse = BonEnlevement.AdresseSiteDechargement;
                site.CodePostal = BonEnlevement.CodePostalSiteDechargement;
                site.Commune = BonEnlevement.CommuneSiteDechargement;
                site.CodePays = BonEnlevement.CodePaysSiteDechargement;

                // The initial site is kept separately so that clearing the search criterion can
                // restore it through ChargerSiteDechargementInitial.
                _siteDechargementInitial = new SiteElevageAffiche(site);

                ChargerSiteDechargementInitial();
            }

            ControlerValiditeSaisie();

            var siteHistoriqueDechargement = await sitesHistorique;

            SitesAffichesHistorique = SiteElevageAffiche.CreerListe(siteHistoriqueDechargement.Cast<ISite>().
                ToList());
        }

        #endregion

        #region AllerPagePrecedente

        /// <summary>
        /// Méthode permettant d'aller à la page de saisie précédente
        /// </summary>
        protected override async void AllerPagePrecedente()
        {
            // A driver returns to the loading animals step of the round that contains this
            // voucher. Other profiles simply go back. BonEnlevement must not be null on the driver
            // path.
            if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Chauffeur)
            {
                var etape = await BusinessServices.EtapeService.FindEtapeChargementByBonEnlevementAsync(BonEnlevement.ID);
                var tournee = await BusinessServices.TourneeService.GetByIDAsync(etape.IDTournee);

                NavigationService.Navigate(typeof(IAnimauxChargementView), false, tournee, etape);

                etape = null;
            }
            else
            {
                NavigationService.GoBack();
            }
        }

        #endregion

        #region AllerPageSuivante

        /// <summary>
        /// Méthode permettant d'aller à la page de saisie suivante
        /// </summary>
        protected override void AllerPageSuivanteAsync()
        {
            if (SiteAfficheSelectionne != null)
            {
                // Only the first two characters of the IDM decide the branch: a site whose IDM
                // starts with "99" goes to the health certificate step, any other site skips it.
                if (SiteAfficheSelectionne.IDM.StartsWith("99", StringComparison.Ordinal))
                {
                    NavigationService.Navigate(typeof(ICertificatTracesView), false, SiteChargement, BonEnlevement);

                }
                else
                {
                    // The certificate number is cleared whenever the certificate step is skipped,
                    // so a number captured for an earlier site starting with "99" does not stay on
                    // the voucher.
                    BonEnlevement.NumeroCertificat = null;

                    NavigationService.Navigate(typeof(IInformationsDechargementView), false,SiteChargement, BonEnlevement);
                }
            }
            else
            {
                // With no site selected the site counts as unknown, so there is no certificate
                // step and the certificate number is cleared the same way.
                BonEnlevement.NumeroCertificat = null;

                NavigationService.Navigate(typeof(IInformationsDechargementView), false,SiteChargement, BonEnlevement);
            }
        }

        #endregion

        #region ChargerSiteDechargementInitial

        /// <summary>
        /// Charge le site de déchargement initial
        /// </summary>
        private void ChargerSiteDechargementInitial()
        {
            if (_siteDechargementInitial != null)
            {
                // This both selects the initial site and shows it as the only search entry, so the
                // user sees what the voucher already holds.
                SiteAfficheSelectionne = _siteDechargementInitial;

                SitesAffichesRecherches.Add(SiteAfficheSelectionne);
            }
            
        }

        #endregion

        #region ControlerValiditeSaisie

        /// <summary>
        /// Contrôle la validité de la saisie
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            // Input is valid if a site is selected or the site is explicitly marked unknown
            // (true). A null flag with no selection is invalid.
            SaisieValide = (SiteAfficheSelectionne != null || 
                            (SiteDechargementInconnu.HasValue && SiteDechargementInconnu.Value));
        }

        #endregion

        #region RechercherSiteAsync

        /// <summary>
        /// Recherche un site
        /// </summary>
        private async Task RechercherSiteAsync()
        {
            // A criterion that is too long is never sent, and the current result list and
            // selection are left unchanged.
            if (CritereRechercheInvalide)
            {
                return;
            }

            try
            {
                var sites = await SiteUtils.RechercherSiteAsync(CritereRecherche.Trim(),SiteChargement, this);

                // The list is replaced rather than cleared, so the binding receives a new
                // collection instance.
                SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>(SiteElevageAffiche.CreerListe(sites));

                RechercheLanceeSansResultat = (SitesAffichesRecherches.Count == 0);
            }
            catch (WebServiceException ex)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
            }
            catch (NullReferenceException)
            {
                await MessageService.Instance.DisplayInfoMessageAsync("Impossible d'effectuer la recherche, vérifier votre connexion.", Resources.Erreur);
            }
            finally
            {
                // In every case, success or failure, the selection is cleared after a search, so
                // the user must choose again from the new results.
                if (SiteAfficheSelectionne != null)
                {
                    SiteAfficheSelectionne = null;
                }
            }
        }

        #endregion

        #region AvantVerificationNulliteBonEnlevement

        /// <summary>
        /// Méthode appelée avant la vérification de la nullité du bond d'enlèvement
        /// </summary>
        protected override void AvantVerificationNulliteBonEnlevement()
        {
            // A new voucher is created only when none exists. If there is no loading site, its
            // loading fields are left null.
            if (BonEnlevement == null)
            {
                BonEnlevement = BusinessServices.BonEnlevementService.CreateObject();
                BonEnlevement.Etat = EtatBonEnlevement.EnCreation;
                BonEnlevement.DateCreation = DateTime.Now;
                BonEnlevement.TypeBonEnlevement = TypeBonEnlevement.Transfert;
                BonEnlevement.IDSiteChargement = SiteChargement?.ID;
                BonEnlevement.CodePaysSiteChargement = SiteChargement?.CodePays;
                BonEnlevement.IDBdPorcSiteChargement = SiteChargement?.IDM;

            }
        }

        #endregion

        #region AvantEnregistrementBonEnlevement

        /// <summary>
        /// Méthode appelée avant l'enregistrement du bond d'enlèvement
        /// </summary>
        protected override void AvantEnregistrementBonEnlevement()
        {
            // No selection means the site is unknown. Every unloading field is then overwritten
            // with null, so data from a previously chosen site is erased.
            BonEnlevement.SiteDechargementInconnu = (SiteAfficheSelectionne == null);
            BonEnlevement.IDBdPorcSiteDechargement = SiteAfficheSelectionne?.IDM;
            BonEnlevement.NomImmatriculationSiteDechargement = SiteAfficheSelectionne?.Nom;
            BonEnlevement.RaisonSocialeSiteDechargement = SiteAfficheSelectionne?.Civilite;
            BonEnlevement.CodePaysSiteDechargement = SiteAfficheSelectionne?.CodePays;
            BonEnlevement.AdresseSiteDechargement = SiteAfficheSelectionne?.Adresse;
            BonEnlevement.CodePostalSiteDechargement = SiteAfficheSelectionne?.CodePostal;
            BonEnlevement.CommuneSiteDechargement = SiteAfficheSelectionne?.Commune;
        }

        #endregion

        #region ApresEnregistrementBonEnlevementAsync

        /// <summary>
        /// Méthode appelée après l'enregistrement du bond d'enlèvement
        /// </summary>
        protected override async Task ApresEnregistrementBonEnlevementAsync()
        {
            if (SiteAfficheSelectionne != null)
            {
                // An existing history entry is looked up by IDM or name so that choosing the same
                // site again updates it rather than duplicating it.
                var historiqueSiteDechargement = await BusinessServices.SiteHistoriqueService.FindByIDMOrNomAsync(SiteAfficheSelectionne.IDM, SiteAfficheSelectionne.Nom,TypeSiteHistorique.S);

                if (historiqueSiteDechargement == null)
                {
                    historiqueSiteDechargement = BusinessServices.SiteHistoriqueService.CreateObject();
                    historiqueSiteDechargement.TypeSite = TypeSiteHistorique.S;
                }

                // The history is copied from the voucher rather than from the selection, so it
                // matches exactly what AvantEnregistrementBonEnlevement wrote.
                historiqueSiteDechargement.IDM = BonEnlevement.IDBdPorcSiteDechargement;
                historiqueSiteDechargement.Nom = BonEnlevement.NomImmatriculationSiteDechargement;
                historiqueSiteDechargement.Civilite = BonEnlevement.RaisonSocialeSiteDechargement;
                historiqueSiteDechargement.Adresse = BonEnlevement.AdresseSiteDechargement;
                historiqueSiteDechargement.CodePays = BonEnlevement.CodePaysSiteDechargement;
                historiqueSiteDechargement.CodePostal = BonEnlevement.CodePostalSiteDechargement;
                historiqueSiteDechargement.Commune = BonEnlevement.CommuneSiteDechargement;

                await BusinessServices.SiteHistoriqueService.SaveAsync(historiqueSiteDechargement);
            }
        }

        #endregion
    } 
}
