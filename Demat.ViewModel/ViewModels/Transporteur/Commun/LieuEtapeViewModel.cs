/*
 * Lets a driver choose the place of a loading or unloading stage of a tour, records it on the
 * stage and moves to the next view. OnViewOpened sets the texts, restores the place already stored
 * on Etape as the initial selection and, for unloading, adds places proposed from the tour's
 * IBonEnlevement records and from the user's recent history. Editing CritereRecherche and running
 * RechercherLieuCommand fills LieuxAffichesRecherches from AbattoirService,
 * CentreRassemblementService, SiteUtils and CamionService lookups, and LieuAfficheSelectionne
 * drives SaisieValide. SelectionnerLieuCommand calls EnregistrerAsync unless the initial place is
 * kept. The overridden hooks create a missing tour and stage, copy the chosen place onto Etape
 * and, for a loading at a TypeSite.Elevage site, replace the IBonEnlevement tied to the stage.
 * AllerPageSuivanteAsync then picks the next view from TypeEtape and the site identifier.
 */
using Demat.Business.BusinessObject.Interface;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Async;
using Valderel.Core.BusinessObject;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;
using System;
using System.Collections.Generic;
using Demat.Business.BusinessService;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.Async;
using Demat.Business.Properties;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.Business.WebService.Object;
using Demat.ViewModel.Utils;
#pragma warning disable 4014

