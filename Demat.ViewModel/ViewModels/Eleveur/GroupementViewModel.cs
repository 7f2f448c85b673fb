/*
 * View model for the BonEnlevement step where the user either picks a groupement or marks the
 * élevage as independent. On opening, it reloads the groupement already stored on the
 * BonEnlevement and, in parallel, the list of recent groupements from history. Searching by
 * commune name replaces the result list. Choosing a groupement and setting ElevageIndependant to
 * true exclude each other, and both setters recompute SaisieValide. Saving copies the choice into
 * the BonEnlevement and then records the chosen groupement in history, while navigation depends on
 * whether the TypeBonEnlevement is Abattoir.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.ViewModel.Objects;
using GalaSoft.MvvmLight.Command;
using Demat.ViewModel.Properties;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Valderel.Core.Navigation;
using GalaSoft.MvvmLight.Views;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    /// <summary>
    /// Choix du groupement
    /// </summary>
    public class GroupementViewModel :
                                DematEleveurViewModelBase,
                                Demat.ViewModel.Interfaces.ISaisieEtapeBonEnlevementViewModel
    {
        #region " Propriétés "

        /// <summary>
        /// Holds the groupement loaded from BonEnlevement.IDGroupement, so that clearing the search
        /// can put it back; it is null when the BonEnlevement has none.
        /// </summary>
        private GroupementAffiche _groupementAfficheInitial { get; set; }

        #region " Propriétés NotifiableAttributes "

        private string _critereRecherche;
        public string CritereRecherche
        {
            get
            {
                return _critereRecherche;
            }
            set
            {
                if (Set<string>(ref _critereRecherche, value, false, "CritereRecherche"))
                {
                    // Only reached when the value actually changed. An empty or blank criterion
                    // such as "  " empties the results and reselects the initial groupement, if
                    // there is one.
                    if (String.IsNullOrWhiteSpace(CritereRecherche))
                    {
                        this.GroupementsAffichesRecherches.Clear();
                        ChargerGroupementInitial();
                    }
                }
                // Runs on every assignment, even one that changes nothing, so any edit hides the
                // no-result notice until the next search.
                this.RechercheLanceeSansResultat = false;
            }
        }

        private bool _rechercheLanceeSansResultat = false;
        public bool RechercheLanceeSansResultat
        {
            get
            {
                return _rechercheLanceeSansResultat;
            }
            set
            {
                Set<bool>(ref _rechercheLanceeSansResultat, value, false, "RechercheLanceeSansResultat");
            }
        }

        private IList<GroupementAffiche> _groupementsAffichesRecherches;
        public IList<GroupementAffiche> GroupementsAffichesRecherches
        {
            get
            {
                return _groupementsAffichesRecherches;
            }
            set
            {
                Set<IList<GroupementAffiche>>(ref _groupementsAffichesRecherches, value, false, "GroupementsAffichesRecherches");
            }
        }

        private GroupementAffiche _groupementAfficheSelectionne;
        public GroupementAffiche GroupementAfficheSelectionne
        {
            get
            {
                return _groupementAfficheSelectionne;
            }
            set
            {
                if (Set<GroupementAffiche>(ref _groupementAfficheSelectionne, value, false, "GroupementAfficheSelectionne"))
                {
                    // Selecting a groupement forces ElevageIndependant to false, whereas clearing
                    // the selection leaves the flag as it is, so the two setters cannot call each
                    // other in a loop.
                    if (this.GroupementAfficheSelectionne != null)
                    {
                        this.ElevageIndependant = false;
                    }
                    ControlerValiditeSaisie();
                }
            }
        }

        private bool? _elevageIndependant;
        public bool? ElevageIndependant
        {
            get
            {
                return _elevageIndependant;
            }
            set
            {
                if (Set<bool?>(ref _elevageIndependant, value, false, "ElevageIndependant"))
                {
                    if (this.ElevageIndependant.HasValue)
                    {
                        // Only a true value clears the selection. False or null leave the chosen
                        // groupement in place.
                        if (this.ElevageIndependant.Value)
                        {
                            this.GroupementAfficheSelectionne = null;
                        }
                    }
                    ControlerValiditeSaisie();
                }
            }
        }

        private IList<GroupementAffiche> _groupementsAffichesHistorique;
        public IList<GroupementAffiche> GroupementsAffichesHistorique
        {
            get
            {
                return _groupementsAffichesHistorique;
            }
            set
            {
                Set<IList<GroupementAffiche>>(ref _groupementsAffichesHistorique, value, false, "GroupementsAffichesHistorique");
            }
        }

        #endregion


        #region " Command "

        /// <summary>
        /// Get the RechercherGroupementCommand.
        /// </summary>
        public ICommand RechercherGroupementCommand { get; private set; }

        /// <summary>
        /// Get the SelectionnerGroupementCommand.
        /// </summary>
        public ICommand SelectionnerGroupementCommand { get; private set; }

        #endregion



        public int NumeroEtapeBEAbattoir { get; } = 3;
        public int NumeroEtapeBETransfert { get; } = 3;

        #endregion

        #region "Constructeur"

        public GroupementViewModel()
        {
            // Next moves on without saving, while SelectionnerGroupementCommand saves first and
            // navigates only when EnregistrerAsync returns true.
            this.NextButtonCommand = new RelayCommand(() => AllerPageSuivanteAsync());
            this.RechercherGroupementCommand = new RelayCommand(() => RechercherGroupementAsync());
            this.SelectionnerGroupementCommand = new RelayCommand(async () =>
            {
                if (await EnregistrerAsync())
                {
                    AllerPageSuivanteAsync();
                }
            });
        }

        #endregion

        #region "Evenements "

        public override async void OnViewOpened(IView view)
        {
            // The history request starts before any other work so that it runs while the
            // groupement is fetched. It is awaited only at the end.
            var itemsRecentsTask = BusinessServices.GroupementHistoriqueService.GetRecentsItemsAsync();

            base.OnViewOpened(view);

            this.SaisieValide = false;

            // The initial groupement is cleared before CritereRecherche is reset, so the restore
            // triggered by that reset adds nothing.
            this._groupementAfficheInitial = null;

            this.GroupementAfficheSelectionne = null;
            // The collection must exist before CritereRecherche is emptied, because a change to an
            // empty criterion calls Clear on it.
            this.GroupementsAffichesRecherches = new ObservableCollection<GroupementAffiche>();
            this.CritereRecherche = string.Empty;

            // If the stored flag is true, the setter also clears the selection.
            this.ElevageIndependant = this.BonEnlevement.ElevageIndependant;


            // When the BonEnlevement already has a groupement, it is wrapped and selected, which
            // also sets ElevageIndependant to false and shows it in the results.
            if (this.BonEnlevement.IDGroupement != null)
            {
                IGroupement groupementOrigine = await BusinessServices.GroupementService.GetByIDAsync(this.BonEnlevement.IDGroupement.Value);
                _groupementAfficheInitial = new GroupementAffiche(groupementOrigine);
                ChargerGroupementInitial();
            }

            // The setters only recompute validity on a change, so an unchanged null selection and
            // flag would otherwise leave SaisieValide as set above.
            ControlerValiditeSaisie();


            var itemsRecents = await itemsRecentsTask;

            // The history list is filled last, once both awaits have completed.
            this.GroupementsAffichesHistorique = GroupementAffiche.CreerListe(itemsRecents);

        }

        #endregion

        #region "Méthodes"

        private void ControlerValiditeSaisie()
        {
            // The input is valid with a selected groupement or with ElevageIndependant equal to
            // true. With no selection, a null or false flag is invalid.
            this.SaisieValide = this.GroupementAfficheSelectionne != null ||
                                (this.ElevageIndependant.HasValue && this.ElevageIndependant.Value);
        }

        private void ChargerGroupementInitial()
        {
            // The groupement is appended to the current result list, which callers have just
            // emptied or created, so it appears once.
            if (_groupementAfficheInitial != null)
            {
                this.GroupementAfficheSelectionne = _groupementAfficheInitial;
                this.GroupementsAffichesRecherches.Add(this.GroupementAfficheSelectionne);
            }
        }

        /// <summary>
        /// Récupère les groupements selon le nom de commune
        /// </summary>
        private async void RechercherGroupementAsync()
        {
            var records= await BusinessServices.GroupementService.FindByNomCommuneAsync(this.CritereRecherche.Trim());

            // With more than 25 matches, only a message is shown, with 25 inserted into it. The
            // previous results and selection stay as they were, and exactly 25 matches are still
            // displayed.
            if (records.Count > 25)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(String.Format(Properties.Resources.RechercheTropGrande, 25), Properties.Resources.ResultatRecherche);
            }
            else
            {
                // The new list replaces the old one, so the initial groupement disappears unless
                // it matches. Clearing the selection then recomputes SaisieValide.
                this.GroupementsAffichesRecherches = new ObservableCollection<GroupementAffiche>(GroupementAffiche.CreerListe(records));
                this.RechercheLanceeSansResultat = this.GroupementsAffichesRecherches.Count == 0;
                this.GroupementAfficheSelectionne = null;
            }
        }

        protected override void AvantEnregistrementBonEnlevement()
        {
            // The groupement ID is stored, or null when nothing is selected. ElevageIndependant is
            // saved as true exactly when nothing is selected, whatever the flag held.
            this.BonEnlevement.IDGroupement = this.GroupementAfficheSelectionne?.ID;
            this.BonEnlevement.ElevageIndependant = this.GroupementAfficheSelectionne == null;

        }

        protected override async Task ApresEnregistrementBonEnlevementAsync()
        {
            // Only a chosen groupement is recorded. Its history entry is looked up, created if
            // none exists, and then saved, and an existing entry is saved again as is.
            if (this.BonEnlevement.IDGroupement != null)
            {
                var historique = await BusinessServices.GroupementHistoriqueService.FindByIDGroupementAsync(this.BonEnlevement.IDGroupement.Value);
                if (historique == null)
                {
                    historique = BusinessServices.GroupementHistoriqueService.CreateObject();
                    historique.IDGroupement = this.BonEnlevement.IDGroupement.Value;
                }
                await BusinessServices.GroupementHistoriqueService.SaveAsync(historique);
            }
        }
        protected override void AllerPagePrecedente()
        {
            // Back goes to IInformationsDechargementView for every type except Abattoir, which
            // returns to IAbattoirView.
            if (this.BonEnlevement.TypeBonEnlevement != Business.BusinessObject.Interface.TypeBonEnlevement.Abattoir)
            {
                base.NavigationService.Navigate(typeof(IInformationsDechargementView), false, SiteChargement, this.BonEnlevement);
            }
            else
            {
                base.NavigationService.Navigate(typeof(IAbattoirView), false, SiteChargement, this.BonEnlevement);
            }
        }

        protected override void AllerPageSuivanteAsync()
        {
            // Forward mirrors the back navigation. Non-Abattoir types go to INombreAnimauxView,
            // while Abattoir goes to IUsagerAbatteurView with an extra true argument.
            if (this.BonEnlevement.TypeBonEnlevement != Business.BusinessObject.Interface.TypeBonEnlevement.Abattoir)
            {
                base.NavigationService.Navigate(typeof(INombreAnimauxView), false, SiteChargement, this.BonEnlevement);
            }
            else
            {
                base.NavigationService.Navigate(typeof(IUsagerAbatteurView), false, SiteChargement, this.BonEnlevement, true);
            }
        }

        #endregion
    }
}
