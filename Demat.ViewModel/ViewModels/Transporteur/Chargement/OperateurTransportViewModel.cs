/*
 * Lets the driver choose the transport operator for a loading step. The choice can come from a
 * name or commune search, from the operator already recorded on the step, or from a recent-history
 * list. The step number and the back target both depend on whether Etape.IDBdPorcSite starts with
 * "99". Such sites count this page as step 3 and go back to the certificate page, while others
 * count it as step 2 and go back to the location page. Choosing runs EnregistrerAsync and moves on
 * to the loaded animals page only when it returns true. AvantEnregistrementEtape copies the
 * selection onto Etape, and ApresEnregistrementEtapeAsync records it in the history.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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

namespace Demat.ViewModel.ViewModels.Transporteur.Chargement
{
    public class OperateurTransportViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
        public int NumeroEtapeDechargement { get; set; }
        public int NumeroEtapeChargement { get; set; } = 2;

        #region Attributs
        /// <summary>
        /// The operator that was on the step when the page opened. It is re-added to the results
        /// and reselected whenever the search text is cleared.
        /// </summary>
        private GroupementAffiche _operateurTransportInitial = null;
        private string _critereRecherche;
        private bool _rechercheLanceeSansResultat = false;
        private IList<GroupementAffiche> _operateursTransportRecherches;
        private GroupementAffiche _operateurTransportSelectionne = null;
        private IList<GroupementAffiche> _operateursTransportHistorique;
        #endregion

        #region Proprietes
        public string CritereRecherche
        {
            get { return _critereRecherche; }
            set
            {
                // Only a real change reacts. Clearing the text empties the results and restores
                // the initial operator as the selection, and any change hides the no-result notice
                // until the next search.
                if (Set(ref _critereRecherche, value, false))
                {
                    if (string.IsNullOrWhiteSpace(CritereRecherche))
                    {
                        OperateursTransportRecherches.Clear();
                        ChargerOperateurTransportInitial();
                    }
                    RechercheLanceeSansResultat = false;
                }
            }
        }

        public bool RechercheLanceeSansResultat
        {
            get { return _rechercheLanceeSansResultat; }
            set { Set(ref _rechercheLanceeSansResultat, value, false); }
        }

        public IList<GroupementAffiche> OperateursTransportRecherches
        {
            get
            {
                return _operateursTransportRecherches;
            }
            set
            {
                Set(ref _operateursTransportRecherches, value, false);
            }
        }

        public GroupementAffiche OperateurTransportSelectionne
        {
            get
            {
                return _operateurTransportSelectionne;
            }
            set
            {
                // The selection drives SaisieValide, which is true only while an operator is
                // selected.
                if (Set(ref _operateurTransportSelectionne, value, false))
                {
                    ControlerValiditeSaisie();
                }
            }
        }

        public IList<GroupementAffiche> OperateursTransportHistorique
        {
            get
            {
                return _operateursTransportHistorique;
            }
            set
            {
                Set(ref _operateursTransportHistorique, value, false);
            }
        }
        public TypeEtape TypeEtape { get; set; }

        #endregion

        #region Commands
        public ICommand RechercherOperateurTransportCommand { get; }

        public ICommand SelectionnerOperateurTransportCommand { get; }
        #endregion

        public OperateurTransportViewModel()
            : base()
        {
            RechercherOperateurTransportCommand = new RelayCommand(() => RechercherOperateurTransportAsync());
            SelectionnerOperateurTransportCommand = new RelayCommand(async () => { if (await EnregistrerAsync()) { AllerPageSuivanteAsync(); } });
        }

        async public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // Started here and awaited at the end, so the history load runs while the step's own
            // operator is fetched.
            Task<IList<IGroupementHistorique>> operateurTransportHistoriques =
                BusinessServices.GroupementHistoriqueService.GetRecentsItemsAsync();
            // With an empty site ID neither branch runs, so NumeroEtapeChargement keeps its
            // previous value and UpdateNumeroEtape is not called.
            if (!string.IsNullOrEmpty(Etape.IDBdPorcSite))
            {
                if (Etape.IDBdPorcSite.StartsWith("99", System.StringComparison.Ordinal))
                {
                    NumeroEtapeChargement = 3;
                    UpdateNumeroEtape(TypeEtape, true);

                }
                else
                {
                    NumeroEtapeChargement = 2;
                    UpdateNumeroEtape(TypeEtape, false);
                }
            }
            // The collection is created before CritereRecherche is reset, because clearing the
            // text calls Clear on it. _operateurTransportInitial is nulled first so that this
            // reset cannot restore the operator from an earlier step.
            SaisieValide = false;
            _operateurTransportInitial = null;
            OperateurTransportSelectionne = null;
            OperateursTransportRecherches = new System.Collections.ObjectModel.ObservableCollection<GroupementAffiche>();
            CritereRecherche = string.Empty;

            // Rechercher le groupement correspondant a l etape
            if (Etape != null && Etape.IDOperateurTransport != null)
            {
                IGroupement operateurTransport = await BusinessServices.GroupementService.GetByIDAsync(Etape.IDOperateurTransport.Value);
                _operateurTransportInitial = new GroupementAffiche(operateurTransport);
                ChargerOperateurTransportInitial();
            }

            ControlerValiditeSaisie();

            OperateursTransportHistorique = GroupementAffiche.CreerListe(await operateurTransportHistoriques);
        }

        private void ControlerValiditeSaisie()
        {
            SaisieValide = OperateurTransportSelectionne != null;
        }

        /// <summary>
        /// Adds the initial operator to the results and selects it, which also makes SaisieValide
        /// true. With no initial operator nothing changes.
        /// </summary>
        private void ChargerOperateurTransportInitial()
        {
            if (_operateurTransportInitial != null)
            {
                OperateurTransportSelectionne = _operateurTransportInitial;
                OperateursTransportRecherches.Add(OperateurTransportSelectionne);
            }
        }

        /// <summary>
        /// Searches on the trimmed text. More than 25 matches only shows an info message and leaves
        /// the current results and selection untouched: 26 matches shows the message, while 25 are
        /// listed. Otherwise the list is replaced, the no-result notice is set when the list is
        /// empty, and the selection is cleared so the driver must pick again.
        /// </summary>
        private async void RechercherOperateurTransportAsync()
        {
            IList<IGroupement> operateurTransports = await BusinessServices.GroupementService.FindByNomCommuneAsync(CritereRecherche.Trim());
            if (operateurTransports.Count > 25)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Resources.RechercheTropGrande, 25), Resources.ResultatRecherche);
            }
            else
            {
                OperateursTransportRecherches = new System.Collections.ObjectModel.ObservableCollection<GroupementAffiche>(GroupementAffiche.CreerListe(operateurTransports));
                RechercheLanceeSansResultat = (OperateursTransportRecherches.Count == 0);
                OperateurTransportSelectionne = null;
            }
        }

        protected override bool AvantEnregistrementEtape()
        {
            // Copies the selected operator's ID and its two driver flags onto the step.
            Etape.IDOperateurTransport = OperateurTransportSelectionne?.ID;
            Etape.InterdictionChauffeur = (OperateurTransportSelectionne?.InterdictionChauffeur).Value;
            Etape.SaisieDchChauffeur = (OperateurTransportSelectionne?.SaisieDchChauffeur).Value;
            return true;
        }

        async protected override Task<bool> ApresEnregistrementEtapeAsync()
        {
            // Saves a history entry for the chosen operator, creating one with its ID when none is
            // found. With no operator on the step nothing is saved.
            if (Etape.IDOperateurTransport != null)
            {
                IGroupementHistorique groupementHistorique = await BusinessServices.GroupementHistoriqueService.FindByIDGroupementAsync(Etape.IDOperateurTransport.Value);
                if (groupementHistorique == null)
                {
                    groupementHistorique = BusinessServices.GroupementHistoriqueService.CreateObject();
                    groupementHistorique.IDGroupement = Etape.IDOperateurTransport.Value;
                }

                await BusinessServices.GroupementHistoriqueService.SaveAsync(groupementHistorique);
            }
            return true;
        }

        protected override void AllerPagePrecedente()
        {
            // Mirrors the step numbering in OnViewOpened. Sites starting with "99" return to the
            // certificate page, and all other sites, including an empty ID, return to the location
            // page.
            if (!string.IsNullOrEmpty(Etape.IDBdPorcSite))
            {
                if (Etape.IDBdPorcSite.StartsWith("99", System.StringComparison.Ordinal))
                {
                    NavigationService.Navigate(typeof(ICertificatTracesChauffeurView), false, Tournee, Etape);
                }
                else
                {
                    NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, Etape);
                }
            }
            else
            {
                NavigationService.Navigate(typeof(ILieuEtapeView), false, Tournee, Etape);
            }
        }

        protected override void AllerPageSuivanteAsync()
        {
            NavigationService.Navigate(typeof(IAnimauxChargementView), false, Tournee, Etape);
        }
    }
}
