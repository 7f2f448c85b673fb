using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.Async;
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.Helpers;
using Demat.Business.WebService;
using Demat.Business.WebService.Object;
using Demat.ViewModel.Event;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Utils;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;
using GalaSoft.MvvmLight.Command;
using Demat.ViewModel.ViewModels.Transporteur.Commun;

namespace Demat.ViewModel.ViewModels.Transporteur.Chargement
{
    /// <summary>
    /// Saisies des animaux sur le transporteur (chargement)
    /// </summary>
    public class AnimauxChargementViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
        /// <summary>
        /// BE a compléter
        /// </summary>
        private IBonEnlevement _beACompleter;

        /// <summary>
        /// Numéro de l'étape de chargement
        /// </summary>
        public int NumeroEtapeDechargement { get; set; }

        /// <summary>
        /// Numéro de l'étape de chargement pour le titre de la page
        /// </summary>
        public int NumeroEtapeChargement { get; set; } = 3;

        /// <summary>
        /// Lots saisis chez le chauffeur
        /// </summary>
        private ObservableCollection<LotSaisiChauffeur> _lotsSaisisChauffeur;
        public ObservableCollection<LotSaisiChauffeur> LotsSaisisChauffeur
        {
            get
            {
                return _lotsSaisisChauffeur;
            }
            set
            {
                Set(ref _lotsSaisisChauffeur, value, false);

                // The handler is attached to each new collection instance; the previous instance
                // keeps its own handler, so replacing the collection does not unsubscribe it. Set
                // is called with false, so no change notification is broadcast.
                LotsSaisisChauffeur.CollectionChanged += (s, e) => OnLotsSaisisChauffeurChanged(e.NewItems, e.OldItems);
            }
        }

        /// <summary>
        /// Types de porcs
        /// </summary>
        private IList<ITypePorc> _typesPorc;
        public IList<ITypePorc> TypesPorc
        {
            get
            {
                return _typesPorc;
            }
            set
            {
                Set(ref _typesPorc, value, false);
            }
        }

        public TypeEtape TypeEtape { get; set; }

        public ICommand AjouterLotCommand { get; private set; }

        public AnimauxChargementViewModel()
        {
            AjouterLotCommand = new RelayCommand(() => AjouterLot());
        }

        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // Validation is disabled until types and lots are loaded, so the next step cannot be
            // reached on partial data.
            SaisieValide = false;

            // Récupération de la liste des types de porcs
            TypesPorc = await TypePorcService.GetByTypeBonEnlevementAsync(TypeMouvementPorcs.ADepecer);

            // Récupération des lots en base de données
            await ObtenirLots();

            ControlerValiditeSaisie();

            // Reset after loading, because filling the collection and subscribing to lots sets the
            // modified flag.
            _modifie = false;

