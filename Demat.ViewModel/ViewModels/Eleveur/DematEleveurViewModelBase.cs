namespace Demat.ViewModel.ViewModels.Eleveur
{
  using System;
  using System.Threading.Tasks;
  using Business.BusinessObject.Interface;
  using Business.BusinessService;
  using Valderel.Core.Exceptions;
  using Valderel.Core.Navigation;
  using Interfaces;
  using Properties;
  using Demat.Business.BusinessService.Interface;


  /// <summary>
  /// Class DematEleveurViewModelBase.
  /// </summary>
  public abstract class DematEleveurViewModelBase
      : DematViewModelBase
  {
    /// <summary>
    /// The nombre total etapes be transfert
    /// </summary>
    private const int NombreTotalEtapesBETransfert = 11;

    /// <summary>
    /// Total steps for a slaughterhouse slip depends on the profile: a driver sees the transfer
    /// total (11), a loading site sees 12.
    /// </summary>
    private int NombreTotalEtapesBEAbattoir
    {
      get { return ProfilChauffeur ? NombreTotalEtapesBETransfert : 12; }
    }

    /// <summary>
    /// Gets or sets the site chargement.
    /// </summary>
    /// <value>The site chargement.</value>
    public ISiteChargement SiteChargement
    {
      get { return this._siteChargement; }
      set
      {
        this.Set(ref this._siteChargement, value);
      }
    }

    /// <summary>
    /// Gets or sets the bon enlevement.
    /// </summary>
    /// <value>The bon enlevement.</value>
    public IBonEnlevement BonEnlevement
    {
      get { return this._bonEnlevement; }
      set
      {
        this.Set(ref this._bonEnlevement, value);
      }
    }

    /// <summary>
    /// Permet de definir si la vue est ouverte dans le cadre de la sasie ou dans le cadre de la correction
    /// </summary>
    protected bool _bonEnlevementAEnregistrer = true;

    /// <summary>
    /// Permet de snoir si le compte est un compte chauffeur
    /// </summary>
    public bool ProfilChauffeur
    {
      get
      {
        return BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Chauffeur;
      }
    }

    /// <summary>
    /// The siteChargement.
    /// </summary>
    private ISiteChargement _siteChargement;

    /// <summary>
        /// The bonEnlevement.
        /// </summary>
    private IBonEnlevement _bonEnlevement;

    /// <summary>
    /// Initializes a new instance of the <see cref="DematEleveurViewModelBase" /> class.
    /// </summary>
    public DematEleveurViewModelBase() : base()
    {
      // Going home only happens after the confirmation step reports the slip as saved; otherwise
      // the user stays on the current screen.
      AccueilCommand = new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
      {
        bool aEteEnregistre = await DemanderConfirmationEnregistrementAsync();

        if (aEteEnregistre)
        {

          // Si on est sur un site de chargement
          if (!ProfilChauffeur)
          {
            // Au lieu de revenir en liste des sites on revient en ecran d'accueil du site
            NavigationService.Navigate(typeof(IHomeSiteView), false, SiteChargement);
          }
          else
          {
            // On est sur le profil chauffeur, on retourne en accueil chauffeur
            NavigationService.Navigate(typeof(IHomeChauffeurView), false, false);
          }
        }
      });
    }

    /// <summary>
    /// Appelée lorsque la vue est affichée à l'utilisateur
    /// </summary>
    /// <param name="view"></param>
    public override void OnViewOpened(IView view)
    {
      base.OnViewOpened(view);

      // No type is passed here, so the step number is only shown once BonEnlevement is set; with a
      // null slip the method returns without touching NumeroEtape.
      this.UpdateNumeroEtape(default(TypeBonEnlevement?), false);
    }
    /// <summary>
    /// Permet d'enregistrer les données
    /// </summary>
    /// <returns></returns>
    protected override async Task<bool> EnregistrerAsync()
    {
      // On vérifie qu'une sauvegarde n'est pas en cours afin d'empêcher des clicks multiples des boutons d'enregistrement
      if (this._enregistrementEnCours)
      {
        return false;
      }

      this._enregistrementEnCours = true;

      // Avant de saisir le code eleveur, on s'assure que le bon d enlevement selectionne n'est pas Null
      this.AvantVerificationNulliteBonEnlevement();

      // The busy flag is reset by hand here because this return comes before the try block whose
      // finally would reset it.
      if (this.BonEnlevement == null)
      {
        await MessageService.Instance.DisplayInfoMessageAsync(Resources.BonEnlevementInexistant, Resources.Erreur);
        this._enregistrementEnCours = false;
        return false;
      }

      // Hook order is fixed: synchronous before-hook, async before-hook, save, synchronous
      // after-hook, async after-hook. A BusinessException from any of them is shown to the user
      // and stops the remaining steps.
      try
      {
        this.AvantEnregistrementBonEnlevement();
        await this.AvantEnregistrementBonEnlevementAsync();

        // When this flag is false, the hooks still run but the slip is not saved through the
        // service.
        if (this._bonEnlevementAEnregistrer)
        {
          await BusinessServices.BonEnlevementService.SaveAsync(this.BonEnlevement);
        }

        this.ApresEnregistrementBonEnlevement();
        await this.ApresEnregistrementBonEnlevementAsync();

        return true;
      }
      catch (BusinessException be)
      {
        await MessageService.Instance.DisplayInfoMessageAsync(be.Message, Resources.Erreur);
        return false;
      }
      finally
      {
        this._enregistrementEnCours = false;
      }
    }
    /// <summary>
    /// Méthode appelée avant de vérifier que le bon est non null avant de sauvegarder, pour exécuter du code préalable à la vérification
    /// (par exemple, créer un bon dans le contexte de la correction)
    /// </summary>
    protected virtual void AvantVerificationNulliteBonEnlevement()
    {

    }
  

    /// <summary>
    /// Méthode appelée avant l'enregistrement du bonEnlevement
    /// </summary>
    protected virtual void AvantEnregistrementBonEnlevement()
    {

    }

    /// <summary>
    /// Méthode appelée avant l'enregistrement asynchrone du bonEnlevement
    /// </summary>
    protected virtual Task AvantEnregistrementBonEnlevementAsync()
    {
      return Task.FromResult(true);
    }

    /// <summary>
    /// Méthode appelée après l'enregistrement du bonEnlevement
    /// </summary>
    protected virtual void ApresEnregistrementBonEnlevement()
    {

    }

    /// <summary>
    /// Méthode appelée après l'enregistrement asynchrone du bonEnlevement
    /// </summary>
    protected virtual Task ApresEnregistrementBonEnlevementAsync()
    {
      return Task.FromResult(true);
    }

    /// <summary>
    /// Méthode permettant de mettre à jour l'étape courante en cours en fonction du bon d'enlèvement, du type de saisie de vue et de la présence de certificat concernant l'enlèvement
    /// </summary>
    /// <param name="typeBon">Le type du bon d'enlèvement</param>
    /// <param name="hasCert">Flag permettant de savoir si un certificat est associé à l'enlèvement</param>
    protected void UpdateNumeroEtape(TypeBonEnlevement? typeBon = null, bool hasCert = false)
    {
      // Only view models that implement the step interface show a step number; for the others this
      // method does nothing.
      var vm = this as ISaisieEtapeBonEnlevementViewModel;
      if (vm != null)
      {
        TypeBonEnlevement typeBonEnlevement;
        // The type of the current slip wins over the typeBon argument; the argument is used only
        // when there is no slip.
        if (this.BonEnlevement != null)
        {
          typeBonEnlevement = this.BonEnlevement.TypeBonEnlevement;
        }
        else if (typeBon.HasValue)
        {
          typeBonEnlevement = typeBon.Value;
        }
        else
        {
          return;
        }

        int etapeTotale;
        int etapeCourante;

        if (typeBonEnlevement == TypeBonEnlevement.Abattoir)
        {
          etapeTotale = this.NombreTotalEtapesBEAbattoir;
          etapeCourante = vm.NumeroEtapeBEAbattoir;
        }
        else
        {
          etapeTotale = NombreTotalEtapesBETransfert;
          etapeCourante = vm.NumeroEtapeBETransfert;
        }

        // A certificate adds one step before the current one, so both numbers shift. For example,
        // step 3 of 11 becomes 4 of 12.
        if (hasCert)
        {
          etapeTotale++;
          etapeCourante++;
        }

        // A step number of 0 or less leaves NumeroEtape unchanged, so a view model can opt out of
        // showing a step.
        if (etapeCourante > 0)
        {
          this.NumeroEtape = String.Format(Resources.Etape, etapeCourante, etapeTotale);
        }
        
      }
    }
  }
}
