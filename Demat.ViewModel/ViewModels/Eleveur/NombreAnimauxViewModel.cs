/*
 * Drives the lot-entry step for a BonEnlevement: it loads the saved lots when the view opens, or
 * falls back to the Nombre records, or else one blank row, and wraps each lot in a LotAffiche row.
 * Each row's FieldValueChanged event feeds OnFieldValueValueChanged, which recomputes Total,
 * checks tattoo duplicates and updates SaisieValide. Deleted rows that already have a database ID
 * are queued and removed when AvantEnregistrementBonEnlevementAsync saves the remaining rows.
 * OnViewOpened must run before the commands or the save, since it creates LotsAffiches and the
 * deletion list.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Event;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Exceptions;
using Valderel.Core.Navigation;
using INombre = Demat.Business.BusinessObject.Interface.INombre;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class NombreAnimauxViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        /// <summary>
        /// Database IDs of saved lots that were removed on screen; created in OnViewOpened and sent
        /// to DeleteItemsByIDAsync at save.
        /// </summary>
        private IList<int> _listeIdASupprimer;
        /// <summary>
        /// Header of the third grid column: Tatouage for Abattoir slips, PoidsTotal for every other
        /// type.
        /// </summary>
        private string _libelleColonne3;
        private bool _ajoutLotPossible;
        private ObservableCollection<LotAffiche> _lotsAffiches;
        private IList<ITypePorc> _typesPorc;
        private int _total;

        public string LibelleColonne3
        {
            get { return _libelleColonne3; }
            set { Set(ref _libelleColonne3, value); }
        }

        public bool AjoutLotPossible
        {
            get { return _ajoutLotPossible; }
            set { Set(ref _ajoutLotPossible, value); }
        }

        /// <summary>
        /// Each assignment hooks CollectionChanged on the new collection, so rows added or removed
        /// later are subscribed to or unsubscribed from FieldValueChanged automatically.
        /// </summary>
        public ObservableCollection<LotAffiche> LotsAffiches
        {
            get { return _lotsAffiches; }
            set
            {
                Set(ref _lotsAffiches, value);
                LotsAffiches.CollectionChanged += (s,e) => HandleLotsAffichesCollectionChanged(e.NewItems, e.OldItems);
            }
        }

        public IList<ITypePorc> TypesPorc
        {
            get { return _typesPorc; }
            set { Set(ref _typesPorc, value); }
        }

        /// <summary>
        /// Setting Total reruns validation, because a valid entry needs Total &gt; 0.
        /// </summary>
        public int Total
        {
            get { return _total; }
            set
            {
                Set(ref _total, value);
                ControlerValiditeSaisie();
            }
        }

        public ICommand AjouterLotCommand { get; private set; }

        public ICommand SupprimerLotCommand { get; private set; }

        #region Constantes
        public int NumeroEtapeBEAbattoir { get; } = 5;

        public int NumeroEtapeBETransfert { get; } = 4;
        #endregion

        #region Constructeurs

        public NombreAnimauxViewModel()
        {
            _bonEnlevementAEnregistrer = false;
            AjouterLotCommand = new RelayCommand(() => AjouterLot());
            // The lambda awaits the confirmation dialog before removing anything, so the row stays
            // in the grid until the user answers Yes.
            SupprimerLotCommand = new RelayCommand<LotAffiche>(async (lot) => await SupprimerLotAsync(lot));
        }

        #endregion

        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // A non-empty unloading-site ID starting with "99" switches the step numbering to the
            // Transfert sequence, whatever the slip's type.
            if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
                UpdateNumeroEtape(TypeBonEnlevement.Transfert, true);

            // The pig-type query is started here and runs while the lots are loading; the types are
            // set before the lots are shown, so each lot's type is found in the list offered.
            var typesPorcTask = BusinessServices.TypePorcService.GetByTypeBonEnlevementAsync(TypeMouvementPorcs.ADepecer);
            // Entry stays invalid until the lots are loaded and validated below.
            SaisieValide = false;
            _listeIdASupprimer = new List<int>();
            bool estBonEnlevementAbattoir = BonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Abattoir;
            LibelleColonne3 = estBonEnlevementAbattoir ? Resources.Tatouage : Resources.PoidsTotal;
            IList<ILot> lots = await BusinessServices.LotService.FindWithTypePorcByBonEnlevementAsync(BonEnlevement.ID);
            IList<ITypePorc> typesPorc = await typesPorcTask;
            TypesPorc = typesPorc;
            // Rows passed to the constructor raise no CollectionChanged, so they are not yet
            // subscribed to FieldValueChanged.
            LotsAffiches = new ObservableCollection<LotAffiche>(LotAffiche.CreerListe(lots, BonEnlevement.TypeBonEnlevement));
            // With no saved lot, one row per Nombre record is built from its pig type and count;
            // if there are none, a blank row is added. LotsAffiches is therefore never empty,
            // which MajSuppressionLotPossible relies on when it reads index 0.
            if (!LotsAffiches.Any())
            {
                // Récupération des données de la table Nombre
                IList<INombre> nombres = await BusinessServices.NombreService.FindByIdBonEnlevementAsync(BonEnlevement.ID);
                if (nombres != null)
                {
                    foreach (Business.BusinessObject.Interface.INombre n in nombres)
                    {
                        AjouterLot(n.TypePorc, n.NombreAnimaux);
                    }
                }

                if (!LotsAffiches.Any())
                    AjouterLot();
            }
            else 
            {
                // Subscribes the loaded rows by hand, because the constructor did not raise
                // CollectionChanged for them.
                HandleLotsAffichesCollectionChanged(LotsAffiches, null);
            }

            MajAjoutLotPossible();
            MajSuppressionLotPossible();
            MajTotal();
            // Cleared last because adding or subscribing rows above set _modifie to true; loading
            // alone does not count as an edit.
            _modifie = false;
        }

        protected override void AllerPagePrecedente()
        {
            // Slip types other than Transfert and Abattoir lead to no navigation.
            if (Equals(BonEnlevement.TypeBonEnlevement, TypeBonEnlevement.Transfert))
            {
                NavigationService.Navigate(typeof (IGroupementView), false, new object[] {SiteChargement, BonEnlevement});
            }
            else if (Equals(BonEnlevement.TypeBonEnlevement, TypeBonEnlevement.Abattoir))
            {
                NavigationService.Navigate(typeof (IUsagerAbatteurView), false, new object[] {SiteChargement, BonEnlevement, false});
            }
        }

        protected override void AllerPageSuivanteAsync()
        {
            NavigationService.Navigate(typeof(IICAView), false, new object[] { SiteChargement, BonEnlevement });
        }

        /// <summary>
        /// Null arguments give a blank row. Total is not recomputed here; OnViewOpened calls
        /// MajTotal once after adding rows from the Nombre records.
        /// </summary>
        private void AjouterLot(ITypePorc typePorc = null, int? nombre = null, int? poids = null)
        {
            var lotAffiche = new LotAffiche(SiteChargement.IDM, BonEnlevement.TypeBonEnlevement, typePorc, nombre, poids);
            LotsAffiches.Add(lotAffiche);
            MajAjoutLotPossible();
            MajSuppressionLotPossible();
            ControlerValiditeSaisie();
        }

        private async Task SupprimerLotAsync(LotAffiche lotAffiche)
        {
            var result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionLot, Resources.ConfirmationSuppression);
            if (result == QuestionResult.Yes)
            {
                LotsAffiches.Remove(lotAffiche);
                // Runs after Remove, so the deleted row is no longer counted: if exactly one other
                // row still holds the same tattoo, its duplicate error is cleared.
                if (lotAffiche.Tatouage != null)
                {
                    var doublon = lotAffiche.Tatouage.ValeurSaisie as string;
                    if (doublon != null) MajUniciteTatouage(doublon);
                }
                MajAjoutLotPossible();
                MajSuppressionLotPossible();
                MajTotal();
                // Only rows backed by a saved lot (ID > 0) are queued; new rows just disappear.
                if (lotAffiche.Lot?.ID > 0)
                {
                    // Supprimer le lot
                    _listeIdASupprimer.Add(lotAffiche.Lot.ID);
                }
            }
        }

        private void MajAjoutLotPossible()
        {
            // The grid is capped at 25 rows.
            AjoutLotPossible = LotsAffiches.Count < 25;
        }

        private void MajSuppressionLotPossible()
        {
            // Only the first row's flag is set: it cannot be deleted while it is the only row.
            LotsAffiches[0].Supprimable = LotsAffiches.Count > 1;
        }

        private void MajTotal()
        {
            // Invalid, empty or unparsable counts add 0, because TryParse leaves 0 on failure. For
            // counts "12", "" and "x", Total is 12 + 0 + 0 = 12.
            Total = LotsAffiches.Select(l =>
            {
                if (l.Nombre.ValeurInvalide) return 0;
                if (l.Nombre.ValeurSaisie == null) return 0;
                int nombre;
                int.TryParse(l.Nombre.ValeurSaisie.ToString(), out nombre);
                return nombre;
            }).Sum(n => n);
        }

        /// <summary>
        /// The loop stops at the first failing row. A row passes when its pig type is chosen and
        /// valid, its count is entered and valid, and any tattoo or weight field is valid. Even
        /// with all rows passing, a Total of 0 keeps SaisieValide false.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            var lotsValides = true;
            foreach (LotAffiche lot in LotsAffiches)
            {
                if (lot.TypePorc == null || lot.TypePorc.ValeurSaisie == null)
                {
                    lotsValides = false;
                    break;
                }

                if (lot.TypePorc.ValeurInvalide || lot.Nombre.ValeurSaisie == null || (lot.Nombre.ValeurSaisie != null && lot.Nombre.ValeurInvalide) || (lot.Tatouage != null && lot.Tatouage.ValeurInvalide) || (lot.Poids != null && lot.Poids.ValeurInvalide))
                {
                    lotsValides = false;
                    break;
                }
            }
            SaisieValide = Total > 0 && lotsValides;
        }

        /// <summary>
        /// Compares the row's tattoo, ignoring case in the current culture, against every other
        /// row, and adds TatouageDoublon to this row only on a match. It never removes the error;
        /// MajUniciteTatouage does that.
        /// </summary>
        private void VerifierUniciteTatouage(LotAffiche lot)
        {
            bool unique = true;
            if (lot.Tatouage != null && !lot.Tatouage.ValeurInvalide)
            {
                string tatouageSaisi = lot.Tatouage.ValeurSaisie as string;
                if (tatouageSaisi != null)
                {
                    foreach (LotAffiche l in LotsAffiches)
                    {
                        if (lot != l && l.Tatouage != null)
                        {
                            string autreTatouage = l.Tatouage.ValeurSaisie as string;
                            if (autreTatouage != null && tatouageSaisi.Equals(autreTatouage, StringComparison.CurrentCultureIgnoreCase))
                            {
                                unique = false;
                                break;
                            }
                        }
                    }

                    if (!unique)
                    {
                        lot.Tatouage.AjouterErreur(Resources.TatouageDoublon);
                    }
                }
            }
        }

        /// <summary>
        /// For a tattoo value that was just replaced or removed: if exactly one row still carries
        /// it, that row is no longer a duplicate and loses its error. With two or more left, they
        /// stay flagged.
        /// </summary>
        private void MajUniciteTatouage(string tatouage)
        {
            if (!string.IsNullOrWhiteSpace(tatouage))
            {
                // Si un seul élément supprimer l'erreur
                var autresLotAffiches = LotsAffiches.Where(l => l.Tatouage != null && l.Tatouage.ValeurSaisie != null && tatouage.Equals(l.Tatouage.ValeurSaisie as string, StringComparison.CurrentCultureIgnoreCase)).ToList();
                if (autresLotAffiches.Count == 1)
                {
                    autresLotAffiches[0].Tatouage.SupprimerErreur(Resources.TatouageDoublon);
                }
            }
        }
        
        /// <summary>
        /// Reuses each row's existing lot or creates a new one, then copies the slip ID, type ID
        /// and trimmed tattoo. Count and weight are copied only when they parse as integers, so an
        /// unparsable value leaves the lot's previous value unchanged.
        /// </summary>
        protected override async Task AvantEnregistrementBonEnlevementAsync()
        {
            // Liste DB
            IList<ILot> lots = new List<ILot>();
            foreach (LotAffiche lotAffiche in LotsAffiches)
            {
                ILot lotDB = lotAffiche.Lot ?? BusinessServices.LotService.CreateObject();
                lotDB.IDBonEnlevement = BonEnlevement.ID;
                ITypePorc typePorc = lotAffiche.TypePorc.ValeurSaisie as ITypePorc;
                if (typePorc != null) lotDB.IDTypePorc = typePorc.ID;
                if (lotAffiche.Nombre != null && lotAffiche.Nombre.ValeurSaisie != null && int.TryParse(lotAffiche.Nombre.ValeurSaisie.ToString(), out int nombreEleveur))
                    lotDB.NombreEleveur = nombreEleveur;
                if (lotAffiche.Tatouage != null && lotAffiche.Tatouage.ValeurSaisie != null && lotAffiche.Tatouage.ValeurSaisie is string) lotDB.Tatouage = ((string)lotAffiche.Tatouage.ValeurSaisie).Trim();
                if (lotAffiche.Poids != null && lotAffiche.Poids.ValeurSaisie != null && int.TryParse(lotAffiche.Poids.ValeurSaisie.ToString(), out int poids)) lotDB.Poids = poids;
                lots.Add(lotDB);
            }

            try
            {
                // The save starts before the deletion and is awaited after it, so both calls can
                // overlap. A BusinessException from either is shown in a message and not rethrown.
                Task enregistrementTask = BusinessServices.LotService.SaveAsync(lots);
                if (_listeIdASupprimer.Count > 0)
                    await BusinessServices.LotService.DeleteItemsByIDAsync(_listeIdASupprimer);
                await enregistrementTask;
            }
            catch (BusinessException ex)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
            }
        }

        /// <summary>
        /// Any add or remove marks the step as modified. Added rows are subscribed and removed rows
        /// unsubscribed, so deleted rows stop driving totals and validation.
        /// </summary>
        private void HandleLotsAffichesCollectionChanged(System.Collections.IList newList, System.Collections.IList oldList)
        {
            _modifie = true;
            if (newList != null)
            {
                foreach (LotAffiche lotAffiche in newList)
                {
                    lotAffiche.FieldValueChanged += OnFieldValueValueChanged;
                }
            }

            if (oldList != null)
            {
                foreach (LotAffiche lotAffiche in oldList)
                {
                    lotAffiche.FieldValueChanged -= OnFieldValueValueChanged;
                }
            }
        }

        /// <summary>
        /// Marks the step as modified, then acts on the field name. A Nombre change returns early
        /// because the Total setter inside MajTotal already reruns validation. A TypePorc change
        /// makes the weight field required and visible exactly when the chosen type has
        /// PoidsObligatoire, then revalidates it. A Tatouage change checks the new value, then
        /// clears the error from the last holder of the old value.
        /// </summary>
        private void OnFieldValueValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            LotAffiche lot = (LotAffiche)sender;
            _modifie = true;
            switch (e.ParameterName)
            {
                case "Nombre":
                    MajTotal();
                    return;
                case "TypePorc":
                    if (lot.Poids != null && lot.TypePorc.ValeurSaisie != null)
                    {
                        lot.Poids.EstObligatoire = ((ITypePorc) lot.TypePorc.ValeurSaisie).PoidsObligatoire;
                        lot.Poids.EstVisible = lot.Poids.EstObligatoire;
                        lot.Poids.ValiderValeurSaisie();
                    }
                    break;
                case "Tatouage":
                    if (lot.Tatouage != null)
                    {
                        VerifierUniciteTatouage(lot);
                        var doublon = e.OldValue as string;
                        if (doublon != null) MajUniciteTatouage(doublon);
                    }
                    break;
            }

            ControlerValiditeSaisie();
        }
    }
}