using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    public class LieuEtapeViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
        /// <summary>
        /// Place rebuilt from the stage's stored site fields in OnViewOpened.
        /// SelectionnerLieuCommand compares the selection with it by reference, so picking it again
        /// skips saving. ChargerLieuInitial re-adds it whenever the search text is cleared, and
        /// OnViewClosed resets it to null.
        /// </summary>
        private LieuAffiche _lieuInitial;
        private DateTime _dateHeureDerniereGeolocalisation;
        /// <summary>
        /// Last GPS position held by the view model. AvantEnregistrementEtape copies its latitude
        /// and longitude onto the stage, and leaves both null when no position is held.
        /// </summary>
        private Position _position;
        private ICamion _camion;
        /// <summary>
        /// Read when a loading stage has to start a new tour, because its ID becomes
        /// Tournee.IDCamion. It is also passed back when returning to the main menu.
        /// </summary>
        public ICamion Camion {
            get => _camion;
            set => Set(ref _camion, value);
        }
        /// <summary>
        /// Drives most branches here: the search sources, the history, the proposals, the
        /// navigation and the IBonEnlevement handling.
        /// </summary>
        public TypeEtape TypeEtape { get; set; }
        private string _texteTypeEtape;
        private string _backButtonText;
        private string _placeHolderMessage;
        private string _critereRecherche;
        private bool _critereRechercheInvalide;
        private bool _rechercheLanceeSansResultat;
        private ObservableCollection<LieuAffiche> _lieuxAffichesRecherches;
        private LieuAffiche _lieuAfficheSelectionne;
        private IList<LieuAffiche> _lieuxProches = new List<LieuAffiche>();
        private IList<LieuAffiche> _lieuxProposesAffiches = new List<LieuAffiche>();
        private IList<LieuAffiche> _lieuxAffichesHistorique = new List<LieuAffiche>();
        public int NumeroEtapeChargement { get; } = 1;
        public int NumeroEtapeDechargement { get; } = 1;
        public string TexteTypeEtape
        {
            get => _texteTypeEtape;
            set => Set(ref _texteTypeEtape, value);
        }
        public string BackButtonText
        {
            get => _backButtonText;
            set => Set(ref _backButtonText, value);
        }
        public string PlaceHolderMessage
        {
            get => _placeHolderMessage;
            set => Set(ref _placeHolderMessage, value);
        }
        /// <summary>
        /// Target of the back navigation. Only the main menu view also receives Camion; see
        /// AllerPagePrecedente.
        /// </summary>
        public Type TypeVuePrecedente { get; set; } = typeof(IMenuPrincipalChauffeurView);
        public string CritereRecherche
        {
            get => _critereRecherche;
            set
            {
                // Runs only when the value really changes. Clearing the text to empty or
                // whitespace empties the results and restores the initial place as the selection.
                // The limit is checked on the trimmed text: with the default maximum of 30, "  ABC
                // " counts 3 and is valid, while 31 characters mark the criterion invalid.
                // RechercherLieuAsync then returns without searching.
                if (Set(ref _critereRecherche, value))
                {
                    if (string.IsNullOrWhiteSpace(CritereRecherche))
                    {
                        LieuxAffichesRecherches.Clear();
                        ChargerLieuInitial();
                    }
                    CritereRechercheInvalide = CritereRecherche.Trim().Length > CritereRechercheMaxLength;
                    // Any edit hides the no-result state until the next search finishes.
                    RechercheLanceeSansResultat = false;
                }
            }
        }
        public int CritereRechercheMaxLength { get; private set; } = 30;
        public bool CritereRechercheInvalide
        {
            get => _critereRechercheInvalide;
            set => Set(ref _critereRechercheInvalide, value);
        }
        public bool RechercheLanceeSansResultat
        {
            get => _rechercheLanceeSansResultat;
            set => Set(ref _rechercheLanceeSansResultat, value);
        }
        public ObservableCollection<LieuAffiche> LieuxAffichesRecherches
        {
            get => _lieuxAffichesRecherches;
            set => Set(ref _lieuxAffichesRecherches, value);
        }
        public LieuAffiche LieuAfficheSelectionne
        {
            get => _lieuAfficheSelectionne;
            set
            {
                // Only an actual change recomputes SaisieValide, so clearing the selection marks
                // the entry as not valid.
                if (Set(ref _lieuAfficheSelectionne, value))
                {
                    SaisieValide = LieuAfficheSelectionne != null;
                }
            }
        }
        public IList<LieuAffiche> LieuxProposesAffiches
        {
            get => _lieuxProposesAffiches;
            set => Set(ref _lieuxProposesAffiches, value);
        }
        public IList<LieuAffiche> LieuxAffichesHistorique
        {
            get => _lieuxAffichesHistorique;
            set => Set(ref _lieuxAffichesHistorique, value);
        }
        public ICommand SelectionnerLieuCommand { get; private set; }
        public ICommand RechercherLieuCommand { get; private set; }

        public LieuEtapeViewModel()
        {
            // Navigates without saving anything. SelectionnerLieuCommand is the path that saves
            // first.
            NextButtonCommand = new RelayCommand(() => AllerPageSuivanteAsync());
            RechercherLieuCommand = new RelayCommand(async () => await RechercherLieuAsync());
            SelectionnerLieuCommand = new RelayCommand(async () =>
            {
                // The selection is captured before the awaits because navigating away may close
                // the view, and OnViewClosed sets LieuAfficheSelectionne to null. The history step
                // below uses this copy.
                var lieu = LieuAfficheSelectionne;
                // EnregistrerAsync runs only for a place other than the initial one, and a false
                // result keeps the driver on the page. Re-choosing the initial place navigates
                // without saving.
                if ((LieuAfficheSelectionne != _lieuInitial &&
                        await EnregistrerAsync()) || LieuAfficheSelectionne == _lieuInitial)
                {
                    AllerPageSuivanteAsync();
                }

                // Si l'on est en déchargement
                // On enregistre ce lieu dans la liste des derniers lieux recherchés
                // pour les afficher dans "Recherches récentes" au prochain déchargement
                if (TypeEtape == TypeEtape.Dechargement)
                {
                    // History is kept per user identifier. The loop raises the flag if any stored
                    // entry has the same IDBdPorc, so this step never adds a duplicate for that
                    // user.
                    var historique = await BusinessServices.LieuAfficheeHistoriqueService.FindAllByUser(BusinessServices.SettingsService.Identifiant);
                    bool idBdPorcDejaExistant = false;
                    foreach (var h in historique)
                    {
                        if (h.IDBdPorc == lieu.IDBdPorc)
                            idBdPorcDejaExistant = true;
                    }
                    // A truck has no identifier (the column is NOT NULL) and is not kept.
                    if (!idBdPorcDejaExistant && !string.IsNullOrEmpty(lieu.IDBdPorc))
                        await DataService.SaveItemAsync(new LieuAfficheeHistorique() { IDBdPorc = lieu.IDBdPorc, IdUtilisateur = BusinessServices.SettingsService.Identifiant });
                }

            });
            PlaceHolderMessage = "";
        }
        /// <summary>
        /// async void, so the caller does not wait for the lookups below. Each await resumes and
        /// fills the lists later.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            UpdateNumeroEtape(TypeEtape, false);
            // Without an existing stage the button shows the Annuler resource, otherwise Retour.
            BackButtonText = Etape == null ? Demat.ViewModel.Properties.Resources.Annuler : Demat.ViewModel.Properties.Resources.Retour;
            TexteTypeEtape = TypeEtape == TypeEtape.Chargement ? Demat.ViewModel.Properties.Resources.Chargement.ToLower() :
                Demat.ViewModel.Properties.Resources.Dechargement.ToLower();
            // Both lists get fresh collections on every opening, dropping anything bound from a
            // previous use.
            LieuxAffichesRecherches = new ObservableCollection<LieuAffiche>();
            LieuxAffichesHistorique = new ObservableCollection<LieuAffiche>();

            // Texte de la zone de saisie
            if (TypeEtape == TypeEtape.Chargement)
            {
                PlaceHolderMessage = "* Recherche par IDM, numéro EDE ou immatriculation du camion";
            }
            else
            {
                PlaceHolderMessage = "* Recherche par ABATTOIR (EDE, Nom ou commune), IDM, immatriculation dans le cas d’un transfert camion à camion ou  centre de rassemblement (EDE, Nom ou commune)";
            }

            // Liste des derniers abattoirs recherchés (si l'on est en déchargement)
            if (TypeEtape == TypeEtape.Dechargement)
            {
                var lieuxAffichesHistorique = await BusinessServices.AbattoirHistoriqueService.GetRecentsItemsAsync();
            }

            // Lieu initial / site initial
            // S'il y a déjà une étape pour pouvoir récupérer le lieu initial
            if (Etape != null && !(string.IsNullOrWhiteSpace(Etape.IDBdPorcSite) && string.IsNullOrWhiteSpace(Etape.NomImmatriculationSite)))
            {
                if (string.IsNullOrWhiteSpace(Etape.NomImmatriculationSite))
                {
                    // Goes through the property setter, so the length check runs before
                    // RechercherLieuAsync reads the criterion.
                    CritereRecherche = Etape.IDBdPorcSite;
                    await RechercherLieuAsync();
                }
                else
                {
                    _lieuInitial = new LieuAffiche(Etape.IDBdPorcSite, Etape.NomImmatriculationSite, Etape.CodePaysSite,
                        Etape.RaisonSocialeSite, Etape.AdresseSite, Etape.CodePostalSite, Etape.CommuneSite, false, null, Etape.TypeSite);
                }

                // Runs after the search, which ends by clearing the selection, so the initial
                // place is selected and appended after any hits.
                ChargerLieuInitial();

                // Liste des lieux proposés (via les bons d'enlèvement de la tournée)
                List<LieuAffiche> listeLieuxAffichesProches = await ProposerAutresLieuxAsync();
                // Several vouchers can point at the same place. Grouping on the pair IDBdPorc and
                // NomLieu keeps the first entry of each pair: (A,X), (A,X), (B,Y) become (A,X),
                // (B,Y).
                LieuxProposesAffiches = listeLieuxAffichesProches.GroupBy(l => new { l.IDBdPorc, l.NomLieu }).Select(g => g.FirstOrDefault()).ToList();
            }

            // Liste des derniers sites recherchés (si l'on est en déchargement)
            if (TypeEtape == TypeEtape.Dechargement)
            {
                // Runs after the initial place is restored, and also when no stage exists yet.
                await RechercherHistorique();
            }
        }
        /// <summary>
        /// Resets state so the same instance starts clean at the next opening. _lieuInitial is
        /// nulled before CritereRecherche is emptied, so the setter clears the results without
        /// re-adding the initial place. If the text was already empty, the setter does nothing.
        /// </summary>
        public override void OnViewClosed(IView view)
        {
            base.OnViewClosed(view);
            LieuxProposesAffiches.Clear();
            LieuxAffichesHistorique.Clear();
            _lieuInitial = null;
            SaisieValide = false;
            LieuAfficheSelectionne = null;
            CritereRecherche = string.Empty;
            RechercheLanceeSansResultat = false;
        }
        private async Task<IList<LieuAffiche>> RecupererLieuxProchesAsync()
        {
            Position position = null;
            DematGenericAsyncTask task = null;
            try
            {
                var locator = CrossGeolocator.Current;
                if (locator.IsGeolocationAvailable && (_position == null || (DateTime.Now - _dateHeureDerniereGeolocalisation).TotalMinutes > 1))
                {
                    task = new DematGenericAsyncTask(BusinessResources.RechercheSiteProximite, true);
                    RegisterAsyncTask(task);
                    _lieuxProches.Clear();
                    position = await locator.GetPositionAsync(new TimeSpan(10000));
                    _position = position;
                    if (_position != null)
                    {
                        var listeLieuxProches = await WebServices.SiteWebService.FindByCoordonneesGPS(BusinessServices.SettingsService.Identifiant,
                            CryptographyUtils.Decrypt(BusinessServices.SettingsService.Password),
                            _position.Latitude, _position.Longitude, this);
                        if (listeLieuxProches != null)
                        {
                            _lieuxProches = LieuAffiche.CreerListe(listeLieuxProches);
                            _dateHeureDerniereGeolocalisation = DateTime.Now;
                        }
                    }
                }
            }
            catch (WebServiceException e)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(e.Message, Properties.Resources.Erreur);
            }
            catch (Exception)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(Properties.Resources.ErreurGeolocalisation, Properties.Resources.Erreur);
            }
            finally
            {
                if (task != null)
                {
                    UnregisterAsyncTask(task);
                }
            }
            return _lieuxProches;
        }
        /// <summary>
        /// Only unloading stages with a known tour get proposals. For each voucher of the tour, it
        /// adds the place found for IDUsagerAbatteur. It then adds either a distinct
        /// IDSiteDechargement looked up the same way, or a place built from the voucher's
        /// unloading-site text fields. Duplicates are left for OnViewOpened to remove.
        /// </summary>
        private async Task<List<LieuAffiche>> ProposerAutresLieuxAsync()
        {
            List<LieuAffiche> lieuxProposes = new List<LieuAffiche>();

            if (TypeEtape == TypeEtape.Dechargement && Tournee != null)
            {
                var listeBonEnlevement = await BusinessServices.BonEnlevementService.FindByIDTourneeAsync(Tournee.ID, false);
                foreach (var bon in listeBonEnlevement)
                {
                    // Abattoirs
                    if (bon.IDUsagerAbatteur != null)
                    {
                        await ProposerAbattoirAsync(lieuxProposes, bon.IDUsagerAbatteur.Value);
                    }

                    // Abattoirs de destination du bon
                    if (bon.IDSiteDechargement != null && bon.IDSiteDechargement != bon.IDUsagerAbatteur)
                    {
                        await ProposerAbattoirAsync(lieuxProposes, bon.IDSiteDechargement.Value);
                    }// Sites
                    else if (!string.IsNullOrEmpty(bon.IDBdPorcSiteDechargement)
                                    || !string.IsNullOrEmpty(bon.NomImmatriculationSiteDechargement))
                    {
                        lieuxProposes.Add(new LieuAffiche(bon.IDBdPorcSiteDechargement, bon.NomImmatriculationSiteDechargement,
                                bon.CodePaysSiteDechargement, bon.RaisonSocialeSiteDechargement, bon.AdresseSiteDechargement,
                                bon.CodePostalSiteDechargement, bon.CommuneSiteDechargement));
                    }
                }
            }

            return lieuxProposes;
        }
        /// <summary>
        /// An id unknown to AbattoirService adds nothing.
        /// </summary>
        private static async Task ProposerAbattoirAsync(List<LieuAffiche> lieuxProposes, int idAbattoir)
        {
            var abattoir = await BusinessServices.AbattoirService.GetByIDAsync(idAbattoir);
            if (abattoir != null)
            {
                lieuxProposes.Add(new LieuAffiche(abattoir, false));
            }
        }
        /// <summary>
        /// For each recent entry that has an identifier, the identifier is tried against
        /// CentreRassemblementService, against AbattoirService and, when it has exactly five
        /// characters, against SiteUtils. Each match is added, so one identifier can yield several
        /// entries. Entries without an identifier are skipped.
        /// </summary>
        private async Task RechercherHistorique()
        {
            LieuxAffichesHistorique.Clear();
            var lieuxAffichesHistorique = await BusinessServices.LieuAfficheeHistoriqueService.GetRecentsItemsAsync();
            foreach (var lieuAffichee in lieuxAffichesHistorique)
            {
                if (!string.IsNullOrEmpty(lieuAffichee.IDBdPorc))
                {
                    var centre = await BusinessServices.CentreRassemblementService.FindByIDBdPorcAsync(lieuAffichee.IDBdPorc);
                    if (centre != null)
                    {
                        LieuxAffichesHistorique.Add(new LieuAffiche(centre, false));
                    }

                    var abattoir = await BusinessServices.AbattoirService.FindByIDBdPorcAsync(lieuAffichee.IDBdPorc);
                    if (abattoir != null)
                    {
                        LieuxAffichesHistorique.Add(new LieuAffiche(abattoir, false));
                    }

                    if (lieuAffichee.IDBdPorc.Length == 5)
                    {
                        var listesites = await SiteUtils.RechercherSiteAsync(lieuAffichee.IDBdPorc);
                        if (listesites != null)
                        {
                            foreach (var site in listesites)
                            {
                                LieuxAffichesHistorique.Add(new LieuAffiche(site, false));
                            }
                        }
                    }


                }
            }
        }
        private async Task RechercherLieuAsync()
        {
            // Returns before touching the list when the text is too long or null, so the previous
            // results stay shown.
            if (CritereRechercheInvalide || CritereRecherche == null)
            {
                return;
            }

            string texteRecherche = CritereRecherche.Trim();
            IList<ISite> sites = null;

            var task = new DematGenericAsyncTask(string.Format(BusinessResources.RechercheSite, texteRecherche), true);
            try
            {
                RegisterAsyncTask(task);
                LieuxAffichesRecherches.Clear();
                if (TypeEtape == TypeEtape.Dechargement)
                {
                    var abattoir = await BusinessServices.AbattoirService.FindByIDBdPorcAsync(texteRecherche);
                    if (abattoir != null)
                    {
                        LieuxAffichesRecherches.Add(new LieuAffiche(abattoir, false));
                    }
                    else
                    {
                        var listeAbattoir = await BusinessServices.AbattoirService.FindByNomCommuneNumeroDepartementAsync(texteRecherche.Trim());
                        // Take(10) caps each fallback list: with 25 matches, only the first 10 in
                        // the order the service returns them appear.
                        foreach (var a in listeAbattoir.Take(10))
                        {
                            LieuxAffichesRecherches.Add(new LieuAffiche(a, false));
                        }
                    }
                }

                var centreRassemblement = await BusinessServices.CentreRassemblementService.FindByIDBdPorcAsync(texteRecherche);
                if (centreRassemblement != null)
                {
                    LieuxAffichesRecherches.Add(new LieuAffiche(centreRassemblement, false));
                }
                else
                {
                    var listeCentreRassemblement = await BusinessServices.CentreRassemblementService.FindByNomCommuneNumeroDepartementAsync(texteRecherche.Trim());
                    foreach (var centre in listeCentreRassemblement.Take(10))
                    {
                        LieuxAffichesRecherches.Add(new LieuAffiche(centre, false));
                    }
                }

                // Case-insensitive first-character test: "i1234" and "I1234" are skipped, while
                // "A1234" and "12345" are looked up.
                if (texteRecherche.Length == 5 && texteRecherche.ToUpper().Substring(0, 1) != "I")
                {
                    sites = await SiteUtils.RechercherSiteAsync(texteRecherche);
                    if (sites != null)
                    {
                        foreach (ISite site in sites)
                        {
                            LieuxAffichesRecherches.Add(new LieuAffiche(site, false));
                        }
                    }
                }
            }
            catch (WebServiceException e)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(e.Message, Properties.Resources.Erreur);
            }
            finally
            {
                // When no site list was obtained (a null result, or an exception before sites was
                // set), a five-character text still adds a site from CreateSite with only IDM set.
                // This lets the driver pick an identifier the services do not know. The
                // empty-result flag is computed after that addition, and the selection is cleared
                // so an earlier choice cannot survive a new search.
                if (sites == null && texteRecherche.Length == 5 && texteRecherche.ToUpper().Substring(0,1) != "I")
                {
                    var site = BusinessServices.SiteService.CreateSite();
                    site.IDM = texteRecherche;
                    LieuxAffichesRecherches.Add(new LieuAffiche(site, false));
                }
                RechercheLanceeSansResultat = LieuxAffichesRecherches.Count == 0;
                UnregisterAsyncTask(task);
                LieuAfficheSelectionne = null;
            }

            // Only WebServiceException is caught above; other exceptions propagate after finally,
            // and this check is then skipped. A text accepted by VerifierValiditeImmatriculation
            // adds a truck place named with the upper-cased text and no IDBdPorc.
            var camion = BusinessServices.CamionService.VerifierValiditeImmatriculation(texteRecherche);
            if (camion)
            {
                LieuxAffichesRecherches.Add(new LieuAffiche(texteRecherche.ToUpper(), TypeSite.Camion, false));
            }
        }
        /// <summary>
        /// The main menu receives the tour and the truck as navigation parameters; every other
        /// previous view receives only the tour.
        /// </summary>
        protected override void AllerPagePrecedente()
        {
            if (TypeVuePrecedente == typeof(IMenuPrincipalChauffeurView))
            {
                NavigationService.Navigate(TypeVuePrecedente, false, new object[] { Tournee, Camion });
                return;
            }
            NavigationService.Navigate(TypeVuePrecedente, false, new object[] { Tournee });
        }
        /// <summary>
        /// Reads Etape directly, so a stage must exist by now. Identifiers starting with "99" send
        /// both stage types to ICertificatTracesChauffeurView along with TypeEtape. Otherwise
        /// loading continues to IOperateurTransportView and unloading to IAnimauxDechargementView.
        /// </summary>
        protected override void AllerPageSuivanteAsync()
        {
            if (TypeEtape == TypeEtape.Chargement)
            {
                if (!string.IsNullOrEmpty(Etape.IDBdPorcSite))
                {
                    // Site étranger : saisie du certificat
                    if (Etape.IDBdPorcSite.StartsWith("99", StringComparison.Ordinal))
                    {
                        NavigationService.Navigate(typeof(ICertificatTracesChauffeurView), false, new object[] { Tournee, Etape, TypeEtape });
                        return;
                    }
                    // Any loading site whose identifier does not start with "99" drops a
                    // certificate number entered earlier. An empty identifier, such as a truck's,
                    // leaves the number untouched.
                    Etape.NumeroCertificat = null;
                }
                NavigationService.Navigate(typeof(IOperateurTransportView), false, new object[] { Tournee, Etape });
            }
            else if (TypeEtape == TypeEtape.Dechargement)
            {
                // Unlike loading, unloading never clears NumeroCertificat.
                if (!string.IsNullOrEmpty(Etape.IDBdPorcSite) && Etape.IDBdPorcSite.StartsWith("99", StringComparison.Ordinal))
                {
                    NavigationService.Navigate(typeof(ICertificatTracesChauffeurView), false, new object[] { Tournee, Etape, TypeEtape });
                    return;
                }
                NavigationService.Navigate(typeof(IAnimauxDechargementView), false, new object[] { Tournee, Etape });
            }
        }
        /// <summary>
        /// Has no effect when no initial place is held. Otherwise the place is selected and
        /// appended, not inserted, so it follows the current results.
        /// </summary>
        private void ChargerLieuInitial()
        {
            if (_lieuInitial != null)
            {
                LieuAfficheSelectionne = _lieuInitial;
                LieuxAffichesRecherches.Add(LieuAfficheSelectionne);
            }
        }
        /// <summary>
        /// Creates missing parents. A new tour is made only for a loading stage and reads
        /// Camion.ID, so Camion must be set. A missing stage is then created and appended after the
        /// tour's existing stages.
        /// </summary>
        protected override async Task AvantVerificationNulliteAsync()
        {
            // Création des parents si nécessaires
            if (Tournee == null && TypeEtape == TypeEtape.Chargement)
            {
                Tournee = BusinessServices.TourneeService.CreateObject();
                Tournee.IDChauffeur = BusinessServices.SettingsService.Identifiant;
                Tournee.IDCamion = Camion.ID;
                Tournee.Type = TypeTournee.Realisee;
                Tournee.Etat = EtatTournee.EnCours;
                Tournee.DateHeureCreation = DateTime.Now;
                // The tour is saved here, before Etape.IDTournee reads Tournee.ID.
                await BusinessServices.TourneeService.SaveAsync(Tournee);
            }

            if (Etape == null)
            {
                int ordre = 1;
                Etape = BusinessServices.EtapeService.CreateObject();
                Etape.IDTournee = Tournee.ID;
                Etape.Type = TypeEtape;
                Etape.Etat = EtatEtape.EnCours;
                Etape.DateHeurePrevu = DateTime.Now;
                Etape.DateHeureEtape = Etape.DateHeurePrevu;
                Etape.CamionVideAvant = false;
                Etape.CamionVideApres = false;
                // An existing tour in any other state is switched back to EnCours and saved.
                if (Tournee.Etat != EtatTournee.EnCours)
                {
                    Tournee.Etat = EtatTournee.EnCours;
                    await BusinessServices.TourneeService.SaveAsync(Tournee);
                }
                if (Tournee.Etapes == null)
                {
                    Tournee.Etapes = new List<IEtape>();
                }
                else if (Tournee.Etapes.Count > 0)
                {
                    // The order is one more than the highest existing Ordre, not the count: stages
                    // ordered 1, 2 and 5 give 6. With no stages, ordre stays 1.
                    ordre = Tournee.Etapes.Max(e => e.Ordre) + 1;
                }
                // Only a loading that is the tour's first stage starts with CamionVideAvant set.
                if (TypeEtape == TypeEtape.Chargement && ordre == 1)
                {
                    Etape.CamionVideAvant = true;
                }
                Etape.Ordre = ordre;
                // Only added to the in-memory list; this method does not save the stage.
                Tournee.Etapes.Add(Etape);
            }
        }
        /// <summary>
        /// Needs a non-null LieuAfficheSelectionne. Copies each field of the chosen place onto the
        /// stage, Civilite going into RaisonSocialeSite, plus the held GPS coordinates.
        /// DateHeureEtape is reset to now except for unloading. Always returns true.
        /// </summary>
        protected override bool AvantEnregistrementEtape()
        {
            Etape.TypeSite = LieuAfficheSelectionne.TypeSite;
            Etape.IDBdPorcSite = LieuAfficheSelectionne.IDBdPorc;
            Etape.NomImmatriculationSite = LieuAfficheSelectionne.NomLieu;
            Etape.CodePaysSite = LieuAfficheSelectionne.CodePays;
            Etape.RaisonSocialeSite = LieuAfficheSelectionne.Civilite;
            Etape.AdresseSite = LieuAfficheSelectionne.Adresse;
            Etape.CodePostalSite = LieuAfficheSelectionne.CodePostal;
            Etape.CommuneSite = LieuAfficheSelectionne.Commune;
            Etape.Latitude = _position?.Latitude;
            Etape.Longitude = _position?.Longitude;
            if (Etape.Type != TypeEtape.Dechargement)
                Etape.DateHeureEtape = DateTime.Now;
            return true;
        }
        /// <summary>
        /// Only a loading at a TypeSite.Elevage site does voucher work. Any IBonEnlevement tied to
        /// this stage's ID is deleted first. A voucher is then sought for the site with
        /// RemoteEtatBonEnlevement.SaisieEleveur, then by tour, stage, planned date and site. If
        /// none is found, a new one is built. It always returns true, even after a
        /// WebServiceException, which only shows a message.
        /// </summary>
        protected override async Task<bool> ApresEnregistrementEtapeAsync()
        {
            DematGenericAsyncTask task = null;
            bool taskRegistered = false;
            IBonEnlevement bonEnlevement = null;

            try
            {
                // Si l'on est en chargement, alors on supprime le BE s'il a déjà été créé afin d'en créer un nouveau
                if (TypeEtape == TypeEtape.Chargement && Etape.TypeSite == TypeSite.Elevage)
                {
                    var beDejaCree=await BusinessServices.BonEnlevementService.FindFirstByIDEtapeChargementAsync(Etape.ID);
                    if (beDejaCree != null)
                    {
                        await BusinessServices.BonEnlevementService.DeleteByIDAsync(beDejaCree.ID);
                    }

                    if (!string.IsNullOrEmpty(Etape.IDBdPorcSite))
                    {
                        // The busy task exists only when the stage has a site identifier.
                        // taskRegistered lets finally unregister it only in that case.
                        task = new DematGenericAsyncTask(string.Format(BusinessResources.RechercheBonEnlevement, Etape.IDBdPorcSite), true);
                        RegisterAsyncTask(task);
                        taskRegistered = true;

                        // Si l'étape est en chargement, alors on récupère le premier bon enlevement disponible pour ce site, quelque soit le numéro de tournée 
                        if (TypeEtape == TypeEtape.Chargement && Etape.TypeSite == TypeSite.Elevage)
                        {
                            bonEnlevement = await BonEnlevementUtils.ObtenirBonEnlevementAsync(Etape.IDBdPorcSite, RemoteEtatBonEnlevement.SaisieEleveur);
                        }
                        // Sinon, si l'on a pas trouvé de bon, on escamote et on recherche simplement le premier BE affecté à ce chauffeur via le site d'appel
                        if (bonEnlevement == null)
                        {
                            bonEnlevement = await BonEnlevementUtils.ObtenirBonEnlevementAsync(Tournee.ID, Etape.ID, Etape.DateHeurePrevu, Etape.IDBdPorcSite, Etape.NomImmatriculationSite);
                        }
                    }
                }
            }
            catch (WebServiceException e)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(e.Message, Properties.Resources.Erreur);
            }
            finally
            {
                // Placed in finally so a voucher is still built and saved after a
                // WebServiceException. bonEnlevement is then null and is replaced by a new one.
                if (TypeEtape == TypeEtape.Chargement && Etape.TypeSite == TypeSite.Elevage)
                {
                    // Ligne de BE hors réseau
                    if (bonEnlevement == null)
                    {
                        // A new voucher has Etat Absent and TypeBonEnlevement Inconnu, and copies
                        // the stage's site fields into its loading-site fields.
                        bonEnlevement = BusinessServices.BonEnlevementService.CreateObject();
                        bonEnlevement.Etat = EtatBonEnlevement.Absent;
                        bonEnlevement.TypeBonEnlevement = TypeBonEnlevement.Inconnu;
                        bonEnlevement.DateCreation = DateTime.Now;

                        if (Etape.TypeSite == TypeSite.Elevage)
                        {
                            bonEnlevement.IDBdPorcSiteChargement = Etape.IDBdPorcSite;
                            bonEnlevement.NomImmatriculationSiteChargement = Etape.NomImmatriculationSite;
                            bonEnlevement.CodePaysSiteChargement = Etape.CodePaysSite;
                            bonEnlevement.RaisonSocialeSiteChargement = Etape.RaisonSocialeSite;
                            bonEnlevement.AdresseSiteChargement = Etape.AdresseSite;
                            bonEnlevement.CodePostalSiteChargement = Etape.CodePostalSite;
                            bonEnlevement.CommuneSiteChargement = Etape.CommuneSite;
                        }
                    }
                    else
                    {
                        // A found voucher passes its IDOperateurTransport to the stage, which is
                        // saved again to keep it. A voucher without an operator leaves the stage's
                        // operator as it was.
                        if (bonEnlevement.IDOperateurTransport != null)
                        {
                            // On affecte l'UT du bon à l'étape
                            Etape.IDOperateurTransport = bonEnlevement.IDOperateurTransport;
                            await BusinessServices.EtapeService.SaveAsync(Etape);
                        }
                    }
                    if (bonEnlevement != null && bonEnlevement.Lien != null)
                    {
                        // Copied only when the voucher has a Lien; a null Lien leaves the stage's
                        // value unchanged.
                        Etape.Lien = bonEnlevement.Lien;
                    }

                    // Annulation de la liaison avec les étapes lors du save avec child
                    bonEnlevement.IDEtapeChargement = null;
                    bonEnlevement.IDEtapeDechargement = null;
                    // The single voucher is wrapped in a one-item list for SaveWithChildDataAsync.
                    await BusinessServices.BonEnlevementService.SaveWithChildDataAsync(new List<IBonEnlevement>() { bonEnlevement });
                }
    
                if (TypeEtape == TypeEtape.Dechargement && Etape.TypeSite == TypeSite.Elevage && bonEnlevement != null)
                {
                    bonEnlevement.TypeBonEnlevement = TypeBonEnlevement.Transfert;
                }

                // Unregistered last, so the busy indicator stays shown through the voucher save
                // above.
                if (taskRegistered) UnregisterAsyncTask(task);
            }

            return true;
        }
    }
}
