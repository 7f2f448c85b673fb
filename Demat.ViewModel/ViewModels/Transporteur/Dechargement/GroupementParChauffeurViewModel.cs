/*
 * Drives the unloading step where the driver picks the grouping for a stop, either by searching,
 * from a recent-history list, or by marking the farm as independent. OnViewOpened resets all
 * selection state, restores the grouping already stored on Etape, and loads the history in
 * parallel. The selection and ElevageIndependant setters keep the two choices exclusive and
 * recompute SaisieValide. On save, AvantEnregistrementEtape copies the choice onto Etape and
 * ApresEnregistrementEtapeAsync records the grouping in history. Navigation then goes to the
 * unloading information view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ViewModels.Transporteur.Commun;

namespace Demat.ViewModel.ViewModels.Transporteur.Dechargement
{
    public class GroupementParChauffeurViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
        #region Proprietes

        /// <summary>
        /// Grouping that was already on the step when the view opened; it is put back into the
        /// results and reselected whenever the search criterion is cleared.
        /// </summary>
        private GroupementAffiche _groupementAfficheInitial { get; set; }

        private string _critereRecherche;
        private bool _rechercheLanceeSansResultat;
        private IList<GroupementAffiche> _groupementsAffichesRecherches;
        private GroupementAffiche _groupementAfficheSelectionne;
        private bool? _elevageIndependant;
        private IList<GroupementAffiche> _groupementsAffichesHistorique;

        /// <summary>
        /// Numéro d'étape pour l'information chargement
        /// </summary>
        public int NumeroEtapeChargement { get; set; }

        /// <summary>
        /// Numéro d'étape pour l'information déchargement
        /// </summary>
        public int NumeroEtapeDechargement { get; set; } = 3;

        /// <summary>
        /// Le critère de recherche
        /// </summary>
        public string CritereRecherche
        {
            get
            {
                return _critereRecherche;
            }
            set
            {
                // The list is reset only when the value actually changed to blank, so the initial
                // grouping comes back as the only result. GroupementsAffichesRecherches must
                // already exist here, which OnViewOpened ensures before it assigns this property.
                // The no-result flag is reset on every assignment.
                if (Set(ref _critereRecherche, value) && string.IsNullOrWhiteSpace(CritereRecherche))
                {
                    GroupementsAffichesRecherches.Clear();
                    ChargerGroupementInitial();
                }

                RechercheLanceeSansResultat = false;
            }
        }

        /// <summary>
        /// Information qualifiant une recherche avec aucun résultat
        /// </summary>
        public bool RechercheLanceeSansResultat
        {
            get
            {
                return _rechercheLanceeSansResultat;
            }
            set
            {
                Set(ref _rechercheLanceeSansResultat, value);
            }
        }

        public IList<GroupementAffiche> GroupementsAffichesRecherches
        {
            get
            {
                return _groupementsAffichesRecherches;
            }
            set
            {
                Set(ref _groupementsAffichesRecherches, value);
            }
        }

        public GroupementAffiche GroupementAfficheSelectionne
        {
            get
            {
                return _groupementAfficheSelectionne;
            }
            set
            {
                // Picking a non-null grouping forces ElevageIndependant to false, and setting
                // ElevageIndependant to true clears the selection. The mutual calls stop because
                // Set returns false when a value is unchanged. Example: grouping A is selected and
                // the flag is set to true. The selection becomes null, and its setter leaves the
                // flag alone because the value is null. SaisieValide ends up true.
                if (Set(ref _groupementAfficheSelectionne, value))
                {
                    if (GroupementAfficheSelectionne != null)
                    {
                        ElevageIndependant = false;
                    }

                    ControlerValiditeSaisie();
                }
            }
        }

        public bool? ElevageIndependant
        {
            get
            {
                return _elevageIndependant;
            }
            set
            {
                if (Set(ref _elevageIndependant, value))
                {
                    if (ElevageIndependant != null && ElevageIndependant.Value)
                        GroupementAfficheSelectionne = null;

                    ControlerValiditeSaisie();
                }
            }
        }

        public IList<GroupementAffiche> GroupementsAffichesHistorique
        {
            get
            {
                return _groupementsAffichesHistorique;
            }
            set
            {
                Set(ref _groupementsAffichesHistorique, value);
            }
        }

        public ICommand RechercherGroupementCommand { get; private set; }
        public ICommand SelectionnerGroupementCommand { get; private set; }

        #endregion

        #region CTOR

        public GroupementParChauffeurViewModel()
        {
            // Navigation and search run fire-and-forget; AllerPageSuivanteAsync returns void
            // despite its name.
            NextButtonCommand = new RelayCommand(() => AllerPageSuivanteAsync());
            RechercherGroupementCommand = new RelayCommand(() => RechercherGroupementAsync());
            // The page changes only when the base EnregistrerAsync reports success; false or null
            // keeps the user on this view.
            SelectionnerGroupementCommand = new RelayCommand(async () =>
            {
                var reponse = await EnregistrerAsync();
                if (reponse == true)
                    AllerPageSuivanteAsync();
            });
        }

        #endregion

        #region Functions

        public override async void OnViewOpened(IView view)
        {
            // The history query is started before the reset and awaited last, so it overlaps with
            // loading the step's grouping.
            var historiques = BusinessServices.GroupementHistoriqueService.GetRecentsItemsAsync();
            base.OnViewOpened(view);

            SaisieValide = false;
            _groupementAfficheInitial = null;
            GroupementAfficheSelectionne = null;
            // Must come before CritereRecherche is assigned, because that setter may call Clear on
            // this collection.
            GroupementsAffichesRecherches = new ObservableCollection<GroupementAffiche>();
            // _groupementAfficheInitial is null at this point, so even when the setter clears the
            // list it adds nothing back.
            CritereRecherche = string.Empty;
            // If the step is marked independent, this clears the selection, which is already null.
            ElevageIndependant = Etape.ElevageIndependant;

            if (Etape.IDGroupement != null)
            {
                var groupement = await BusinessServices.GroupementService.GetByIDAsync(Etape.IDGroupement.Value);
                // ChargerGroupementInitial then selects this grouping, which sets
                // ElevageIndependant to false. A step holding both a grouping ID and the
                // independent flag therefore reopens as a grouping choice.
                _groupementAfficheInitial = new GroupementAffiche(groupement, false, null);

                ChargerGroupementInitial();
            }

            ControlerValiditeSaisie();
            var groupementsHistaffiches = await historiques;
            GroupementsAffichesHistorique = GroupementAffiche.CreerListe(groupementsHistaffiches, false, null);

        }

        private void ControlerValiditeSaisie()
        {
            // Input is valid with a selected grouping or with the flag explicitly true; null or
            // false without a selection is invalid.
            SaisieValide = (GroupementAfficheSelectionne != null || (ElevageIndependant != null && ElevageIndependant.Value));
        }

        private void ChargerGroupementInitial()
        {
            if (_groupementAfficheInitial != null)
            {
                GroupementAfficheSelectionne = _groupementAfficheInitial;

                // Added to the results so the selected item is visible in the list.
                GroupementsAffichesRecherches.Add(GroupementAfficheSelectionne);
            }
        }

        private async void RechercherGroupementAsync()
        {
            var groupements = await BusinessServices.GroupementService.FindByNomCommuneAsync(CritereRecherche.Trim());

            // Above 25 matches, an informational message is shown with 25 inserted into the
            // resource text, and the current results and selection stay as they were. Example: 26
            // matches shows the message, while 25 matches are listed.
            if (groupements.Count > 25)
                await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Resources.RechercheTropGrande, 25), Resources.ResultatRecherche);
            else
            {
                GroupementsAffichesRecherches = new ObservableCollection<GroupementAffiche>(GroupementAffiche.CreerListe(groupements, false, null));
                // Set to true only when the search returned zero groupings. Clearing the selection
                // afterwards also makes SaisieValide false unless the farm is flagged independent.
                RechercheLanceeSansResultat = GroupementsAffichesRecherches.Count == 0;

                GroupementAfficheSelectionne = null;
            }
        }
        #endregion

        /// <summary>
        /// Renseignement du groupement sur l'étape
        /// </summary>
        /// <returns>True</returns>
        protected override bool AvantEnregistrementEtape()
        {
            // In this branch the selection is non-null, so ElevageIndependant is always written as
            // false. Without a selection, the step is stored as an independent farm with
            // SaisieDchChauffeur 0.
            if (GroupementAfficheSelectionne != null)
            {
                Etape.IDGroupement = GroupementAfficheSelectionne?.ID;
                Etape.ElevageIndependant = GroupementAfficheSelectionne == null;
                Etape.SaisieDchChauffeur = GroupementAfficheSelectionne.SaisieDchChauffeur;
            }
            else
            {
                Etape.IDGroupement = null;
                Etape.ElevageIndependant = true;
                Etape.SaisieDchChauffeur = 0;
            }

            return true;
        }

        /// <summary>
        /// Sauveragrde de l'historique approprié
        /// </summary>
        /// <returns>True</returns>
        protected override async Task<bool> ApresEnregistrementEtapeAsync()
        {
            // History is touched only when a grouping was stored. An existing entry is found by
            // grouping ID and saved again instead of adding a second one; otherwise a new entry is
            // created for that ID.
            if (Etape.IDGroupement != null)
            {
                // Recherche de l'historique de groupement
                var item = await BusinessServices.GroupementHistoriqueService.FindByIDGroupementAsync(Etape.IDGroupement.Value);

                // Création de l'item s'il n'existe pas encore.
                if (item == null)
                {
                    item = BusinessServices.GroupementHistoriqueService.CreateObject();
                    item.IDGroupement = Etape.IDGroupement.Value;
                }

                await BusinessServices.GroupementHistoriqueService.SaveAsync(item);
            }

            return true;
        }

        /// <summary>
        /// Navigation vers l'écran précédent
        /// </summary>
        protected override void AllerPagePrecedente()
        {
            // Returns to the animals-unloading view with the same tour and step.
            NavigationService.Navigate(typeof(IAnimauxDechargementView), false, Tournee, Etape);
        }

        /// <summary>
        /// Navigation vers l'écran suivant
        /// </summary>
        protected override void AllerPageSuivanteAsync()
        {
            // Moves forward to the unloading information view with the same tour and step.
            NavigationService.Navigate(typeof(IInformationsDechargementParChauffeurView), false, Tournee, Etape);
        }
    }
}
