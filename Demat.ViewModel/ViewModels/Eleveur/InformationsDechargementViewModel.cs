/*
 * Drives the unloading information page of a removal note. On opening it decides whether the
 * unloading site is linked to the loading site. It then lets the user pick a commercialisation
 * type and, for the Autre type, search for and select an owner site. Negoce, Transfert and Autre
 * are views of the single _typeCommercialisation field, and each change of type or selected site
 * recomputes SaisieValide through ControlerValiditeSaisie. OnViewOpened must run before the page
 * is used, since it loads the type and any saved owner site from BonEnlevement and resets
 * _modifie. AvantEnregistrementBonEnlevement copies the choice back into BonEnlevement.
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
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    /// <summary>
    /// Informations de déchargement d'un bon de transfert : transfert entre sites liés, type de
    /// commercialisation (négoce, transfert ou autre) et, pour "autre", le site propriétaire des animaux.
    /// </summary>
    public class InformationsDechargementViewModel : DematEleveurViewModelBase
    {
        #region Propriétés

        /// <summary>
        /// Criteria longer than 50 characters mark the input invalid and block the search, while
        /// exactly 50 is still accepted.
        /// </summary>
        private const int CritereRechercheLongueurMax = 50;

        private bool _sitesLies;
        private TypeCommercialisation _typeCommercialisation;
        private string _critereRecherche;
        private bool _critereRechercheInvalide;
        private bool _rechercheLanceeSansResultat;
        private ObservableCollection<SiteElevageAffiche> _sitesAffichesRecherches;
        private SiteElevageAffiche _siteAfficheSelectionne;

        /// <summary>
        /// Le site de déchargement est un site lié au site de chargement
        /// </summary>
        public bool SitesLies
        {
            get { return _sitesLies; }
            set { Set(ref _sitesLies, value); }
        }

        /// <summary>
        /// Negoce, Transfert and Autre act as one radio group over _typeCommercialisation. Only a
        /// true assignment changes the type, and a false one, such as a button being unchecked, is
        /// ignored.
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
                // Set returns false when the value is unchanged, so the flags below only move on a
                // real change, and a new text hides the earlier "no result" state.
                if (Set(ref _critereRecherche, value))
                {
                    // Null counts as valid, and a 51-character text sets CritereRechercheInvalide,
                    // which makes RechercherSiteAsync return without searching.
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
                if (Set(ref _siteAfficheSelectionne, value))
                {
                    // Picking or clearing a site is a user change and can switch an Autre choice
                    // between valid and invalid, hence the revalidation.
                    _modifie = true;
                    ControlerValiditeSaisie();
                }
            }
        }

        public ICommand RechercherSiteCommand { get; private set; }

        public ICommand SelectionnerSiteCommand { get; private set; }

        #endregion

        #region Constructeur

        public InformationsDechargementViewModel()
        {
            // The search runs asynchronously from the command, and web service errors are handled
            // inside RechercherSiteAsync.
            RechercherSiteCommand = new RelayCommand(async () => await RechercherSiteAsync());
            // The command only re-checks validity, because the selected site itself arrives
            // through the SiteAfficheSelectionne binding.
            SelectionnerSiteCommand = new RelayCommand(ControlerValiditeSaisie);
        }

        #endregion

        #region Méthodes

        public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // Le site de déchargement est-il parmi les sites récepteurs liés au site de chargement ?
            var sitesRecepteurs = (SiteChargement?.IDMSitesRecepteursLies ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // IDMSitesRecepteursLies is split on semicolons with empty entries dropped, and the
            // upper-cased unloading site identifier must match an entry exactly. For example
            // "A1;;B2" gives A1 and B2, and "b2" becomes "B2" and is found. A null loading site or
            // list gives no entries, so SitesLies is false.
            SitesLies = !string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement)
                && sitesRecepteurs.Contains(BonEnlevement.IDBdPorcSiteDechargement.ToUpper());

            _typeCommercialisation = BonEnlevement.TypeCommercialisation;
            // For linked sites a saved Negoce or Autre is kept, and any other saved type is
            // replaced by Transfert.
            if (SitesLies && _typeCommercialisation != TypeCommercialisation.Negoce && _typeCommercialisation != TypeCommercialisation.Autre)
            {
                _typeCommercialisation = TypeCommercialisation.Transfert;
            }
            // The field was written directly, so the three radio properties are raised by hand.
            RaiseTypeCommercialisationChanged();

            // Clearing the criterion through the property also resets the invalid flag whenever
            // the previous text differed.
            CritereRecherche = string.Empty;
            SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>();
            // The field is written directly instead of through the setter, so opening neither
            // marks the page modified nor validates a half-loaded state.
            _siteAfficheSelectionne = null;

            // Le site propriétaire déjà saisi est proposé comme seul résultat.
            if (_typeCommercialisation == TypeCommercialisation.Autre && !string.IsNullOrEmpty(BonEnlevement.IDMSiteProprietaire))
            {
                // The saved owner details are rebuilt into a new site object, so it can be listed
                // and reselected like a search result.
                var site = BusinessServices.SiteService.CreateSite();
                site.IDM = BonEnlevement.IDMSiteProprietaire;
                site.Nom = BonEnlevement.NomSiteProprietaire;
                site.Civilite = BonEnlevement.RaisonSocialeSiteProprietaire;
                site.Adresse = BonEnlevement.AdresseSiteProprietaire;
                site.CodePostal = BonEnlevement.CodePostalSiteProprietaire;
                site.Commune = BonEnlevement.CommuneSiteProprietaire;
                site.CodePays = BonEnlevement.CodePaysSiteProprietaire;
                _siteAfficheSelectionne = new SiteElevageAffiche(site);
                SitesAffichesRecherches.Add(_siteAfficheSelectionne);
            }
            // Raised after the optional preselection, so the view sees either null or the rebuilt
            // owner site.
            RaisePropertyChanged(nameof(SiteAfficheSelectionne));

            ControlerValiditeSaisie();
            // Reset last, so the page opens as unmodified whatever the steps above or an earlier
            // visit left.
            _modifie = false;
        }

        /// <summary>
        /// Choosing the type already held does nothing. Otherwise the page is marked modified, the
        /// three radio properties are refreshed and the input is revalidated.
        /// </summary>
        private void ChoisirTypeCommercialisation(TypeCommercialisation type)
        {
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
            // A type value outside the three leaves SaisieValide false.
            SaisieValide = Negoce || Transfert || (Autre && SiteAfficheSelectionne != null);
        }

        private async Task RechercherSiteAsync()
        {
            // An empty, blank or too long criterion returns before the try, so the current results
            // and selection stay untouched.
            if (CritereRechercheInvalide || string.IsNullOrWhiteSpace(CritereRecherche))
            {
                return;
            }

            try
            {
                // The trimmed text is searched together with the loading site, so "  ferme " is
                // sent as "ferme".
                var sites = await SiteUtils.RechercherSiteAsync(CritereRecherche.Trim(), SiteChargement, this);
                SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>(SiteElevageAffiche.CreerListe(sites));
                // An empty result sets RechercheLanceeSansResultat, which the next change of
                // criterion clears.
                RechercheLanceeSansResultat = SitesAffichesRecherches.Count == 0;
            }
            catch (WebServiceException ex)
            {
                // A web service failure is shown as a message, and the previous result list is
                // kept.
                await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
            }
            finally
            {
                // Whether the search succeeded or failed, the selection is cleared. If a site was
                // selected, this marks the page modified and makes an Autre choice invalid until a
                // new site is picked.
                SiteAfficheSelectionne = null;
            }
        }

        protected override void AvantEnregistrementBonEnlevement()
        {
            // The chosen type is written back on every save.
            BonEnlevement.TypeCommercialisation = _typeCommercialisation;

            // Owner fields are copied only for Autre with a selected site. With any other type the
            // bon keeps whatever owner fields it already had.
            if (Autre && SiteAfficheSelectionne != null)
            {
                BonEnlevement.IDMSiteProprietaire = SiteAfficheSelectionne.IDM;
                BonEnlevement.NomSiteProprietaire = SiteAfficheSelectionne.Nom;
                BonEnlevement.RaisonSocialeSiteProprietaire = SiteAfficheSelectionne.Civilite;
                BonEnlevement.AdresseSiteProprietaire = SiteAfficheSelectionne.Adresse;
                BonEnlevement.CodePostalSiteProprietaire = SiteAfficheSelectionne.CodePostal;
                BonEnlevement.CommuneSiteProprietaire = SiteAfficheSelectionne.Commune;
                BonEnlevement.CodePaysSiteProprietaire = SiteAfficheSelectionne.CodePays;
            }
        }

        protected override void AllerPagePrecedente()
        {
            // An unloading site identifier starting with "99" leads back to the certificate view,
            // and any other identifier, or none, leads back to the unloading site view. For
            // example, "99012" opens ICertificatTracesView.
            if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99"))
            {
                NavigationService.Navigate(typeof(ICertificatTracesView), false, SiteChargement, BonEnlevement);
            }
            else
            {
                NavigationService.Navigate(typeof(ISiteDechargementView), false, SiteChargement, BonEnlevement);
            }
        }

        protected override void AllerPageSuivanteAsync()
        {
            // The next page is the grouping view, with the same loading site and bon.
            NavigationService.Navigate(typeof(IGroupementView), false, SiteChargement, BonEnlevement);
        }

        #endregion
    }
}
