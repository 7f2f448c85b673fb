/*
 * Drives a step where the user states whether the loading site (SiteChargement) is also the owner
 * of the BonEnlevement, or else searches for and picks another owner site. The view has two modes
 * switched by QuestionAffichee: a yes/no question, and a search list with recent history.
 * OnViewOpened rebuilds that state from any existing BonEnlevement. The commands save through
 * EnregistrerAsync and then move on. The overridden hooks create the BonEnlevement when none
 * exists, copy the chosen owner into it, and record a non-loading-site owner in the site history.
 * The shared flags SaisieValide and _modifie tie the input checks to the save prompt shown when
 * leaving.
 */
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessObject;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Demat.Business.BusinessObject.Interface;
using System.Linq;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Utils;
using System;
using System.Windows.Input;
using Demat.Business.WebService;
using Valderel.Core.BusinessObject;
using System.Threading.Tasks;
using Valderel.Core.Exceptions;
using Valderel.Core.Navigation;
using Demat.ViewModel.Interfaces;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class SiteProprietaireViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        #region Fields
        /// <summary>
        /// Owner already stored on an existing BonEnlevement when it differs from the loading site.
        /// It is rebuilt on each opening and put back into the search list whenever the search is
        /// reset or cleared, so it stays preselected.
        /// </summary>
        private SiteElevageAffiche _siteProprietaireInitial = null;
        private string _backButtonText;
        private bool _questionAffichee;
        /// <summary>
        /// Null means no answer yet; true means the loading site is the owner; false means another
        /// owner must be picked from the search.
        /// </summary>
        private bool? _estSiteProprietaire;
        private string _critereRecherche;
        private bool _critereRechercheInvalide;
        private IList<SiteElevageAffiche> _sitesAffichesRecherches;
        private SiteElevageAffiche _siteAfficheSelectionne;
        /// <summary>
        /// Null doubles as the "not loaded yet" marker checked by InitialiserHistoriqueAsync;
        /// OnViewOpened resets it so each opening reloads the recent list.
        /// </summary>
        private IList<SiteElevageAffiche> _sitesAffichesHistorique;
        #endregion

        #region Properties
        /// <summary>
        /// Hides the base member with new and is never assigned here, so it reads 0 through this
        /// type while code using the base type sees the base value.
        /// </summary>
        public new int NumeroEtapeBETransfert { get; }

        public new int NumeroEtapeBEAbattoir { get; } = 1;

        /// <summary>
        /// When true, OnViewOpened always starts in question mode, whatever owner the BonEnlevement
        /// already holds.
        /// </summary>
        public bool IsNextPage { get; set; }

        public string BackButtonText
        {
            get
            {
                return this._backButtonText;
            }

            set
            {
                Set(ref this._backButtonText, value);
            }
        }

        public bool QuestionAffichee
        {
            get
            {
                return this._questionAffichee;
            }

            set
            {
                if (Set(ref this._questionAffichee, value))
                {
                    this.ControlerValiditeSaisie();
                }

                // Recomputed on every assignment, even an unchanged one: Annuler only while the
                // question is shown for a not-yet-created BonEnlevement, Retour otherwise.
                this.BackButtonText = this.QuestionAffichee && BonEnlevement == null ? Properties.Resources.Annuler : Properties.Resources.Retour;
            }
        }

        public bool? EstSiteProprietaire
        {
            get
            {
                return this._estSiteProprietaire;
            }

            set
            {
                if (Set(ref this._estSiteProprietaire, value))
                {
                    // A yes answer drops any search selection because the owner will then be the
                    // loading site itself; _modifie records an unsaved change that
                    // DemanderConfirmationEnregistrementAsync later checks.
                    if (this.EstSiteProprietaire.HasValue && this.EstSiteProprietaire.Value)
                    {
                        this.SiteAfficheSelectionne = null;
                    }

                    this._modifie = true;
                }
            }
        }

        public string CritereRecherche
        {
            get
            {
                return this._critereRecherche;
            }

            set
            {
                if (Set(ref this._critereRecherche, value))
                {
                    // Emptying the criterion empties the results and puts the stored owner back,
                    // so clearing the box restores the initial selection.
                    if (string.IsNullOrWhiteSpace(this.CritereRecherche))
                    {
                        this.SitesAffichesRecherches.Clear();
                        this.ChargerSiteProprietaireInitial();
                    }

                    // Measured on the trimmed text, so "  ABC  " counts 3 against the limit of 30;
                    // the flag is only recomputed when the value actually changes.
                    this.CritereRechercheInvalide = this.CritereRecherche.Trim().Length > this.CritereRechercheMaxLength;
                }
            }
        }

        public bool CritereRechercheInvalide
        {
            get
            {
                return this._critereRechercheInvalide;
            }

            set
            {
                Set(ref this._critereRechercheInvalide, value);
            }
        }

        public IList<SiteElevageAffiche> SitesAffichesRecherches
        {
            get
            {
                return this._sitesAffichesRecherches;
            }

            set
            {
                Set(ref this._sitesAffichesRecherches, value);
            }
        }

        public SiteElevageAffiche SiteAfficheSelectionne
        {
            get
            {
                return this._siteAfficheSelectionne;
            }

            set
            {
                if (Set(ref this._siteAfficheSelectionne, value))
                {
                    this.ControlerValiditeSaisie();
                }
            }
        }

        public IList<SiteElevageAffiche> SitesAffichesHistorique
        {
            get
            {
                return this._sitesAffichesHistorique;
            }

            set
            {
                Set(ref this._sitesAffichesHistorique, value);
            }
        }

        public int CritereRechercheMaxLength { get; private set; } = 30;
        #endregion

        #region Commands
        public ICommand ReponseQuestionCommand { get; private set; }

        public ICommand SelectionnerSiteCommand { get; private set; }

        public ICommand RechercherSiteCommand { get; private set; }
        #endregion

        #region Constructor
        public SiteProprietaireViewModel()
        {
            this.BackButtonCommand = new RelayCommand(() =>
            {
                this.AllerPagePrecedente();
            });
            this.NextButtonCommand = new RelayCommand(() =>
            {
                // Runs synchronously despite its name; no save happens on this path.
                this.AllerPageSuivanteAsync();
            });
            // A yes answer saves and only moves on if the save succeeds; a no answer just switches
            // to the search without saving.
            this.ReponseQuestionCommand = new RelayCommand<bool>(async (estSiteProprietaire) =>
            {
                if (estSiteProprietaire)
                {
                    if (await this.EnregistrerAsync())
                    {
                        this.AllerPageSuivanteAsync();
                    }
                }
                else
                {
                    this.AfficherRecherche();
                }
            });

            // Saves with whatever SiteAfficheSelectionne holds at that moment and leaves only on
            // success.
            this.SelectionnerSiteCommand = new RelayCommand(async () =>
            {
                if (await this.EnregistrerAsync())
                {
                    this.AllerPageSuivanteAsync();
                }
            });

            this.RechercherSiteCommand = new RelayCommand(async () =>
            {
                await this.RechercherSiteAsync();
            });
        }
        #endregion

        #region Public methods
        public override void OnViewOpened(Valderel.Core.Navigation.IView view)
        {
            base.OnViewOpened(view);

            // Each opening starts from a clean state; the history is set to null so that it is
            // reloaded.
            this.SaisieValide = false;
            this.SitesAffichesHistorique = null;
            this._siteProprietaireInitial = null;
            this.UpdateNumeroEtape(TypeBonEnlevement.Abattoir);
            // Derived by comparing IDMs: equal means yes, different means no, and a new
            // BonEnlevement gives null (no answer yet). This setter marks _modifie, which is
            // cleared at the end of this method.
            this.EstSiteProprietaire = this.BonEnlevement != null ? (bool?)(this.SiteChargement.IDM == this.BonEnlevement.IDMSiteProprietaire) : null;
            // The question is shown on forward navigation, for a new BonEnlevement, or when the
            // loading site is already the owner; reopening one with a different owner goes
            // straight to the search.
            this.QuestionAffichee = this.IsNextPage || (this.BonEnlevement == null || this.SiteChargement.IDM == this.BonEnlevement.IDMSiteProprietaire);
            if (this.EstSiteProprietaire != null && !this.EstSiteProprietaire.Value)
            {
                // Rebuilds the stored owner as a display item from the copied BonEnlevement fields
                // so it can be preselected in the search list.
                var siteProprietaireInitial = BusinessServices.SiteService.CreateSite();
                siteProprietaireInitial.IDM = this.BonEnlevement.IDMSiteProprietaire;
                siteProprietaireInitial.Nom = this.BonEnlevement.NomSiteProprietaire;
                siteProprietaireInitial.Civilite = this.BonEnlevement.RaisonSocialeSiteProprietaire;
                siteProprietaireInitial.Adresse = this.BonEnlevement.AdresseSiteProprietaire;
                siteProprietaireInitial.CodePostal = this.BonEnlevement.CodePostalSiteProprietaire;
                siteProprietaireInitial.Commune = this.BonEnlevement.CommuneSiteProprietaire;
                siteProprietaireInitial.CodePays = this.BonEnlevement.CodePaysSiteProprietaire;
                this._siteProprietaireInitial = new SiteElevageAffiche(siteProprietaireInitial);
            }

            // In search mode, the history and the search are prepared here; the question path does
            // this later through AfficherRecherche.
            if (!this.QuestionAffichee)
            {
                this.InitialiserHistoriqueAsync();

                this.InitialiserRecherche();
            }

            // Validity is recomputed once all the fields above are set. _modifie is then cleared
            // because the setters above raised it without any user input.
            this.ControlerValiditeSaisie();
            this._modifie = false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// From the search, Back only returns to the question. From the question, the user leaves
        /// only after the save prompt agrees, going home for an existing BonEnlevement or to the
        /// mode choice for a new one.
        /// </summary>
        protected override async void AllerPagePrecedente()
        {
            if (!this.QuestionAffichee)
            {
                this.QuestionAffichee = true;
            }
            else if (await this.DemanderConfirmationEnregistrementAsync())
            {
                if (this.BonEnlevement != null)
                {
                    this.NavigationService.Navigate(typeof(IHomeSiteView), false, this.SiteChargement);
                }
                else
                {
                    this.NavigationService.Navigate(typeof(IChoixModeSaisieView), false, this.SiteChargement);
                }
            }
        }

        protected override void AllerPageSuivanteAsync()
        {
            // In question mode, a no answer makes Next open the search rather than leave.
            // Otherwise the BonEnlevement type picks the next view, and any other type does
            // nothing.
            if (this.QuestionAffichee && this.EstSiteProprietaire != null && !this.EstSiteProprietaire.Value)
            {
                this.AfficherRecherche();
            }
            else if (this.BonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Transfert)
            {
                this.NavigationService.Navigate(typeof(ISiteDechargementView), false, this.SiteChargement, this.BonEnlevement);
            }
            else if (this.BonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Abattoir)
            {
                this.NavigationService.Navigate(typeof(IAbattoirView), false, this.SiteChargement, this.BonEnlevement);
            }
        }

        /// <summary>
        /// Returns true to allow leaving; false keeps the user here. Choosing OK with neither a yes
        /// answer nor a selected owner shows an error and reopens the search instead of saving.
        /// </summary>
        protected override async Task<bool> DemanderConfirmationEnregistrementAsync()
        {
            // With no unsaved change, leaving is allowed at once without a prompt.
            if (this._modifie)
            {
                var result = await Valderel.Core.Navigation.MessageService.Instance.AskQuestionAsync(
                    QuestionType.OKCancel, Properties.Resources.ConfirmationEnregistrement, Properties.Resources.DemandeConfirmation);
                if (result == QuestionResult.Cancel)
                {
                    return false;
                }

                if (result == QuestionResult.OK)
                {
                    // Example: SaisieValide is true in question mode after a no answer, but with
                    // no site selected this branch still rejects the save.
                    if (!this.SaisieValide || (this.SiteAfficheSelectionne == null && !(this.EstSiteProprietaire.HasValue && this.EstSiteProprietaire.Value)))
                    {
                        await Valderel.Core.Navigation.MessageService.Instance.DisplayInfoMessageAsync(
                            Properties.Resources.SitePropriétaireInexistant, Properties.Resources.Erreur);
                        this.AfficherRecherche();
                        return false;
                    }

                    return await this.EnregistrerAsync();
                }
            }

            // Reached when nothing changed or when the prompt returns neither OK nor Cancel.
            return true;
        }

        /// <summary>
        /// In question mode any answer counts, even no; in search mode a selected site is required.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            if (this.QuestionAffichee)
            {
                this.SaisieValide = this.EstSiteProprietaire != null;
            }
            else
            {
                this.SaisieValide = this.SiteAfficheSelectionne != null;
            }
        }

        private void AfficherRecherche()
        {
            // The selection is reset before leaving question mode so that the QuestionAffichee
            // setter checks validity against the new state. The history load is not awaited, so
            // the list appears when it arrives.
            this.InitialiserRecherche();

            this.InitialiserHistoriqueAsync();

            this.QuestionAffichee = false;
        }

        private void InitialiserRecherche()
        {
            // The list is replaced before the criterion is cleared, because clearing a non-empty
            // criterion makes the setter add the stored owner to the current list.
            this.SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>();
            this.SiteAfficheSelectionne = null;

            this.CritereRecherche = string.Empty;
            // Prevents a duplicate entry. If the criterion was, say, "ABC", the setter has already
            // added the stored owner (Count 1). If it was already empty, the setter did nothing
            // and Count is 0, so the owner is added here.
            if (this.SitesAffichesRecherches.Count == 0)
            {
                this.ChargerSiteProprietaireInitial();
            }
        }

        private async void InitialiserHistoriqueAsync()
        {
            // Loads at most once per opening; later calls keep the list already shown.
            if (this.SitesAffichesHistorique == null)
            {
                var siteHistoriques = await BusinessServices.SiteHistoriqueService.GetRecentsSiteHistoriqueAsync(TypeSiteHistorique.SiteProprietaireTransfert);
                this.SitesAffichesHistorique = SiteElevageAffiche.CreerListe(siteHistoriques.Cast<ISite>().ToList());
            }
        }

        private void ChargerSiteProprietaireInitial()
        {
            // Does nothing for a new BonEnlevement or when the loading site is the owner, since no
            // stored owner was rebuilt then.
            if (this._siteProprietaireInitial != null)
            {
                this.SiteAfficheSelectionne = this._siteProprietaireInitial;
                this.SitesAffichesRecherches.Add(this.SiteAfficheSelectionne);
            }
        }

        private async Task RechercherSiteAsync()
        {
            IList<ISite> sites = null;
            // A criterion over the length limit leaves the current results untouched.
            if (!this.CritereRechercheInvalide)
            {
                try
                {
                    // Only a trimmed criterion of exactly five characters reaches the search
                    // service; other lengths skip the call and fall through to the placeholder
                    // below.
                    if (this.CritereRecherche.Trim().Length == 5)
                    {
                        sites = await SiteUtils.RechercherSiteAsync(this.CritereRecherche.Trim(), this.SiteChargement, this);
                    }
                }
                catch (WebServiceException ex)
                {
                    // Service errors are shown, and the finally block still produces the
                    // placeholder, so the user can continue with a typed name.
                    await Valderel.Core.Navigation.MessageService.Instance.DisplayInfoMessageAsync(
                        ex.Message, Properties.Resources.Erreur);
                }
                finally
                {
                    this.SiteAfficheSelectionne = null;
                    // With no result, the list holds one new site named after the criterion. For
                    // example, "ABCDEF" (six characters) triggers no search and lists a single
                    // site named "ABCDEF", which can be chosen as a free-text owner.
                    if (sites == null || sites.Count == 0)
                    {
                        var site = BusinessServices.SiteService.CreateSite();
                        site.Nom = this.CritereRecherche.Trim();
                        sites = new List<ISite>() { site };
                    }

                    this.SitesAffichesRecherches = new ObservableCollection<SiteElevageAffiche>(SiteElevageAffiche.CreerListe(sites));
                }
            }
        }

        protected override void AvantVerificationNulliteBonEnlevement()
        {
            // Only a missing BonEnlevement is created: it is marked EnCreation, given the Abattoir
            // type and the current time, and linked to the loading site.
            if (this.BonEnlevement == null)
            {
                this.BonEnlevement = BusinessServices.BonEnlevementService.CreateObject();
                this.BonEnlevement.Etat = EtatBonEnlevement.EnCreation;
                this.BonEnlevement.DateCreation = DateTime.Now;
                this.BonEnlevement.TypeBonEnlevement = TypeBonEnlevement.Abattoir;
                this.BonEnlevement.IDSiteChargement = this.SiteChargement.ID;
            }
        }

        protected override void AvantEnregistrementBonEnlevement()
        {
            SiteElevageAffiche siteProprietaire = null;
            // A yes answer makes the loading site the owner; otherwise the search selection is
            // used, and having neither raises a BusinessException.
            if (this.EstSiteProprietaire != null && this.EstSiteProprietaire.Value)
            {
                siteProprietaire = new SiteElevageAffiche(this.SiteChargement);
            }
            else
            {
                siteProprietaire = this.SiteAfficheSelectionne;
            }

            if (siteProprietaire == null)
            {
                throw new BusinessException(Properties.Resources.SiteProprietaireNull);
            }

            this.BonEnlevement.IDMSiteProprietaire = siteProprietaire.IDM;
            this.BonEnlevement.NomSiteProprietaire = siteProprietaire.Nom;

            // Civilite goes into the RaisonSociale field, mirroring how OnViewOpened reads it back
            // into Civilite.
            this.BonEnlevement.RaisonSocialeSiteProprietaire = siteProprietaire.Civilite;
            this.BonEnlevement.AdresseSiteProprietaire = siteProprietaire.Adresse;
            this.BonEnlevement.CodePaysSiteProprietaire = siteProprietaire.CodePays;
            this.BonEnlevement.CodePostalSiteProprietaire = siteProprietaire.CodePostal;
            this.BonEnlevement.CommuneSiteProprietaire = siteProprietaire.Commune;
        }

        protected override async Task ApresEnregistrementBonEnlevementAsync()
        {
            // Only an owner other than the loading site is recorded, so the recent list offers it
            // next time.
            if (this.EstSiteProprietaire != null && !this.EstSiteProprietaire.Value)
            {
                // The lookup is by IDM or name because a free-text owner from the search has only
                // its name set here. An existing entry is updated in place instead of being
                // duplicated.
                var siteHistorique = await BusinessServices.SiteHistoriqueService.FindByIDMOrNomAsync(this.BonEnlevement.IDMSiteProprietaire, this.BonEnlevement.NomSiteProprietaire, TypeSiteHistorique.SiteProprietaireTransfert);
                if (siteHistorique == null)
                {
                    siteHistorique = BusinessServices.SiteHistoriqueService.CreateObject();
                    siteHistorique.TypeSite = TypeSiteHistorique.SiteProprietaireTransfert;
                }

                siteHistorique.IDM = this.BonEnlevement.IDMSiteProprietaire;
                siteHistorique.Nom = this.BonEnlevement.NomSiteProprietaire;
                siteHistorique.Civilite = this.BonEnlevement.RaisonSocialeSiteProprietaire;
                siteHistorique.Adresse = this.BonEnlevement.AdresseSiteProprietaire;
                siteHistorique.CodePays = this.BonEnlevement.CodePaysSiteProprietaire;
                siteHistorique.CodePostal = this.BonEnlevement.CodePostalSiteProprietaire;
                siteHistorique.Commune = this.BonEnlevement.CommuneSiteProprietaire;
                await BusinessServices.SiteHistoriqueService.SaveAsync(siteHistorique);
            }
        }
        #endregion
    }
}
