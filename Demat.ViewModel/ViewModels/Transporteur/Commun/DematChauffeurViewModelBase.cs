/*
 * Shared base for driver screens that edit one step of a tour. It holds the current Tournee and
 * Etape and offers an AccueilCommand that returns to the main menu after a save confirmation.
 * EnregistrerAsync runs a fixed pipeline: a pre-check hook, null checks, before-save hooks,
 * EtapeService.SaveAsync, then after-save hooks. Derived classes shape saving by overriding the
 * virtual hooks. Screens that implement ISaisieEtapeTourneeViewModel get a step-progress label,
 * formatted from Resources.Etape, when they open.
 */
namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    using System.Threading.Tasks;
    using static Demat.Business.BusinessService.BusinessServices;
    using Demat.Business.BusinessService.Interface;
    using Demat.ViewModel.Interfaces;
    using Valderel.Core.Exceptions;
    using Business.BusinessObject.Interface;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Valderel.Core.Navigation;
    using Properties;


    public abstract class DematChauffeurViewModelBase : DematViewModelBase
    {
        #region const

        /// <summary>
        /// Number of stages for a loading step, before the extra one that is added when hasCert is
        /// true.
        /// </summary>
        private const int NombreTotalEtapesChargement = 4;

        #endregion const

        #region Fields

        private ITournee _tournee;

        private IEtape _etape;

        #endregion Fields


        #region Properties

        public ITournee Tournee
        {
            get
            {
                return _tournee;
            }
            set
            {
                this.Set(() => this.Tournee, ref this._tournee, value);
            }
        }

        public IEtape Etape
        {
            get
            {
                return _etape;
            }
            set
            {
                this.Set(() => this.Etape, ref this._etape, value);
            }
        }

        #endregion Properties

        #region Constructors

        public DematChauffeurViewModelBase()
        {
            // Navigation to the main menu happens only when
            // DemanderConfirmationEnregistrementAsync returns true, so a refusal keeps the user on
            // the current screen.
            this.AccueilCommand = new RelayCommand(async () =>
            {
                if (await this.DemanderConfirmationEnregistrementAsync())
                {
                    this.NavigationService.Navigate(typeof(IMenuPrincipalChauffeurView), false, this.Tournee);
                }
            });
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The unloading total is mutable because UpdateNumeroEtape resets it to 3 on every call
        /// and raises it to 5 for a CMD site.
        /// </summary>
        private int NombreTotalEtapesDechargement = 3;       

        #endregion Properties

        #region Methods

        public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            // Called with no arguments, so the label is computed here only when Etape is already
            // set.
            this.UpdateNumeroEtape();
        }

        protected override async Task<bool> EnregistrerAsync()
        {
            // Re-entrance guard: a second call made while a save is running returns false at once
            // instead of saving twice.
            if (this._enregistrementEnCours)
                return false;

            this._enregistrementEnCours = true;

            try
            {
                // Runs before the null checks, so an override can load or assign Tournee and Etape
                // first.
                await AvantVerificationNulliteAsync();
                if (this.Tournee == null)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(Resources.TourneeInexistante, Resources.Erreur);
                    return false;
                }

                if (this.Etape == null)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync(Resources.EtapeInexistante, Resources.Erreur);
                    return false;
                }

                try
                {
                    var sauvegardeDemandee = true;

                    // The || short-circuits, so when the synchronous hook refuses, the async one
                    // is never called; either refusal skips the save.
                    if (!AvantEnregistrementEtape() || !await AvantEnregistrementEtapeAsync())
                        sauvegardeDemandee = false;

                    if (sauvegardeDemandee)
                    {
                        await EtapeService.SaveAsync(this.Etape);

                        // The step is already saved at this point, so a refusing after-hook only
                        // turns the returned value to false and does not undo the save.
                        if (!ApresEnregistrementEtape() || !await ApresEnregistrementEtapeAsync())
                            sauvegardeDemandee = false;
                    }

                    return sauvegardeDemandee;
                }
                catch (BusinessException ex)
                {
                    // A BusinessException is shown to the user and the method falls through to
                    // return false; other exceptions propagate.
                    await MessageService.Instance.DisplayInfoMessageAsync(ex.Message, Resources.Erreur);
                }
            }
            finally
            {
                // Reset in finally so that an exception or an early return cannot leave the guard
                // set and block later saves.
                this._enregistrementEnCours = false;
            }

            return false;
        }

        /// <summary>
        /// The default hooks do nothing and return true, so a pipeline with no overrides simply
        /// saves the step.
        /// </summary>
        protected virtual Task AvantVerificationNulliteAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual bool AvantEnregistrementEtape()
        {
            return true;
        }

        protected virtual Task<bool> AvantEnregistrementEtapeAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual bool ApresEnregistrementEtape()
        {
            return true;
        }

        protected virtual Task<bool> ApresEnregistrementEtapeAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Etape.Type takes precedence over the typeEtape argument. If neither is available, or
        /// this is not an ISaisieEtapeTourneeViewModel, NumeroEtape is left as it was.
        /// </summary>
        protected void UpdateNumeroEtape(TypeEtape? typeEtape = null, bool hasCert = false)
        {
            var vm = this as ISaisieEtapeTourneeViewModel;
            if (vm != null)
            {
                TypeEtape typeTypeEtape;
                if (this.Etape != null)
                    typeTypeEtape = this.Etape.Type;
                else if (typeEtape != null)
                    typeTypeEtape = typeEtape.Value;
                else
                    return;

                int numeroEtapeTotale;
                int numeroEtapeCourante;

                if (typeTypeEtape == TypeEtape.Chargement)
                {
                    numeroEtapeTotale = NombreTotalEtapesChargement;
                    numeroEtapeCourante = vm.NumeroEtapeChargement;
                }
                else
                {
                    this.NombreTotalEtapesDechargement = 3;
                    // Any type other than Chargement counts as unloading. Example: a CMD-site step
                    // with hasCert true gives 5 + 1 = 6 total stages.
                    if (this.Etape != null && this.Etape.TypeSite == TypeSite.CMD)
                    {
                        this.NombreTotalEtapesDechargement = 5;
                    }
                    numeroEtapeTotale = this.NombreTotalEtapesDechargement;
                    numeroEtapeCourante = vm.NumeroEtapeDechargement;
                }

                if (hasCert)
                {
                    numeroEtapeTotale++;
                }

                // A current number of 0 or less leaves NumeroEtape untouched. Example: loading
                // with NumeroEtapeChargement 2 and no certificate formats Resources.Etape with 2
                // and 4.
                if (numeroEtapeCourante > 0)
                {
                    this.NumeroEtape = string.Format(Resources.Etape, numeroEtapeCourante, numeroEtapeTotale);
                }
            }
        }


        #endregion Methods
    }
}
