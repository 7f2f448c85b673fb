namespace Demat.ViewModel.ViewModels.Eleveur
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using System.Windows.Input;
  using Business.BusinessObject.Interface;
  using Business.BusinessService;
  using Valderel.Core.Navigation;
  using Objects;
  using GalaSoft.MvvmLight.Command;
  using Properties;


  /// <summary>
  /// Class DetailBonViewModel.
  /// </summary>
  public class DetailBonViewModel
      : DematEleveurViewModelBase
  {
    /// <summary>
    /// The bonsEnlevement.
    /// </summary>
    private IList<IBonEnlevement> _bonsEnlevement;

    /// <summary>
    /// The titrePage.
    /// </summary>
    private string _titrePage;

    /// <summary>
    /// The bonsEnlevementAbattoirAffiches.
    /// </summary>
    private IList<DetailBonEnlevement> _bonsEnlevementAbattoirAffiches;

    /// <summary>
    /// The bonsEnlevementTransfertAffiches.
    /// </summary>
    private IList<DetailBonEnlevement> _bonsEnlevementTransfertAffiches;

    /// <summary>
    /// Gets or sets the état bon enlevement.
    /// </summary>
    /// <value>The état bon enlevement.</value>
    public EtatBonEnlevement EtatBonEnlevement { get; set; }

    /// <summary>
    /// Gets or sets the titre page.
    /// </summary>
    /// <value>The titre page.</value>
    public string TitrePage
    {
      get { return this._titrePage; }
      set
      {
        this.Set(ref this._titrePage, value);
      }
    }

    /// <summary>
    /// Gets or sets the bon enlèvement abattoir affichés.
    /// </summary>
    /// <value>The bon enlèvement abattoir affichés.</value>
    public IList<DetailBonEnlevement> BonsEnlevementAbattoirAffiches
    {
      get { return this._bonsEnlevementAbattoirAffiches; }
      set
      {
        this.Set(ref this._bonsEnlevementAbattoirAffiches, value);
      }
    }

    /// <summary>
    /// Gets or sets the bon enlèvement transfert affichés.
    /// </summary>
    /// <value>The bon enlèvement transfert affichés.</value>
    public IList<DetailBonEnlevement> BonsEnlevementTransfertAffiches
    {
      get { return this._bonsEnlevementTransfertAffiches; }
      set
      {
        this.Set(ref this._bonsEnlevementTransfertAffiches, value);
      }
    }

    /// <summary>
    /// Gets the selectionner bon enlevement command.
    /// </summary>
    /// <value>The selectionner bon enlevement command.</value>
    public ICommand SelectionnerBonEnlevementCommand { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DetailBonViewModel" /> class.
    /// </summary>
    public DetailBonViewModel() : base()
    {
      // The command passes the tapped display item; the matching slip is looked up again in the
      // loaded list.
      this.SelectionnerBonEnlevementCommand = new RelayCommand<DetailBonEnlevement>(async (bon) => await this.SelectionnerBonEnlevementAsync(bon));
    }

    /// <summary>
    /// Appelée lorsque la vue est affichée à l'utilisateur.
    /// </summary>
    /// <param name="view">The view.</param>
    public override async void OnViewOpened(IView view)
    {
      // Both lists are reset before loading so slips from an earlier status do not stay on screen
      // while the new query runs.
      base.OnViewOpened(view);

      this.BonsEnlevementAbattoirAffiches = new List<DetailBonEnlevement>();
      this.BonsEnlevementTransfertAffiches = new List<DetailBonEnlevement>();


      switch (this.EtatBonEnlevement)
      {
        case EtatBonEnlevement.Annonce:
          this.TitrePage = Resources.DetailBonsEnlevementACompleter;
          break;
        case EtatBonEnlevement.EnCreation:
          this.TitrePage = Resources.DetailBonsEnlevementEnCoursSaisie;
          break;
        case EtatBonEnlevement.Envoye:
          this.TitrePage = Resources.DetailBonsEnlevementEnvoyes;
          break;
        case EtatBonEnlevement.ICAACompleter:
          this.TitrePage = Resources.DetailBonsEnlevementICAACompleter;
          break;
        default:
          this.TitrePage = string.Empty;
          break;
      }

      // Récupération des bons pour ce site
      this._bonsEnlevement = await BusinessServices.BonEnlevementService.FindBySiteAndEtatAsync(this.SiteChargement.ID, this.EtatBonEnlevement);

      // Bons de type ABATTOIR
      this.BonsEnlevementAbattoirAffiches = await
               DetailBonEnlevement.CreerListeAsync(this._bonsEnlevement.Where(b => b.TypeBonEnlevement == TypeBonEnlevement.Abattoir).ToList(), this.SiteChargement, false);

      // Bons de type TRANSFERT
      this.BonsEnlevementTransfertAffiches = await
               DetailBonEnlevement.CreerListeAsync(this._bonsEnlevement.Where(b => b.TypeBonEnlevement == TypeBonEnlevement.Transfert).ToList(), this.SiteChargement, false);
    }

    /// <summary>
    /// Permet de retourner à la page précédente
    /// </summary>
    protected override void AllerPagePrecedente()
    {
      // Going back always returns to the site home screen, whatever status was being listed.
      this.NavigationService.Navigate(typeof(IHomeSiteView), false, this.SiteChargement);
    }

    /// <summary>
    /// Sélection d'un bon d'enlèvement et navigation vers la page suivante
    /// </summary>
    /// <param name="detailBonEnlevement">The detail bon enlevement.</param>
    private async Task SelectionnerBonEnlevementAsync(DetailBonEnlevement detailBonEnlevement)
    {

      // The tapped item is matched by ID against the slips loaded in OnViewOpened; if the list has
      // changed and the slip is gone, an error message is shown instead of navigating.
      var bonEnlevement = this._bonsEnlevement.FirstOrDefault(b => b.ID == detailBonEnlevement.ID);

      if (bonEnlevement == null)
      {
        await MessageService.Instance.DisplayInfoMessageAsync(Resources.BonEnlevementInexistant, Resources.Erreur);
        return;
      }

      // The target screen depends on the listed status. Slips being entered resume at the step
      // that follows type selection; slaughterhouse and transfer slips take different routes.
      if (this.EtatBonEnlevement == EtatBonEnlevement.EnCreation)
      {
        // A slip being entered whose type is neither slaughterhouse nor transfer causes no
        // navigation.
        if (bonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Abattoir)
        {
          NavigationService.Navigate(typeof(ISiteProprietaireView), false, this.SiteChargement, bonEnlevement, true);
        }
        else if (bonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Transfert)
        {
          NavigationService.Navigate(typeof(ISiteDechargementView), false, this.SiteChargement, bonEnlevement);
        }
      }
      else if (this.EtatBonEnlevement == EtatBonEnlevement.Annonce)
      {
        // Slips to complete and sent slips both open the animal count screen.
        NavigationService.Navigate(typeof(INombreAnimauxView), false, this.SiteChargement, bonEnlevement);
      }
      else if (this.EtatBonEnlevement == EtatBonEnlevement.ICAACompleter)
      {
        NavigationService.Navigate(typeof(IICAView), false, this.SiteChargement, bonEnlevement);
      }
      else if (this.EtatBonEnlevement == EtatBonEnlevement.Envoye)
      {
        NavigationService.Navigate(typeof(INombreAnimauxView), false, this.SiteChargement, bonEnlevement);
      }
      else
      {
        // Any other status opens the summary screen.
        NavigationService.Navigate(typeof(IRecapitulatifView), false, this.SiteChargement, bonEnlevement);
      }
    }
  }
}
