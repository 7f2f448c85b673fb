/*
 * Drives the driver's unloading information page for a stop. The user picks a commercialisation
 * type and, for the Autre type, searches for and selects an owner site. Negoce, Transfert and
 * Autre are views of the single _typeCommercialisation field, and each change of type or selected
 * site recomputes SaisieValide through ControlerValiditeSaisie. OnViewOpened loads the type from
 * Etape, starts with no results or selection, and resets _modifie. Saving takes two steps:
 * AvantEnregistrementEtape writes the type into Etape, then ApresEnregistrementEtapeAsync copies
 * the selected owner site into each removal note of the stop and saves it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.WebService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using Demat.ViewModel.Utils;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;

namespace Demat.ViewModel.ViewModels.Transporteur.Dechargement
{
    /// <summary>
    /// Informations de déchargement saisies par le chauffeur pour l'étape : type de commercialisation
    /// (négoce, transfert ou autre) et, pour "autre", le site propriétaire des animaux des bons de l'étape.
    /// </summary>
    public class InformationsDechargementParChauffeurViewModel : DematChauffeurViewModelBase
    {
        #region Propriétés

        /// <summary>
        /// Criteria longer than 50 characters are marked invalid and never searched.
        /// </summary>
        private const int CritereRechercheLongueurMax = 50;

        private TypeCommercialisation _typeCommercialisation;
        private string _critereRecherche;
        private bool _critereRechercheInvalide;
        private bool _rechercheLanceeSansResultat;
        private ObservableCollection<SiteElevageAffiche> _sitesAffichesRecherches;
        private SiteElevageAffiche _siteAfficheSelectionne;

        /// <summary>
        /// Only a true assignment changes the type. An unchecked radio button sending false is
        /// ignored, so once one of the three is chosen, one stays chosen.
        /// </summary>
        public bool Negoce
        {
            get { return _typeCommercialisation == TypeCommercialisation.Negoce; }
            set { if (value) ChoisirTypeCommercialisation(TypeCommercialisation.Negoce); }
        }

        public bool Transfert
        {
            get { return _typeCommercialisation == TypeCommercialisation.Transfert; }
            set { if (value) ChoisirTypeCommercialisation(TypeCommercialisation.Transfert); }
        }

        public bool Autre
        {
            get { return _typeCommercialisation == TypeCommercialisation.Autre; }
            set { if (value) ChoisirTypeCommercialisation(TypeCommercialisation.Autre); }
        }

        public int CritereRechercheMaxLength
        {
            get { return CritereRechercheLongueurMax; }
        }

        public string CritereRecherche
        {
            get { return _critereRecherche; }
            set
            {
                // Only a real change updates the flags. A new text hides the earlier "no result"
                // state, and null counts as valid.
                if (Set(ref _critereRecherche, value))
                {
                    CritereRechercheInvalide = value != null && value.Length > CritereRechercheLongueurMax;
                    RechercheLanceeSansResultat = false;
                }
            }
        }

        public bool CritereRechercheInvalide
        {
            get { return _critereRechercheInvalide; }
            set { Set(ref _critereRechercheInvalide, value); }
        }

        public bool RechercheLanceeSansResultat
        {
            get { return _rechercheLanceeSansResultat; }
            set { Set(ref _rechercheLanceeSansResultat, value); }
        }

        public ObservableCollection<SiteElevageAffiche> SitesAffichesRecherches
        {
            get { return _sitesAffichesRecherches; }
            set { Set(ref _sitesAffichesRecherches, value); }
        }

        public SiteElevageAffiche SiteAfficheSelectionne
        {
            get { return _siteAfficheSelectionne; }
            set
            {
                // Selecting or clearing a site is a user change and can switch Autre between valid
                // and invalid.
                if (Set(ref _siteAfficheSelectionne, value))
                {
                    _modifie = true;
                    ControlerValiditeSaisie();
                }
            }
        }

        public ICommand RechercherSiteCommand { get; private set; }

        public ICommand SelectionnerSiteCommand { get; private set; }

        #endregion

        #region Constructeur

        public InformationsDechargementParChauffeurViewModel()
        {
            RechercherSiteCommand = new RelayCommand(async () => await RechercherSiteAsync());
            // The command only re-checks validity, because the selected site arrives through the
            // binding.
            SelectionnerSiteCommand = new RelayCommand(ControlerValiditeSaisie);
        }

        #endregion

        #region Méthodes

        public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // The type is taken from Etape as saved, with no default. No owner site is
            // preselected, so Autre opens invalid until a site is searched and picked.
            _typeCommercialisation = Etape.TypeCommercialisation;
            RaiseTypeCommercialisationChanged();

            CritereRecherche = string.Empty;
            SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>();
            // The field is written directly so opening does not mark the page modified, and the
            // change is announced by hand below.
            _siteAfficheSelectionne = null;

            RaisePropertyChanged(nameof(SiteAfficheSelectionne));

            ControlerValiditeSaisie();
            // Reset last, so the page opens as unmodified whatever an earlier visit left.
            _modifie = false;
        }

        private void ChoisirTypeCommercialisation(TypeCommercialisation type)
        {
            // Choosing the type already held does nothing. Otherwise the page is marked modified
            // and revalidated.
            if (_typeCommercialisation != type)
            {
                _typeCommercialisation = type;
                _modifie = true;
                RaiseTypeCommercialisationChanged();
                ControlerValiditeSaisie();
            }
        }

        private void RaiseTypeCommercialisationChanged()
        {
            RaisePropertyChanged(nameof(Negoce));
            RaisePropertyChanged(nameof(Transfert));
            RaisePropertyChanged(nameof(Autre));
        }

        /// <summary>
        /// Un type de commercialisation est choisi et, pour "autre", un site est sélectionné.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            SaisieValide = Negoce || Transfert || (Autre && SiteAfficheSelectionne != null);
        }

        private async Task RechercherSiteAsync()
        {
            // An empty, blank or too long criterion returns before the try, leaving results and
            // selection as they are.
            if (CritereRechercheInvalide || string.IsNullOrWhiteSpace(CritereRecherche))
            {
                return;
            }

            try
            {
                // The trimmed text is searched with a null site argument, where the breeder page
                // passes its loading site.
                var sites = await SiteUtils.RechercherSiteAsync(CritereRecherche.Trim(), null, this);
                SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>(SiteElevageAffiche.CreerListe(sites));
                // An empty list sets RechercheLanceeSansResultat until the criterion changes.
                RechercheLanceeSansResultat = SitesAffichesRecherches.Count == 0;
            }
            catch (WebServiceException ex)
            {
                // A web service failure is shown as a message, and the previous list is kept.
                await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
            }
            finally
            {
                // The selection is cleared after any search that runs, successful or not.
                SiteAfficheSelectionne = null;
            }
        }

        protected override bool AvantEnregistrementEtape()
        {
            // Only the type is stored on the stop here, and the method returns true in every case.
            Etape.TypeCommercialisation = _typeCommercialisation;
            return true;
        }

        /// <summary>
        /// Pour "autre", le site choisi devient le site propriétaire de chaque bon de l'étape.
        /// </summary>
        protected override async Task<bool> ApresEnregistrementEtapeAsync()
        {
            // Without Autre and a selected site, no bon is touched and the method still returns
            // true. Otherwise each bon of the stop is updated and saved in turn, so if a save
            // throws, the bons after it keep their old owner fields.
            if (Autre && SiteAfficheSelectionne != null)
            {
                foreach (var bonEnlevement in await BusinessServices.BonEnlevementService.FindByEtapeAsync(Etape))
                {
                    bonEnlevement.IDMSiteProprietaire = SiteAfficheSelectionne.IDM;
                    bonEnlevement.NomSiteProprietaire = SiteAfficheSelectionne.Nom;
                    bonEnlevement.RaisonSocialeSiteProprietaire = SiteAfficheSelectionne.Civilite;
                    bonEnlevement.AdresseSiteProprietaire = SiteAfficheSelectionne.Adresse;
                    bonEnlevement.CodePostalSiteProprietaire = SiteAfficheSelectionne.CodePostal;
                    bonEnlevement.CommuneSiteProprietaire = SiteAfficheSelectionne.Commune;
                    bonEnlevement.CodePaysSiteProprietaire = SiteAfficheSelectionne.CodePays;
                    await BusinessServices.BonEnlevementService.SaveAsync(bonEnlevement);
                }
            }

            return true;
        }

        protected override void AllerPagePrecedente()
        {
            // Going back leads to the driver's grouping view with the same round and stop.
            NavigationService.Navigate(typeof(IGroupementParChauffeurView), false, Tournee, Etape);
        }

        protected override void AllerPageSuivanteAsync()
        {
            // The confirmation view receives the round, the stop, the AcceptationEnCours state,
            // this view's type, the detail view's type and a new array holding the round and stop.
            NavigationService.Navigate(typeof(IConfirmationEnvoiEtapeView), false, Tournee, Etape, EtatBonEnlevement.AcceptationEnCours, typeof(IInformationsDechargementParChauffeurView), typeof(IDetailDechargementView), new object[] { Tournee, Etape });
        }

        #endregion
    }
}