            // Remise à zéro du BE à compléter
            _beACompleter = null;
        }

        public void ValiderSaisie()
        {
            ControlerValiditeSaisie();
        }

        /// <summary>
        /// Permet d'afficher les bons d'enlèvement auxquels sont rattachés les lots pour l'étape courante
        /// </summary>
        /// <returns></returns>
        private async Task ObtenirLots()
        {
            // Afficher le message d'attente
            DematGenericAsyncTask asyncTask = null;
            // The flag records whether the wait indicator was registered, so it is only
            // unregistered when the try block got that far. If the server call throws, the
            // indicator is never removed on the non-WebServiceException path.
            bool asyncTaskEnregistree = false;

            // Récupération des bons d'enlèvement associés à l'étape
            IList<IBonEnlevement> bonsEnlevement = await BonEnlevementService.FindByEtapeAsync(Etape);

            // Only WebServiceException is caught; the server lookup failing still lets the locally
            // found orders be displayed below.
            try
            {
                // Initialisation de l'indicateur d'activité
                asyncTask = new DematGenericAsyncTask(string.Format(Business.Properties.BusinessResources.RechercheBonEnlevement, Etape.IDBdPorcSite));

                RegisterAsyncTask(asyncTask);
                asyncTaskEnregistree = true;

                // Récupération des bons d'enlèvement depuis le serveur
                // pour le même site que l'étape
                IList<IBonEnlevement> bonsEnlevementSite = null;

                if (Etape.TypeSite == TypeSite.Elevage)
                {
                    // Récupération des BE disponibles sur le site de chargement (élevage)
                    bonsEnlevementSite = await BonEnlevementUtils.ObtenirBonsEnlevementAsync(
                        Etape.IDBdPorcSite,
                        RemoteEtatBonEnlevement.SaisieEleveur,
                        Etape.CodePaysSite);
                }
                else if (Etape.TypeSite == TypeSite.CentreRassemblement)
                {
                    // Récupération des BE disponibles au point de rassemblement
                    bonsEnlevementSite = await BonEnlevementUtils.ObtenirBonsEnlevementParCentreRassemblementAsync(Etape.IDBdPorcSite, RemoteEtatBonEnlevement.SaisieEleveur);
                }
                else if (Etape.TypeSite == TypeSite.Camion)
                {
                    // Récupération des BE disponibles au point de rassemblement
                    bonsEnlevementSite = await BonEnlevementUtils.ObtenirBonsEnlevementParCentreRassemblementAsync(Etape.NomImmatriculationSite, RemoteEtatBonEnlevement.SaisieEleveur);
                }

                // Ajout des nouveaux BE à la liste des BE de l'étape
                if (bonsEnlevementSite != null)
                {
                    foreach (IBonEnlevement bonEnlevementSite in bonsEnlevementSite)
                    {
                        // A site order already known for the step is recognised by the pair
                        // creation date plus loading site, not by ID; only orders missing from
                        // that pair are appended.
                        if (bonEnlevementSite != null && bonsEnlevement.FirstOrDefault(b => b.DateCreation == bonEnlevementSite.DateCreation
                            && b.IDBdPorcSiteChargement == bonEnlevementSite.IDBdPorcSiteChargement) == null)
                        {
                            bonsEnlevement.Add(bonEnlevementSite);
                        }
                    }
                }
            }
            catch (WebServiceException exception)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(exception.Message, Properties.Resources.Erreur);
            }

            // The null-conditional makes a null list fall to the else branch, which still gives
            // the view an empty collection.
            if (bonsEnlevement?.Count > 0)
            {
                // Récupération des lots et des nombres
                IList<IReadOnlyLotRegroupe> lots = await LotService.FindLotsRegroupesByBonsEnlevementAsync(bonsEnlevement.OrderBy(b => b.ID).Select(b => b.ID).ToList());

                // IDs are ordered the same way for both lookups so lots and counts are fetched
                // against an identical ID list.
                IList<INombre> nombres = await NombreService.FindByIdsBonsEnlevementAsync(bonsEnlevement.OrderBy(b => b.ID).Select(b => b.ID).ToList());

                // Création des saisies chauffeur à partir des lots
                var lotsSaisisChauffeur = await LotSaisiChauffeur.CreerListeAsync(lots, nombres, Etape, null);

                // Affichage des lots
                LotsSaisisChauffeur = new ObservableCollection<LotSaisiChauffeur>(lotsSaisisChauffeur.OrderByDescending(l => l.DateBE).ToList());

                // Abonnement à l'évènement de changement de propriété - Ajouté une seule fois
                // Le filtre a pour but d'identifier les propriétés qui déclenchent un contrôle (ex : IDM)
                foreach (LotSaisiChauffeur lot in LotsSaisisChauffeur)
                {
                    // These subscriptions are made directly because the collection was built from
                    // a list and raises no CollectionChanged for its initial items.
                    lot.PropertyChanged += OnLotPropertyChanged;
                    lot.FieldValueChanged += OnLotFieldValueChanged;
                }
            }
            else
            {
                LotsSaisisChauffeur = new ObservableCollection<LotSaisiChauffeur>();
            }

            // Masquer le message d'attente
            if (asyncTaskEnregistree)
            {
                UnregisterAsyncTask(asyncTask);
            }
        }

        /// <summary>
        /// Contrôle de la validité de la saisie
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            // Par défaut, la validité de la saisie est désactivée
            bool saisieValide = false;
            // Counters cover selected lots only; the entry is valid only if every selected lot is
            // complete and at least one selected lot carries a non-zero count. Example: two
            // selected lots with counts 0 and 0 give a total of 0, so the entry is rejected.
            int nbLotsSelectionnes = 0;
            int nbTotalAnimauxLotsSelectionnes = 0;

            // A null collection means lots are not loaded yet, and the entry stays invalid.
            if (LotsSaisisChauffeur != null)
            {
                saisieValide = true;

                foreach (LotSaisiChauffeur lot in LotsSaisisChauffeur.Where(l => l.EstSelectionne))
                {
                    // Un des champs de la saisie doit être invalide pour que la saisie soit invalide
                    // Il faut également que le nombre d'animaux et le type de porc soit renseignés
                    if (lot.IDM.ValeurInvalide || lot.NombreChauffeur.ValeurInvalide || lot.PoidsTotal.ValeurInvalide ||
                        lot.TypePorc?.ValeurInvalide == true || lot.NombreChauffeur.ValeurSaisie == null || lot.TypePorc.ValeurSaisie == null)
                    {
                        // Saisie plus valide
                        saisieValide = false;

                        // Sortie de la boucle
                        break;
                    }
                    else if (lot.EstSelectionne)
                    {
                        nbLotsSelectionnes++;

                        if (lot.NombreChauffeur.ObtenirValeur() != null)
                        {
                            nbTotalAnimauxLotsSelectionnes += (int)lot.NombreChauffeur.ObtenirValeur();
                        }
                    }
                }
                // This also rejects the case where no lot is selected, since the loop then never
                // runs.
                if (nbLotsSelectionnes == 0 || nbTotalAnimauxLotsSelectionnes == 0)
                {
                    saisieValide = false;
                }
            }

            SaisieValide = saisieValide;
        }

        protected override void AllerPagePrecedente()
        {
            NavigationService.Navigate(typeof(IOperateurTransportView), false, Tournee, Etape);
        }

        protected override async void AllerPageSuivanteAsync()
        {
            // Without an order chosen for completion with the farmer, the flow continues to the
            // loading detail.
            if (_beACompleter == null)
            {
                NavigationService.Navigate(typeof(IDetailChargementView), false, Tournee, Etape);
            }
            else
            {
                // Récupération du site de chargement
                ISiteChargement siteChargement = await SiteChargementService.GetByIDMAsync(Etape.IDBdPorcSite);

                // An unknown loading site is created locally and synchronised before being passed
                // on; a sync failure only shows a message and navigation proceeds with the
                // unsynced site.
                if (siteChargement == null)
                {
                    // Création du site
                    siteChargement = SiteChargementService.CreateObject();
                    siteChargement.IDM = Etape.IDBdPorcSite;

                    // The country code falls back to "FR" when the step has none.
                    siteChargement.CodePays = Etape.CodePaysSite ?? "FR";

                    try
                    {
                        await SyncService.SynchronizeSiteAsync(
                            siteChargement,
                            this,
                            SettingsService.Identifiant,
                            CryptographyUtils.Decrypt(SettingsService.Password));
                    }
                    catch (WebServiceException exception)
                    {
                        // Affichage du message d'erreur
                        await MessageService.Instance.DisplayInfoMessageAsync(exception.Message, Properties.Resources.Erreur);
                    }
                }

                // Trading orders go to the slaughterhouse choice; other types go to the unloading
                // site choice.
                if (_beACompleter.TypeBonEnlevement == TypeBonEnlevement.Abattoir)
                {
                    NavigationService.Navigate(typeof(IAbattoirView), false, siteChargement, _beACompleter);
                }
                else
                {
                    NavigationService.Navigate(typeof(ISiteDechargementView), false, siteChargement, _beACompleter);
                }
            }
        }

        /// <summary>
        /// Création d'un lot à partir de l'IDM saisi
        /// </summary>
        private async void AjouterLot()
        {
            string idm = null;
            int? idBonEnlevement = null;
            string lienBe = null;

            // The step's first order is looked up for every added lot but only used on a farm
            // site.
            var bonEnlevementSite = await BonEnlevementService.FindFirstByIDEtapeChargementAsync(Etape.ID);

            // Récupération des informations du BE - lorsque l'étape est un élevage
            if (Etape.TypeSite == TypeSite.Elevage)
            {
                // On a farm the lot is pre-filled with the site identifier and the step's order;
                // on other sites the driver enters them.
                idm = Etape.IDBdPorcSite;
                idBonEnlevement = bonEnlevementSite?.ID;
                lienBe = bonEnlevementSite?.Lien;
            }

            // Initialisation du lot
            LotSaisiChauffeur lot = new LotSaisiChauffeur(TypeEtape.Chargement, Etape.TypeSite, null, null, null, idm, idm, idBonEnlevement, lienBe)
            {
                EstSelectionne = true
            };
            // Création de la valeur pour assurer la bonne exécution du contrôle app
            lot.IDM.ValiderValeurSaisie();

            // Création de la colleciton si nécessaire
            // On peut arriver ici si toutes les saisies chauffeur des BE récupérés sont obsolètes (DT 14499)
            if (LotsSaisisChauffeur == null)
            {
                // The collection can still be null here if loading has not produced one.
                LotsSaisisChauffeur = new ObservableCollection<LotSaisiChauffeur>();
            }

            // Ajout du lot à la liste courante
            LotsSaisisChauffeur.Add(lot);

            // Revalidated because the new lot is selected and incomplete, which must invalidate
            // the entry.
            ControlerValiditeSaisie();
        }

        /// <summary>
        /// Durant l'enregistrement de l'étape par défaut, permet de sauvergarder les informations issues du service d'enlèvement
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> AvantEnregistrementEtapeAsync()
        {
            bool ok = false;
            // Liste des bons d'enlèvement rattachés au chargement
            IList<IBonEnlevement> listeBonEnlevement;

            // Sauvegarde des BE
            var listeLotsSaisiparBonEnlevement = from l in LotsSaisisChauffeur
                                                 where l.EstSelectionne && (l.IDBonEnlevement == 0 || l.IDBonEnlevement == null)
                                                 group l by l.IDM?.ValeurSaisie?.ToString();

            foreach (var bonEnlevementSite in listeLotsSaisiparBonEnlevement)
            {
                IBonEnlevement bonEnlevement = BonEnlevementService.CreateObject();

                bonEnlevement.Etat = EtatBonEnlevement.Charge;
                bonEnlevement.TypeBonEnlevement = TypeBonEnlevement.Abattoir;
                bonEnlevement.DateCreation = DateTime.Now;
                bonEnlevement.IDBdPorcSiteChargement = bonEnlevementSite.Key;
                // Un lot du site de l'étape : le bon prend le pays de l'étape (repris par les étapes de la tournée envoyée).
                if (bonEnlevementSite.Key == Etape.IDBdPorcSite)
                    bonEnlevement.CodePaysSiteChargement = Etape.CodePaysSite;

                // Enregistrement du BE par défaut sur le serveur
                await BonEnlevementService.SaveWithChildDataAsync(new List<IBonEnlevement> { bonEnlevement });

                // The order ID is read after SaveWithChildDataAsync, which is expected to have
                // assigned it.
                foreach (LotSaisiChauffeur lot in bonEnlevementSite)
                {
                    // Mise à jour de l'id du bon d'enlèvement
                    lot.IDBonEnlevement = bonEnlevement.ID;
                }
            }

            // Récupération de la liste des identifiants des bons d'enlèvement du chauffeur
            IList<int> listeIdBonEnlevement = LotsSaisisChauffeur.Where(
                l => l.EstSelectionne && l.IDBonEnlevement > 0).Select(
                    l => l.IDBonEnlevement).Cast<int>().ToList();

            // Obtention de la liste pour ces identifiants
            listeBonEnlevement = await BonEnlevementService.GetItemsByIDAsync(listeIdBonEnlevement.ToList());

            // Assignation de l'étape de chargement aux bons d'enlèvement concernés
            foreach (IBonEnlevement bonEnlevement in listeBonEnlevement)
            {
                bonEnlevement.IDEtapeChargement = Etape.ID;
            }

            // Enregistrement sur le serveur local
            Task task = BonEnlevementService.SaveAsync(listeBonEnlevement);

            // Liste des nombres à sauvegarder
            IList<INombre> nombres = new List<INombre>();

            // Ajout des saisies par défaut
            foreach (LotSaisiChauffeur lot in LotsSaisisChauffeur.Where(l => l.EstSelectionne && l.Nombre == null && l.TypePorc != null && l.IDBonEnlevement is int))
            {
                INombre nombre = NombreService.CreateObject();
                nombre.Type = TypeNombre.Chauffeur;
                nombre.IDBonEnlevement = lot.IDBonEnlevement.Value;
                nombre.IDTypePorc = ((ITypePorc)lot.TypePorc.ValeurSaisie).ID;

                // The cast assumes a value is present, which validation guarantees for selected
                // lots; a count of 0 is stored as null.
                int nbAnimaux = (int)lot.NombreChauffeur.ObtenirValeur();
                nombre.NombreAnimaux = nbAnimaux == 0 ? null : (int?)nbAnimaux;

                // For pig types 3 and 4 the total weight is optional and defaults to 0 when left
                // empty. Int32.Parse throws on non-numeric text.
                if (nombre.IDTypePorc == 3 || nombre.IDTypePorc == 4)
                {
                    // Dans le cas de la saisie des porcs, le poids n'est pas obligatoire
                    if (!String.IsNullOrEmpty((string)lot.PoidsTotal.ValeurSaisie))
                    {
                        nombre.PoidsTotalPorcelet = Int32.Parse((string)lot.PoidsTotal.ValeurSaisie);
                    }
                    else
                    {
                        nombre.PoidsTotalPorcelet = 0;
                    }
                }

                nombres.Add(nombre);

                // Mise à jour du bon d'enlèvement local (pour avoir un état correct durant le test de complétude)
                IBonEnlevement be = await BonEnlevementService.GetByIDWithChildrenAsync(nombre.IDBonEnlevement);

                if (be.Nombres == null)
                {
                    be.Nombres = new List<INombre>();
                }

                be.Nombres.Add(nombre);
            }

            // Ajout des saisies modifiées
            foreach (LotSaisiChauffeur lot in LotsSaisisChauffeur.Where(l => l.EstSelectionne && l.Nombre?.IDBonEnlevement > 0))
            {
                INombre nombre = lot.Nombre;
                nombre.IDTypePorc = ((ITypePorc)lot.TypePorc.ValeurSaisie).ID;

                int nbAnimaux = (int)lot.NombreChauffeur.ObtenirValeur();
                nombre.NombreAnimaux = nbAnimaux == 0 ? null : (int?)nbAnimaux;

                // Le poids n'est mis à jour que s'il est saisi
                if (!String.IsNullOrEmpty((string)lot.PoidsTotal.ValeurSaisie))
                {
                    nombre.PoidsTotalPorcelet = Int32.Parse((string)lot.PoidsTotal.ValeurSaisie);
                }
                
                nombres.Add(nombre);
            }

            await NombreService.SaveAsync(nombres);

            // Sauvegarde immédiate (dans le cas où ce serait le dernier chargement)
            await task;

            // Déclenchement du controle de final de bon d'enlevement
            bool controleFinalBonEnlevement = true;
            // When the step forbids it for the driver, the final completion question is not asked.
            if (Etape.InterdictionChauffeur.HasValue && Etape.InterdictionChauffeur == 1)
            {
                controleFinalBonEnlevement = false;
            }

            // Proposition de compléter le BE avec l'éleveur lorsque l'élevage n'a qu'un seul BE transporté
            if (Etape.TypeSite == TypeSite.Elevage && listeBonEnlevement.Count == 1 && listeBonEnlevement[0].Etat == EtatBonEnlevement.Charge)
            {
                try
                {
                    // Remise à zéro du flag BE non modifiable parce qu'on peut sortir de l'appi ici
                    _enregistrementEnCours = false;
                    _beACompleter = null;

                    // Modification du BE si l'utilisateur le demande
                    TypeBonEnlevement? donneeRetour = await BonEnlevementUtils.ChoisirTypeBonEnlevementAsync(listeBonEnlevement[0].TypeBonEnlevement);

                    if (donneeRetour.HasValue)
                    {
                        // A chosen type is applied before the final save below persists it.
                        listeBonEnlevement[0].TypeBonEnlevement = donneeRetour.GetValueOrDefault();
                    }

                    // Affichage du message uniquement pour les animaux
                    if (controleFinalBonEnlevement)
                    {
                        QuestionResult reponse = await MessageService.Instance.AskQuestionAsync(
                            QuestionType.YesNo,
                            Properties.Resources.CompleterBeAvecEleveur,
                            Properties.Resources.BeEleveur);

                        if (reponse == QuestionResult.Yes)
                        {
                            _beACompleter = listeBonEnlevement[0];
                        }
                    }
                }
                finally
                {
                    // Positionnement du flag BE non modifiable
                    _enregistrementEnCours = true;
                }
            }

            // Sauvegarde finale
            await BonEnlevementService.SaveAsync(listeBonEnlevement);

            // Sauvegarde réussie
            ok = true;

            return ok;
        }

        /// <summary>
        /// Gestion de la mise à jour des lots lors de l'ajout ou de la suppression de saisies chauffeur
        /// </summary>
        /// <param name="newList"></param>
        /// <param name="oldList"></param>
        private void OnLotsSaisisChauffeurChanged(IList newList, IList oldList)
        {
            // Any addition or removal marks the page as modified and keeps handlers in step with
            // the collection contents.
            _modifie = true;

            // Suivi des changements de propriétés
            if (newList != null)
            {
                foreach (LotSaisiChauffeur lot in newList)
                {
                    lot.PropertyChanged += OnLotPropertyChanged;
                    lot.FieldValueChanged += OnLotFieldValueChanged;
                }
            }

            // Désabonnement
            if (oldList != null)
            {
                foreach (LotSaisiChauffeur lot in oldList)
                {
                    lot.PropertyChanged -= OnLotPropertyChanged;
                    lot.FieldValueChanged -= OnLotFieldValueChanged;
                }
            }
        }

        /// <summary>
        /// Gestion des changements de propriétés
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLotPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _modifie = true;

            LotSaisiChauffeur lot = (LotSaisiChauffeur)sender;
            // Selection makes the identifier mandatory; unselecting a lot also lifts its duplicate
            // error through the uniqueness check.
            if (e.PropertyName == nameof(LotSaisiChauffeur.EstSelectionne) && lot.IDM != null)
            {
                // Pas de revalidation nécessaire : elle sera forcée au prochain passage dans ValiderValeurSaisie
                lot.IDM.EstObligatoire = lot.EstSelectionne;

                // On force le contrôle de l'IDM pour afficher / cacher les erreurs (cas où il est renseigné)
                lot.IDM.ValiderValeurSaisie();

                // Nettoyage des erreurs de type Lot déjà renseigné
                VerifierUniciteLot(lot);
                ControlerValiditeSaisie();
            }
        }

        /// <summary>
        /// Gestion des changements de valeurs dans certains champs qui déclenchent un contrôle métier
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnLotFieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            _modifie = true;

            LotSaisiChauffeur lot = (LotSaisiChauffeur)sender;

            // Identification de la propriété qui a changé
            bool idmChange = e.ParameterName == nameof(LotSaisiChauffeur.IDM);
            bool typePorcChange = e.ParameterName == nameof(LotSaisiChauffeur.TypePorc);

            // Contrôle avec le service d'enlèvement
            if (idmChange && lot.IDM?.ValeurSaisie is string)
            {
                // A single matching order is linked directly; several ask the driver to choose,
                // and none leaves the lot unlinked.
                IList<IBonEnlevement> bonsEnlevement = new List<IBonEnlevement>();
                try
                {
                    bonsEnlevement = await BonEnlevementUtils.ObtenirBonsEnlevementAsync((string)lot.IDM.ValeurSaisie, RemoteEtatBonEnlevement.SaisieEleveur, null);
                }
                catch (WebServiceException exception)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(exception.Message, Properties.Resources.Erreur);
                }

                if (bonsEnlevement.Count == 1)
                {
                    lot.IDBonEnlevement = bonsEnlevement[0].ID;
                }
                else if (bonsEnlevement.Count > 1)
                {
                    int selection = await MessageService.Instance.SelectItemAsync(Properties.Resources.SelectionBe, bonsEnlevement);

                    // -1 when the driver cancels.
                    if (selection >= 0)
                    {
                        lot.IDBonEnlevement = bonsEnlevement[selection]?.ID;
                    }
                }
            }

            // Pour tout traitement dès qu'un IDM ou un TypePorc est mis a jour
            if (idmChange || typePorcChange)
            {
                // Sélection du lot dès que l'IDM est saisi
                if (lot.IDM != null && !string.IsNullOrWhiteSpace((string)lot.IDM.ValeurSaisie))
                {
                    // Typing an identifier selects the lot so it counts in validation and saving.
                    lot.EstSelectionne = true;
                }

                // Nettoyage de l'ancien IDM et du type de porc avant mise à jour
                if (e.OldValue != null)
                {
                    string ancienIDM = null;
                    ITypePorc ancienTypePorc = null;

                    // The previous identifier and type are rebuilt from the old value for the
                    // field that changed and the current value for the other, then used to release
                    // a former duplicate.
                    if (idmChange && e.OldValue is string)
                    {
                        ancienIDM = (string)e.OldValue;
                    }
                    else
                    {
                        string valeurIdm = lot.IDM?.ValeurSaisie as string;

                        if (valeurIdm != null)
                        {
                            ancienIDM = valeurIdm;
                        }
                    }

                    if (typePorcChange && e.OldValue is ITypePorc)
                    {
                        ancienTypePorc = (ITypePorc)e.OldValue;
                    }
                    else
                    {
                        ITypePorc valeurTypePorc = lot.TypePorc?.ValeurSaisie as ITypePorc;

                        if (valeurTypePorc != null)
                        {
                            ancienTypePorc = valeurTypePorc;
                        }
                    }

                    MajUniciteLot(ancienIDM, ancienTypePorc);
                }

                // Contrôles
                VerifierUniciteLot(lot);
                ControlerValiditeSaisie();
            }
        }

        /// <summary>
        /// Vérifie que le lot est unique (IDM + type porc) dans la liste des lots affectés
        /// </summary>
        /// <param name="lotAControler"></param>
        private void VerifierUniciteLot(LotSaisiChauffeur lotAControler)
        {
            bool lotUnique = true;

            // Vérification que le contrôle a une chance de réussir
            string idm = lotAControler.IDM.ValeurSaisie as string;

            // The check runs only when the lot has both an identifier and a type; otherwise
            // existing error states are left as they are.
            if (idm != null)
            {
                ITypePorc typePorc = lotAControler.TypePorc.ValeurSaisie as ITypePorc;

                if (typePorc != null)
                {
                    // Parcourt des saisies
                    foreach (LotSaisiChauffeur lot in LotsSaisisChauffeur)
                    {
                        // On vérifie que le lot est bien un lot "virtuel" (pas persisté)
                        if (string.IsNullOrEmpty(lot.Lien) &&
                            // On exclut du contrôle le lot en cours - très important
                            lotAControler != lot &&
                            // On exclut du contrôle les lots pour lesquels la saisie itérée est invalide - soit l'IDM soit le type porc
                            !lot.IDM.ValeurInvalide)
                        {
                            string idmSaisi = lot.IDM.ValeurSaisie as string;

                            // IDM
                            if (idmSaisi != null && !lot.TypePorc.ValeurInvalide)
                            {
                                ITypePorc typePorcSaisi = lot.TypePorc.ValeurSaisie as ITypePorc;

                                // Type de porc
                                if (typePorcSaisi != null && StringUtils.Equals(idm, idmSaisi) && StringUtils.Equals(typePorc.Libelle, typePorcSaisi.Libelle))
                                {
                                    // Saisie invalide
                                    lotUnique = false;

                                    // Sortie de la boucle
                                    break;
                                }
                            }
                        }
                    }

                    // Both fields are flagged so the error shows on the identifier and on the
                    // type.
                    if (!lotUnique)
                    {
                        // Mise à jour de la validation de la valeur en cours - provoque une propriété changée du champ de saisie NdE
                        // Valeur de l'IDM utilisée
                        lotAControler.IDM.ValeurInvalide = true;

                        // Une des considérations en entrée forcément invalide est le type de porc - provoque une propriété changée de l'IDM saisi
                        lotAControler.TypePorc.AjouterErreur(Properties.Resources.LotDoublon);
                    }
                    else
                    {
                        // Suppression des erreurs de type Lot déjà renseigné
                        lotAControler.IDM.ValeurInvalide = false;
                        lotAControler.TypePorc.SupprimerErreur(Properties.Resources.LotDoublon);
                    }
                }
            }
        }

        /// <summary>
        /// Permet de mettre à jour les informations du lot dont le type de porc n'est pas unique lorsque l'on supprime le lot en doublon.
        /// </summary>
        /// <param name="idm"></param>
        /// <param name="typePorc"></param>
        private void MajUniciteLot(string idm, ITypePorc typePorc)
        {
            // Certains contrôles ne s'exécutent que pour des saisies qui ont été validés
            // ce qui veut dire qu'ils ont le droit de commencer avec un IDM null
            if (!string.IsNullOrWhiteSpace(idm))
            {
                // Retrouver tous les lots disponibles qui ont un lot id et et un type de porc
                IList<LotSaisiChauffeur> lotsSaisiDispo = LotsSaisisChauffeur.Where(o => o.IDM != null && o.IDM.ValeurSaisie is string
                    && StringUtils.Equals(idm, o.IDM.ValeurSaisie.ToString()) && o.TypePorc != null
                    && o.TypePorc.ValeurSaisie is ITypePorc && typePorc != null
                    && StringUtils.Equals(typePorc.Libelle, ((ITypePorc)o.TypePorc.ValeurSaisie).Libelle)).ToList();

                // S'il existe un seul lot on le rends disponible
                if (lotsSaisiDispo.Count == 1)
                {
                    // Enlever la référence au doublon
                    lotsSaisiDispo[0].IDM.ValeurInvalide = false;
                    lotsSaisiDispo[0].TypePorc.SupprimerErreur(Properties.Resources.LotDoublon);
                }
            }
        }

    }
}
