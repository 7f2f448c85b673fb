/*
 * Drives one entry step for a BonEnlevement's quality approaches. On opening, it loads the rows
 * stored for the BonEnlevement and loading site into an observable collection. The user can then
 * select rows or add free-text "other" rows, up to 25 in total. Item events feed validation: a
 * selected free-text label must be valid and unique, ignoring case. Before saving, it writes the
 * selected rows, deletes deselected stored ones, and asks the service whether contremarques may be
 * entered; that answer picks the next page. DemarchesQualiteAffichees stays null until
 * OnViewOpened assigns it, so the other methods depend on that call having run.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static Demat.Business.BusinessService.BusinessServices;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class DemarcheQualiteViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        #region Fields

        /// <summary>
        /// Set only by AvantEnregistrementBonEnlevementAsync and read by AllerPageSuivanteAsync to
        /// choose between the contremarque view and the quality-info view; it stays false until the
        /// save hook has run.
        /// </summary>
        private bool _saisieContremarqueAutorisee;
        private ObservableCollection<BonEnlevementDemarcheQualiteAffichee> _demarchesQualiteAffichees;
        private bool _ajoutDemarcheQualitePossible;
        #endregion

        #region Properties

        public ObservableCollection<BonEnlevementDemarcheQualiteAffichee> DemarchesQualiteAffichees
        {
            get { return _demarchesQualiteAffichees; }
            set
            {
                Set(ref _demarchesQualiteAffichees, value);
                // Forwards added and removed items so that each row gets or loses its item
                // handlers; items already in the assigned collection raise no Add event, so
                // OnViewOpened wires them explicitly.
                DemarchesQualiteAffichees.CollectionChanged += (s, e) => HandleDemarchesQualiteAfficheesCollectionChanged(e.NewItems, e.OldItems);
            }
        }

        public bool AjoutDemarcheQualitePossible
        {
            get { return _ajoutDemarcheQualitePossible; }
            set { Set(ref _ajoutDemarcheQualitePossible, value); }
        }

        public ICommand AjouterDemarcheQualiteCommand { get; private set; }

        public int NumeroEtapeBEAbattoir { get; } = 7;

        public int NumeroEtapeBETransfert { get; } = 6;
        #endregion


        #region Constructors

        public DemarcheQualiteViewModel()
        {
            AjouterDemarcheQualiteCommand = new RelayCommand(AjouterDemarcheQualite);
        }

        #endregion Constructors

        #region Methods

        public override async void OnViewOpened(Valderel.Core.Navigation.IView view)
        {
            base.OnViewOpened(view);
            // Kept false while the rows load, then recomputed by ControlerValiditeSaisie once the
            // collection exists.
            SaisieValide = false;

            // An unloading-site code starting with "99" (ordinal comparison) switches the step
            // numbering to the transfer flow; the emptiness check keeps StartsWith off a null
            // value.
            if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
            {
                UpdateNumeroEtape(TypeBonEnlevement.Transfert, true);
            }

            IList<IBonEnlevementDemarcheQualite> demarchesQualiteBE = await BonEnlevementDemarcheQualiteService.FindAllByBonEnlevementAndSiteAsync(BonEnlevement.ID, SiteChargement.ID);
            // DemarcheQualiteInitialisee is passed along with the stored rows;
            // AvantEnregistrementBonEnlevementAsync sets it to true after a successful save.
            IList<BonEnlevementDemarcheQualiteAffichee> demarchesQualiteAffichees = BonEnlevementDemarcheQualiteAffichee.CreerListe(demarchesQualiteBE, BonEnlevement.DemarcheQualiteInitialisee);
            DemarchesQualiteAffichees = new ObservableCollection<BonEnlevementDemarcheQualiteAffichee>(demarchesQualiteAffichees);
            // Passing the whole collection as the "new items" subscribes every loaded row, as an
            // Add event would.
            HandleDemarchesQualiteAfficheesCollectionChanged(DemarchesQualiteAffichees, null);
            ControlerValiditeSaisie();
            MajAjoutDemarcheQualitePossible();

            // Reset last because the handler call above sets _modifie to true; without the reset,
            // a freshly opened page would count as modified.
            _modifie = false;
        }

        protected override void AllerPagePrecedente()
        {
            NavigationService.Navigate(typeof(IICAView), false, SiteChargement, BonEnlevement);
        }

        protected override void AllerPageSuivanteAsync()
        {
            if (_saisieContremarqueAutorisee)
            {
                NavigationService.Navigate(typeof(IContremarqueView), false, SiteChargement, BonEnlevement, true);
            }
            else
            {
                NavigationService.Navigate(typeof(IInfoQualiteView), false, SiteChargement, BonEnlevement);
            }
        }

        private void AjouterDemarcheQualite()
        {
            var demarchequalite = new BonEnlevementDemarcheQualiteAffichee(true);
            // The row is selected before being added, so its handlers are not yet attached and
            // OnDemarcheQualitePropertyChanged does not run for it; validation is called directly
            // instead.
            demarchequalite.EstSelectionne = true;
            demarchequalite.LibelleDemarcheQualiteAutre.ValiderValeurSaisie();
            // Adding raises CollectionChanged, which attaches the row's handlers, so later edits
            // go through the validation handlers.
            DemarchesQualiteAffichees.Add(demarchequalite);
            MajAjoutDemarcheQualitePossible();
            ControlerValiditeSaisie();
        }

        private void MajAjoutDemarcheQualitePossible()
        {
            // Counts every row, loaded or added; with 24 rows one more can be added, and after
            // reaching 25 the flag becomes false.
            AjoutDemarcheQualitePossible = DemarchesQualiteAffichees.Count < 25;
        }

        /// <summary>
        /// Only a selected row with a free-text field whose value is invalid blocks the step;
        /// deselected rows are ignored, and an empty collection gives a valid entry.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            bool saisieValide = true;
            foreach (BonEnlevementDemarcheQualiteAffichee demarcheQualite in DemarchesQualiteAffichees)
            {
                if (demarcheQualite.LibelleDemarcheQualiteAutre != null && demarcheQualite.EstSelectionne && demarcheQualite.LibelleDemarcheQualiteAutre.ValeurInvalide)
                {
                    saisieValide = false;
                    break;
                }
            }
            SaisieValide = saisieValide;
        }

        /// <summary>
        /// Compares the row's typed label with every other row, using Libelle for catalog rows
        /// (IDSiteDemarcheQualite &gt; 0) and the typed text for free-text rows, ignoring case. For
        /// example, typing "bio" while a catalog row "Bio" exists adds the duplicate error. This
        /// method only adds the error, and only when the field has no other error;
        /// MajUniciteDemarcheQualite removes it.
        /// </summary>
        private void VerifierUniciteDemarcheQualite(BonEnlevementDemarcheQualiteAffichee demarcheQualite)
        {
            bool uniciteOk = true;

            if (demarcheQualite.LibelleDemarcheQualiteAutre.ValeurInvalide == false)
            {
                // Le libellé de la nouvelle démarche qualité.
                string libelleDemarcheQualite = demarcheQualite.LibelleDemarcheQualiteAutre.ValeurSaisie as string;

                if (libelleDemarcheQualite != null)
                {
                    // Tester l'unicité de chaque démarche qualité (sélectionnée ou non).
                    foreach (BonEnlevementDemarcheQualiteAffichee demarcheQualiteTest in DemarchesQualiteAffichees)
                    {
                        // La démarche qualité en test est-elle différente de la nouvelle démarche qualité ?
                        if (demarcheQualite != demarcheQualiteTest)
                        {
                            //Déterminer le libellé.
                            string libelleDemarcheQualiteTest = null;
                            // La démarche qualité existe déjà.
                            if (demarcheQualiteTest.IDSiteDemarcheQualite > 0)
                            {
                                // Le libellé est celui du site démarche qualité.
                                libelleDemarcheQualiteTest = demarcheQualiteTest.Libelle;
                            }
                            // La démarche qualité est un ajout autre.
                            else
                            {
                                // Le libellé est la saisie autre.
                                string libelleSaisieAutre = demarcheQualiteTest.LibelleDemarcheQualiteAutre.ValeurSaisie as string;
                                if (libelleSaisieAutre != null)
                                {
                                    libelleDemarcheQualiteTest = libelleSaisieAutre;
                                }
                            }

                            // Vérifier que le libellé n'est pas déjà utilisé (ignoring case).
                            if (libelleDemarcheQualiteTest != null && libelleDemarcheQualite.Equals(libelleDemarcheQualiteTest, StringComparison.InvariantCultureIgnoreCase))
                            {
                                uniciteOk = false;
                                break;
                            }
                        }
                    }

                    // Ajouter une erreur de doublon si nécessaire.
                    if (!uniciteOk)
                    {
                        demarcheQualite.LibelleDemarcheQualiteAutre.AjouterErreur(Properties.Resources.DemarcheQualiteDoublon);
                    }
                }
            }
        }

        /// <summary>
        /// Called with a label the user has just replaced. If exactly one free-text row still
        /// carries that label, that row is no longer a duplicate and its error is cleared. Example:
        /// rows A and B both hold "X" and B is flagged; when A changes to "Z", the old value "X"
        /// matches only B, so B's error is removed.
        /// </summary>
        private void MajUniciteDemarcheQualite(string libelle)
        {
            if (string.IsNullOrWhiteSpace(libelle) == false)
            {
                // Filtrer les démarches qualité ajoutées dont le libellé correspond.
                IList<BonEnlevementDemarcheQualiteAffichee> demarchesQualiteAutre = DemarchesQualiteAffichees
                                                                                    .Where(d => (d.LibelleDemarcheQualiteAutre != null) ? libelle.Equals(d.LibelleDemarcheQualiteAutre.ValeurSaisie as string, StringComparison.InvariantCultureIgnoreCase) : false)
                                                                                    .ToList();
                // La démarche qualité est unique dans le bon d'enlèvement.
                if (demarchesQualiteAutre.Count == 1)
                {
                    demarchesQualiteAutre[0].LibelleDemarcheQualiteAutre.SupprimerErreur(Properties.Resources.DemarcheQualiteDoublon);
                }
            }
        }

        /// <summary>
        /// Builds save objects from the selected rows and collects their labels. It then decides
        /// whether contremarques are allowed, saves and deletes in parallel, and only after both
        /// complete records the flags on the BonEnlevement.
        /// </summary>
        protected override async Task AvantEnregistrementBonEnlevementAsync()
        {
            // Sauvegarder les démarches qualité du bon d'enlèvement.
            IList<BonEnlevementDemarcheQualiteAffichee> demarchesQualiteSelectionnees = DemarchesQualiteAffichees.Where(d => d.EstSelectionne).ToList();
            // Only deselected rows that already have a stored ID are deleted; deselected rows
            // added during this visit are simply dropped.
            IList<int> idsASupprimer = DemarchesQualiteAffichees.Where(d => !d.EstSelectionne && d.ID > 0).Select(d => d.ID).ToList();
            IList<IBonEnlevementDemarcheQualite> demarchesQualiteAEnregistrer = new List<IBonEnlevementDemarcheQualite>();
            IList<string> libellesDemarchesQualite = new List<string>();

            foreach (BonEnlevementDemarcheQualiteAffichee demarcheQualiteSelectionnee in demarchesQualiteSelectionnees)
            {
                IBonEnlevementDemarcheQualite demarcheQualiteAEnregistrer = BonEnlevementDemarcheQualiteService.CreateObject();
                demarcheQualiteAEnregistrer.ID = demarcheQualiteSelectionnee.ID;
                demarcheQualiteAEnregistrer.GUID = demarcheQualiteSelectionnee.GUID;
                demarcheQualiteAEnregistrer.IDBonEnlevement = BonEnlevement.ID;
                // A non-positive site ID, as on a free-text row, is stored as null.
                demarcheQualiteAEnregistrer.IDSiteDemarcheQualite = demarcheQualiteSelectionnee.IDSiteDemarcheQualite <= 0 ? (int?)null : demarcheQualiteSelectionnee.IDSiteDemarcheQualite;

                // Démarche qualité ajoutée.
                if (demarcheQualiteSelectionnee.LibelleDemarcheQualiteAutre != null)
                {
                    // Enregistrer le libellé de la nouvelle démarche qualité.
                    demarcheQualiteAEnregistrer.LibelleDemarcheQualiteAutre = ((string)demarcheQualiteSelectionnee.LibelleDemarcheQualiteAutre.ValeurSaisie).Trim();
                    libellesDemarchesQualite.Add(demarcheQualiteAEnregistrer.LibelleDemarcheQualiteAutre);
                }
                else
                {
                    // Récupérer le libellé de la démarche qualité existante.
                    libellesDemarchesQualite.Add(demarcheQualiteSelectionnee.Libelle);
                }

                // Enregistrer la photo de la démarche qualité.
                demarcheQualiteAEnregistrer.Photo = demarcheQualiteSelectionnee.Photo;

                demarchesQualiteAEnregistrer.Add(demarcheQualiteAEnregistrer);
            }

            // The decision uses the labels of all selected rows, both catalog labels and trimmed
            // free-text labels.
            _saisieContremarqueAutorisee = BonEnlevementDemarcheQualiteService.AutoriserSaisieContremarques(libellesDemarchesQualite);
            if (!_saisieContremarqueAutorisee)
            {
                // Supprimer les contremarques du BE si elles ne doivent plus être saisies.
                await ContremarqueService.DeleteByIDBonEnlevementAsync(BonEnlevement.ID);
                // When contremarques are not allowed, any existing ones are deleted and the
                // filled-in flag is cleared before the rows are saved.
                BonEnlevement.ContremarqueRenseignee = null;
            }

            var t1 = BonEnlevementDemarcheQualiteService.SaveAsync(demarchesQualiteAEnregistrer);
            var t2 = BonEnlevementDemarcheQualiteService.DeleteItemsByIDAsync(idsASupprimer);
            // Both tasks are awaited before the flags below are written, so the flags change only
            // if both operations complete without throwing.
            await t2;
            await t1;
            // Enregistrer la saisie des contremarques.
            BonEnlevement.SaisieContremarqueAutorisee = _saisieContremarqueAutorisee;
            BonEnlevement.DemarcheQualiteInitialisee = true;
        }

        /// <summary>
        /// Attaches the item handlers for added rows and detaches them from removed rows; any
        /// collection change also marks the page as modified.
        /// </summary>
        private void HandleDemarchesQualiteAfficheesCollectionChanged(System.Collections.IList newList, System.Collections.IList oldList)
        {
            _modifie = true;
            if (newList != null)
            {
                foreach (BonEnlevementDemarcheQualiteAffichee demarcheQualite in newList)
                {
                    demarcheQualite.PropertyChanged += OnDemarcheQualitePropertyChanged;
                    demarcheQualite.FieldValueChanged += OnLibelleDemarcheQualiteAutreChanged;
                }
            }
            if (oldList != null)
            {
                foreach (BonEnlevementDemarcheQualiteAffichee demarcheQualite in oldList)
                {
                    demarcheQualite.PropertyChanged -= OnDemarcheQualitePropertyChanged;
                    demarcheQualite.FieldValueChanged -= OnLibelleDemarcheQualiteAutreChanged;
                }
            }
        }

        /// <summary>
        /// Any item property change marks the page as modified. For a free-text row, selection also
        /// toggles whether the label is required, so a deselected empty row no longer carries a
        /// required-field error. The row is then revalidated and its uniqueness and the overall
        /// validity are rechecked.
        /// </summary>
        private void OnDemarcheQualitePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _modifie = true;
            var demarcheQualite = (BonEnlevementDemarcheQualiteAffichee)sender;
            if (e.PropertyName == "EstSelectionne")
            {
                // Mettre à jour l'état obligatoire de la saisie.
                if (demarcheQualite.LibelleDemarcheQualiteAutre != null)
                {
                    demarcheQualite.LibelleDemarcheQualiteAutre.EstObligatoire = demarcheQualite.EstSelectionne;
                    demarcheQualite.LibelleDemarcheQualiteAutre.ValiderValeurSaisie();
                    VerifierUniciteDemarcheQualite(demarcheQualite);
                    ControlerValiditeSaisie();
                }
            }
        }

        private void OnLibelleDemarcheQualiteAutreChanged(object sender, Event.FieldValueChangedEventArgs e)
        {
            _modifie = true;
            var demarcheQualite = (BonEnlevementDemarcheQualiteAffichee)sender;
            if (e.ParameterName == "LibelleDemarcheQualiteAutre")
            {
                // Typing non-blank text selects the row automatically; if the selection actually
                // changes, this raises PropertyChanged, and OnDemarcheQualitePropertyChanged makes
                // the label required.
                if (demarcheQualite.LibelleDemarcheQualiteAutre != null && !string.IsNullOrWhiteSpace((string)demarcheQualite.LibelleDemarcheQualiteAutre.ValeurSaisie))
                {
                    demarcheQualite.EstSelectionne = true;
                }

                var libelleDemarcheQualiteOriginal = e.OldValue as string;
                if (libelleDemarcheQualiteOriginal != null)
                {
                    // Releases the old label first, so a row that was a duplicate of it can lose
                    // its error before the new label is checked.
                    MajUniciteDemarcheQualite(libelleDemarcheQualiteOriginal);
                }
                VerifierUniciteDemarcheQualite(demarcheQualite);
                ControlerValiditeSaisie();
            }
        }

        #endregion

    }
}
