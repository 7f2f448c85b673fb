/*
 * Runs the BonEnlevement step where the user picks an abattoir or marks it unknown. When the view
 * opens it resets its state and starts loading recent history. It then loads the abattoir already
 * recorded on the BonEnlevement and shows it as the selection, and fills the history list last. A
 * text search replaces the result list unless it returns more than 25 matches. The selection and
 * the AbattoirInconnu flag both feed ControlerValiditeSaisie, which sets SaisieValide. Before a
 * save the choice is written onto the BonEnlevement, and after a save the chosen abattoir gets a
 * history record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Navigation;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class AbattoirViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        public int NumeroEtapeBETransfert { get; }

        /// <summary>
        /// Fixed at 2 and read-only, so every instance reports the same step number.
        /// </summary>
        public int NumeroEtapeBEAbattoir { get; } = 2;

        /// <summary>
        /// Holds the abattoir that was recorded on the BonEnlevement when the view opened.
        /// ChargerAbattoirInitial restores it whenever the search text is emptied.
        /// </summary>
        AbattoirAffiche _abattoirAfficheInitial;

        string _critereRecherche;
        public string CritereRecherche
        {
            get
            {
                return this._critereRecherche;
            }

            set
            {
                // The block below runs only when the value actually changes, because Set returns
                // false for an equal value. Any change also hides the no-result state until the
                // next search runs.
                if (base.Set<string>(ref this._critereRecherche, value, false, "CritereRecherche"))
                {
                    if (string.IsNullOrWhiteSpace(this.CritereRecherche))
                    {
                        AbattoirsAffichesRecherches.Clear();
                        ChargerAbattoirInitial();
                    }

                    this.RechercheLanceeSansResultat = false;
                }
            }
        }

        bool _rechercheLanceeSansResultat;
        public bool RechercheLanceeSansResultat
        {
            get
            {
                return this._rechercheLanceeSansResultat;
            }

            set
            {
                base.Set<bool>(ref this._rechercheLanceeSansResultat, value, false, "RechercheLanceeSansResultat");
            }
        }

        IList<AbattoirAffiche> _abattoirsAffichesRecherches;
        public IList<AbattoirAffiche> AbattoirsAffichesRecherches
        {
            get
            {
                return this._abattoirsAffichesRecherches;
            }

            set
            {
                base.Set<IList<AbattoirAffiche>>(ref this._abattoirsAffichesRecherches, value, false, "AbattoirsAffichesRecherches");
            }
        }

        AbattoirAffiche _abattoirAfficheSelectionne;
        public AbattoirAffiche AbattoirAfficheSelectionne
        {
            get
            {
                return this._abattoirAfficheSelectionne;
            }

            set
            {
                if (base.Set<AbattoirAffiche>(ref this._abattoirAfficheSelectionne, value, false, "AbattoirAfficheSelectionne"))
                {
                    // A non-null pick clears the unknown flag. Setting null leaves the flag as it
                    // is, and validity is re-evaluated in both cases.
                    if (this.AbattoirAfficheSelectionne != null)
                    {
                        AbattoirInconnu = false;
                    }

                    ControlerValiditeSaisie();
                }
            }
        }

        IList<AbattoirAffiche> _abattoirsAffichesHistorique;
        public IList<AbattoirAffiche> AbattoirsAffichesHistorique
        {
            get
            {
                return this._abattoirsAffichesHistorique;
            }

            set
            {
                base.Set<IList<AbattoirAffiche>>(ref this._abattoirsAffichesHistorique, value, false, "AbattoirsAffichesHistorique");
            }
        }

        bool? _abattoirInconnu;
        public bool? AbattoirInconnu
        {
            get
            {
                return this._abattoirInconnu;
            }

            set
            {
                if (base.Set<bool?>(ref this._abattoirInconnu, value, false, "AbattoirInconnu"))
                {
                    // Only true clears the selection; false or null keeps it. The selection setter
                    // touches this flag only for a non-null value, and Set ignores unchanged
                    // values, so the two setters cannot loop. Example: with abattoir X selected,
                    // setting true makes the selection null, and SaisieValide stays true through
                    // the flag.
                    if (this.AbattoirInconnu.HasValue)
                    {
                        if (this.AbattoirInconnu.Value)
                        {
                            this.AbattoirAfficheSelectionne = null;
                        }
                    }

                    ControlerValiditeSaisie();
                }
            }
        }

        public AbattoirViewModel()
        {
            this.NextButtonCommand = new RelayCommand(() => this.AllerPageSuivanteAsync());
            this.RechercherAbattoirCommand = new RelayCommand(() => this.RechercherAbattoirAsync());
            // Moves on only when the save succeeds, setting the shared base flag first.
            this.SelectionnerAbattoirCommand = new RelayCommand(async () =>
            {
                if (await EnregistrerAsync())
                {
                    DematViewModelBase._abattoirInconnuG = true;
                    AllerPageSuivanteAsync();
                }
            });
        }

        override async public void OnViewOpened(IView view)
        {
            // The history query starts before the other awaits so it runs alongside the abattoir
            // lookup. It is awaited at the very end.
            Task<IList<IAbattoirHistorique>> abattoirsHistoriqueTask = BusinessServices.AbattoirHistoriqueService.GetRecentsItemsAsync();

            base.OnViewOpened(view);

            this.SaisieValide = false;

            // The initial abattoir is nulled before CritereRecherche is emptied. If the old text
            // was non-empty, the setter clears the new list and calls ChargerAbattoirInitial,
            // which then adds nothing. The list must already be assigned here because that setter
            // calls Clear on it.
            this._abattoirAfficheInitial = null;
            this.AbattoirAfficheSelectionne = null;
            this.AbattoirsAffichesRecherches = new ObservableCollection<AbattoirAffiche>();
            this.CritereRecherche = string.Empty;
            // If the note says the site is unknown, this also clears the selection just reset
            // above.
            this.AbattoirInconnu = this.BonEnlevement.SiteDechargementInconnu;

            if (this.BonEnlevement.IDSiteDechargement != null)
            {
                IAbattoir abat = await BusinessServices.AbattoirService.GetByIDAsync(this.BonEnlevement.IDSiteDechargement.Value);

                // A missing abattoir leaves the selection null, so only the unknown flag can make
                // the entry valid.
                if (abat != null)
                {
                    this._abattoirAfficheInitial = new AbattoirAffiche(abat);
                    // Adding it to the result list makes the preselected abattoir visible and
                    // selectable.
                    ChargerAbattoirInitial();
                }
            }

            // Validity is set before the history is awaited, so a slow history load does not hold
            // it back.
            this.ControlerValiditeSaisie();

            IList<IAbattoirHistorique> abattoirHistoriquesList = await abattoirsHistoriqueTask;
            this.AbattoirsAffichesHistorique = AbattoirAffiche.CreerListe(abattoirHistoriquesList);
        }

        void ControlerValiditeSaisie()
        {
            // A null AbattoirInconnu counts as false here.
            this.SaisieValide = this.AbattoirAfficheSelectionne != null || (this.AbattoirInconnu.HasValue && this.AbattoirInconnu.Value);
        }

        void ChargerAbattoirInitial()
        {
            if (this._abattoirAfficheInitial != null)
            {
                this.AbattoirAfficheSelectionne = this._abattoirAfficheInitial;
                this.AbattoirsAffichesRecherches.Add(this.AbattoirAfficheSelectionne);
            }
        }

        public ICommand RechercherAbattoirCommand { get; private set; }
        public ICommand SelectionnerAbattoirCommand { get; private set; }

        async private void RechercherAbattoirAsync()
        {
            IList<IAbattoir> resultat = await BusinessServices.AbattoirService.FindByNomCommuneNumeroDepartementAsync(this.CritereRecherche.Trim());

            // With more than 25 matches only a message is shown; the previous results and
            // selection stay as they were.
            if (resultat.Count > 25)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(string.Format(Resources.RechercheTropGrande, 25), Resources.ResultatRecherche);
            }
            else
            {
                this.AbattoirsAffichesRecherches = new ObservableCollection<AbattoirAffiche>(AbattoirAffiche.CreerListe(resultat));
                this.RechercheLanceeSansResultat = this.AbattoirsAffichesRecherches.Count == 0;
                // Each new result list starts with no selection, which sends SaisieValide back to
                // the unknown flag.
                this.AbattoirAfficheSelectionne = null;
            }
        }
        
        override protected void AvantEnregistrementBonEnlevement()
        {
            // An empty selection saves a null ID and marks the site unknown, whatever
            // AbattoirInconnu holds.
            this.BonEnlevement.IDSiteDechargement = this.AbattoirAfficheSelectionne?.ID;
            this.BonEnlevement.SiteDechargementInconnu = this.AbattoirAfficheSelectionne == null;
        }

        async override protected Task ApresEnregistrementBonEnlevementAsync()
        {
            // An existing history entry for the abattoir is reused, otherwise a new one is
            // created. It is saved in both cases, so there is at most one entry per abattoir from
            // this path.
            if (this.BonEnlevement.IDSiteDechargement != null)
            {
                IAbattoirHistorique abattoirHistorique = await BusinessServices.AbattoirHistoriqueService.FindByIDAbattoirAsync(this.BonEnlevement.IDSiteDechargement.Value);

                if (abattoirHistorique == null)
                {
                    abattoirHistorique = BusinessServices.AbattoirHistoriqueService.CreateObject();
                    abattoirHistorique.IDAbattoir = this.BonEnlevement.IDSiteDechargement.Value;
                }

                await BusinessServices.AbattoirHistoriqueService.SaveAsync(abattoirHistorique);
            }
        }

        async override protected void AllerPagePrecedente()
        {
            // A Chauffeur returns to the animal loading screen, whose tournee is found through the
            // loading step of this BonEnlevement. Other profiles return to the owner site screen.
            if (BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Chauffeur)
            {
                IEtape etape = await BusinessServices.EtapeService.FindEtapeChargementByBonEnlevementAsync(BonEnlevement.ID);
                ITournee tournee = await ((ITourneeService) BusinessServices.TourneeService).GetByIDAsync(etape.IDTournee);

                this.NavigationService.Navigate(typeof(IAnimauxChargementView), false, tournee, etape);
            }            
            else
            {
                this.NavigationService.Navigate(typeof(ISiteProprietaireView), false, this.SiteChargement, this.BonEnlevement, false);
            }
        }

        override protected void AllerPageSuivanteAsync()
        {
            // Next always leads to the IGroupementView, passing along the same SiteChargement and
            // BonEnlevement.
            this.NavigationService.Navigate(typeof(IGroupementView), false, this.SiteChargement, this.BonEnlevement);
        }
    }
}
