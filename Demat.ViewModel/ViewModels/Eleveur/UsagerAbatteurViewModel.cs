/*
 * Drives a two-mode step of a removal-slip wizard: a yes/no question on whether a slaughterer user
 * is given, then a search screen where one is picked. QuestionAffichee switches between the modes,
 * and ControlerValiditeSaisie recomputes SaisieValide from whichever mode is active. OnViewOpened
 * rebuilds state from BonEnlevement each time the view opens, including an initial entry that
 * reappears whenever the search is reset or its criterion is cleared. The search turns the typed
 * criterion into a single new uppercased entry, and the recent-history list is loaded once per
 * opening. Saving copies the answer and name onto BonEnlevement, and the chosen name is then
 * stored through the history service.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    /// <summary>
    /// Builds on DematEleveurViewModelBase, which supplies BonEnlevement, SaisieValide, _modifie,
    /// the services and EnregistrerAsync used throughout this class.
    /// </summary>
    public class UsagerAbatteurViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        #region Champs

        /// <summary>
        /// True while the yes/no question is on screen, false while the search screen is shown.
        /// </summary>
        private bool _questionAffichee;
        /// <summary>
        /// Null until the question is answered; OnViewOpened seeds it from BonEnlevement.
        /// </summary>
        private bool? _usagerAbatteurRenseigne;
        private string _critereRecherche;
        /// <summary>
        /// Results of the current search; InitialiserRecherche resets it to an empty
        /// ObservableCollection plus the initial entry, if there is one.
        /// </summary>
        private IList<UsagerAbatteurAffiche> _usagersAbatteursAffichesRecherches;
        private UsagerAbatteurAffiche _usagerAbatteurSelectionne;
        /// <summary>
        /// Null means not yet loaded; OnViewOpened resets it to null so the history is fetched
        /// again on each opening.
        /// </summary>
        private IList<UsagerAbatteurAffiche> _usagersAbatteursAffichesHistorique;

        #endregion Champs

        #region Propriétés non bindées

        /// <summary>
        /// Rebuilt from the slip's stored ID and name when the slip's answer is yes; otherwise
        /// null, and then resets leave the result list empty with nothing selected.
        /// </summary>
        private UsagerAbatteurAffiche _usagerAbatteurInitial { get; set; }

        /// <summary>
        /// Numéro d'étape du bon d'enlèvement en transfert
        /// </summary>
        public int NumeroEtapeBETransfert { get; }

        /// <summary>
        /// Indique si la page à afficher est la suivante (appuie sur suivant)
        /// </summary>
        public bool IsNextPage { get; set; }

        #endregion Propriétés non bindées

        #region Propriétés bindées

        /// <summary>
        /// Indique si la question s'affiche
        /// </summary>
        public bool QuestionAffichee
        {
            get { return _questionAffichee; }
            set
            {
                // Validity depends on the mode, so it is recomputed whenever the mode actually
                // changes.
                if (Set(ref _questionAffichee, value))
                {
                    ControlerValiditeSaisie();
                }
            }
        }

        /// <summary>
        /// Indique si l'usager abatteur est renseigné
        /// </summary>
        public bool? UsagerAbatteurRenseigne
        {
            get { return _usagerAbatteurRenseigne; }
            set
            {
                // Answering no drops any selection, so a later save writes a null name; any real
                // change marks the page as modified for the confirmation prompt.
                if (Set(ref _usagerAbatteurRenseigne, value))
                {
                    if (UsagerAbatteurRenseigne.HasValue)
                    {
                        if (!UsagerAbatteurRenseigne.Value)
                        {
                            UsagerAbatteurSelectionne = null;
                        }
                    }

                    _modifie = true;
                }
            }
        }

        /// <summary>
        /// Usager abatteur recherché
        /// </summary>
        public string CritereRecherche
        {
            get { return _critereRecherche; }
            set
            {
                // When the criterion becomes blank, for example after the text is erased, the
                // results are cleared and the initial entry is selected again; a non-blank
                // criterion changes nothing until the search command runs.
                if (Set(ref _critereRecherche, value))
                {
                    //Si le critère est vide, on recharge l'usager abatteur initial
                    if (String.IsNullOrWhiteSpace(CritereRecherche))
                    {
                        UsagersAbatteursAffichesRecherches.Clear();
                        ChargerUsagerAbatteurInitial();
                    }
                }
            }
        }

        /// <summary>
        /// Liste des usagers abatteurs affichées selon le résultat de la recherche
        /// </summary>
        public IList<UsagerAbatteurAffiche> UsagersAbatteursAffichesRecherches
        {
            get { return _usagersAbatteursAffichesRecherches; }
            set { Set(ref _usagersAbatteursAffichesRecherches, value); }
        }

        /// <summary>
        /// Usager abatteur sélectionné
        /// </summary>
        public UsagerAbatteurAffiche UsagerAbatteurSelectionne
        {
            get { return _usagerAbatteurSelectionne; }
            set
            {
                // Only real changes re-run validation; in search mode a null selection makes the
                // page invalid.
                if (Set(ref _usagerAbatteurSelectionne, value))
                {
                    ControlerValiditeSaisie();
                }
            }
        }

        /// <summary>
        /// Liste des usagers abatteurs des dernières recherches
        /// </summary>
        public IList<UsagerAbatteurAffiche> UsagersAbatteursAffichesHistorique
        {
            get { return _usagersAbatteursAffichesHistorique; }
            set { Set(ref _usagersAbatteursAffichesHistorique, value); }
        }

        /// <summary>
        /// Commande de réponse à la question
        /// </summary>
        public ICommand ReponseQuestionCommand { get; private set; }

        /// <summary>
        /// Commande de recherche
        /// </summary>
        public ICommand RechercherUsagerAbatteurCommand { get; private set; }

        /// <summary>
        /// Commande de sélection de l'usager abatteur
        /// </summary>
        public ICommand SelectionnerUsagerAbatteurCommand { get; private set; }

        #endregion Propriétés bindées

        #region Constructeur

        public UsagerAbatteurViewModel()
            : base()
        {
            // Both buttons first switch modes inside this view before leaving it; see
            // AllerPagePrecedente and AllerPageSuivanteAsync.
            BackButtonCommand = new RelayCommand(AllerPagePrecedente);
            NextButtonCommand = new RelayCommand(AllerPageSuivanteAsync);

            // The bound parameter is the answer: yes opens the search without saving, while no
            // saves first and moves on only if EnregistrerAsync reports success.
            ReponseQuestionCommand = new RelayCommand<bool>(async (usagerAbatteurRenseigne) =>
                {
                    if (usagerAbatteurRenseigne)
                    {
                        AfficherRecherche();
                    }
                    else
                    {
                        if (await EnregistrerAsync())
                        {
                            AllerPageSuivanteAsync();
                        }
                    }
                });

            // Saves the picked entry, then moves on; QuestionAffichee is false here, so
            // AllerPageSuivanteAsync navigates straight to INombreAnimauxView.
            SelectionnerUsagerAbatteurCommand = new RelayCommand(async () =>
            {
                if (await EnregistrerAsync())
                {
                    AllerPageSuivanteAsync();
                }
            });

            //Rechercher l'usager
            RechercherUsagerAbatteurCommand = new RelayCommand(RechercherUsagerAbatteurAsync);
        }

        #endregion Constructeur

        #region Méthodes surchargées

        /// <summary>
        /// Pendant la validation de l'affichage de la vue
        /// </summary>
        /// <param name="view">Vue qui va s'afficher</param>
        public override void OnViewOpened(Valderel.Core.Navigation.IView view)
        {
            base.OnViewOpened(view);

            // Clears state left from a previous opening before reloading; nulling the history
            // forces InitialiserHistoriqueAsync to fetch it again.
            SaisieValide = false;
            UsagersAbatteursAffichesHistorique = null;
            _usagerAbatteurInitial = null;

            //Remplissage champs
            UsagerAbatteurRenseigne = BonEnlevement.UsagerAbatteurRenseigne;
            // The question is shown when arriving via next, or when the slip has no yes answer.
            // Example: IsNextPage false and a stored answer of true give false, so coming back
            // opens directly on the search with the stored slaughterer selected; a null answer
            // gives true.
            QuestionAffichee = IsNextPage || (!UsagerAbatteurRenseigne.HasValue || !UsagerAbatteurRenseigne.Value);

            //Si l'usager abatteur a été saisi, on charge les valeurs
            if (UsagerAbatteurRenseigne.HasValue)
            {
                if (UsagerAbatteurRenseigne.Value)
                {
                    //On crée l'objet
                    IUsagerAbatteur usagerAbatteur = BusinessServices.UsagerAbatteurService.CreateUsagerAbatteur();
                    // A slip without a stored ID yields ID 0.
                    usagerAbatteur.ID = !BonEnlevement.IDUsagerAbatteur.HasValue ? 0 : BonEnlevement.IDUsagerAbatteur.Value;
                    usagerAbatteur.Nom = BonEnlevement.NomUsagerAbatteur;

                    _usagerAbatteurInitial = new UsagerAbatteurAffiche(usagerAbatteur, false);
                }
            }

            // When the search opens directly, it is prepared here, since AfficherRecherche is not
            // called on this path.
            if (!QuestionAffichee)
            {
                InitialiserRecherche();
                InitialiserHistoriqueAsync();
            }

            ControlerValiditeSaisie();
            // Assigning UsagerAbatteurRenseigne above marked the page as modified; clearing the
            // flag here keeps a plain opening of the view from triggering the save prompt.
            _modifie = false;
        }

        /// <summary>
        /// Aller à la page precédente
        /// </summary>
        protected override async void AllerPagePrecedente()
        {
            // From the search, back returns to the question within the same view; only from the
            // question does it leave, and only after the save prompt allows it.
            if (!QuestionAffichee)
            {
                QuestionAffichee = true;
            }
            else
            {
                if (await DemanderConfirmationEnregistrementAsync())
                {
                    NavigationService.Navigate(typeof(IGroupementView), false, new object[] { SiteChargement, BonEnlevement });
                }
            }
        }

        /// <summary>
        /// Aller à la page suivante
        /// </summary>
        protected override void AllerPageSuivanteAsync()
        {
            // A yes answer on the question screen leads to the search first; a no or null answer,
            // or the search screen, navigates on.
            if (QuestionAffichee)
            {
                if (UsagerAbatteurRenseigne.HasValue)
                {
                    if (UsagerAbatteurRenseigne.Value)
                    {
                        AfficherRecherche();
                        return;
                    }
                }
            }

            // Carries the same site and slip forward; nothing is saved here, since the commands
            // save before calling this.
            NavigationService.Navigate(typeof(INombreAnimauxView), false, new object[] { SiteChargement, BonEnlevement });
        }

        /// <summary>
        /// Demande confirmation pour l'enregistrement
        /// </summary>
        /// <returns>True si doit enregistrer, false sinon</returns>
        protected async override Task<bool> DemanderConfirmationEnregistrementAsync()
        {
            // Without changes it returns true with no prompt. Yes saves only when the page is
            // valid and a slaughterer is selected; otherwise it shows UsagerAbatteurInexistant,
            // opens the search and returns false. No returns true without saving.
            if (_modifie)
            {
                QuestionResult result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNoCancel, Resources.ConfirmationEnregistrement, Resources.DemandeConfirmation);

                if (result == QuestionResult.Yes)
                {
                    //Vérification usager abatteur saisi valide
                    if (SaisieValide && UsagerAbatteurSelectionne != null)
                    {
                        return await EnregistrerAsync();
                    }
                    else
                    {
                        await MessageService.Instance.DisplayInfoMessageAsync(Resources.UsagerAbatteurInexistant, Resources.Erreur);
                        AfficherRecherche();
                        return false;
                    }
                }
                else if (result == QuestionResult.Cancel)
                {
                    // "Cancel" returns false, so the caller does not navigate.
                    return false;
                }
            }

            return true;
        }

        #endregion Méthodes surchargées

        #region Méthodes privées

        /// <summary>
        /// Contrôle la validité de la saisie d'une page
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            // Question mode accepts any answer, yes or no; search mode needs a selection.
            if (QuestionAffichee)
            {
                SaisieValide = UsagerAbatteurRenseigne.HasValue;
            }
            else
            {
                SaisieValide = UsagerAbatteurSelectionne != null;
            }
        }

        /// <summary>
        /// Affiche recherche
        /// </summary>
        private void AfficherRecherche()
        {
            // The search is reset and the history requested before the mode switch re-runs
            // validation, which then sees the selection left by the reset: the initial entry or
            // null.
            InitialiserRecherche();
            InitialiserHistoriqueAsync();
            QuestionAffichee = false;
        }

        /// <summary>
        /// Initialise la recherche
        /// </summary>
        private void InitialiserRecherche()
        {
            // The list is replaced before the criterion is set, because the criterion setter may
            // clear and refill this new list.
            UsagersAbatteursAffichesRecherches = new ObservableCollection<UsagerAbatteurAffiche>();
            UsagerAbatteurSelectionne = null;
            CritereRecherche = String.Empty;

            //Ajout de l'usager abatteur de base
            if (UsagersAbatteursAffichesRecherches.Count == 0)
            {
                ChargerUsagerAbatteurInitial();
            }
        }

        /// <summary>
        /// Initialise l'affichage de l'historique
        /// </summary>
        private async void InitialiserHistoriqueAsync()
        {
            // Loaded once per opening; being async void, the list appears only when the service
            // call completes. The result is cast with as and then enumerated, so the service must
            // return an IList of IUsagerAbatteurHistorique.
            if (UsagersAbatteursAffichesHistorique == null)
            {
                IList<IUsagerAbatteurHistorique> usagersAbatteurs = await BusinessServices.UsagerAbatteurHistoriqueService.GetRecentsItemsAsync() as IList<IUsagerAbatteurHistorique>;
                UsagersAbatteursAffichesHistorique = UsagerAbatteurAffiche.CreerListe(usagersAbatteurs.Cast<IUsagerAbatteur>().ToList(), false);
            }
        }

        /// <summary>
        /// Charger l'usager abatteur "initial"
        /// </summary>
        private void ChargerUsagerAbatteurInitial()
        {
            // Selects and lists the initial entry; with no initial entry nothing changes.
            if (_usagerAbatteurInitial != null)
            {
                UsagerAbatteurSelectionne = _usagerAbatteurInitial;
                UsagersAbatteursAffichesRecherches.Add(UsagerAbatteurSelectionne);
            }
        }

        #endregion Méthodes privées
        #region Méthodes async

        /// <summary>
        /// Rechercher un usager abatteur
        /// </summary>
        private async void RechercherUsagerAbatteurAsync()
        {
            // The list starts empty, so the first branch always runs. The result is one new entry
            // named after the criterion in upper case: "dupont" gives a single "DUPONT" entry.
            IList<IUsagerAbatteur> usagersAbatteurs = new List<IUsagerAbatteur>();

            //Si recherche vide, on en crée un nouveau dans la liste qu'on renvoi
            if (usagersAbatteurs.Count == 0)
            {
                //On crée le nouvel usager abatteur
                IUsagerAbatteur nouvelUsagerAbatteur = BusinessServices.UsagerAbatteurService.CreateUsagerAbatteur();
                nouvelUsagerAbatteur.Nom = CritereRecherche.ToUpper();
                usagersAbatteurs.Add(nouvelUsagerAbatteur);
            }
            else if (usagersAbatteurs.Count > 25)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(String.Format(Resources.RechercheTropGrande, 25), Resources.ResultatRecherche);
                return;
            }

            // The whole collection is replaced and the selection cleared, so the page stays
            // invalid until the user picks the entry.
            UsagersAbatteursAffichesRecherches = new ObservableCollection<UsagerAbatteurAffiche>(UsagerAbatteurAffiche.CreerListe(usagersAbatteurs, false));
            UsagerAbatteurSelectionne = null;

            ControlerValiditeSaisie();
        }

        /// <summary>
        /// Valide un bon d'enlèvement en Abattoir
        /// </summary>
        protected override void AvantEnregistrementBonEnlevement()
        {
            // The ID is always cleared and only the name is kept; with no selection the name
            // becomes null.
            BonEnlevement.UsagerAbatteurRenseigne = UsagerAbatteurRenseigne;
            BonEnlevement.IDUsagerAbatteur = null;
            BonEnlevement.NomUsagerAbatteur = UsagerAbatteurSelectionne?.Nom;
        }

        /// <summary>
        /// Action à effectuer après la validation d'un bon d'enlèvement en Abattoir
        /// </summary>
        protected override async Task ApresEnregistrementBonEnlevementAsync()
        {
            //Enregistrement dans l'historique
            //Vérification s'il existe
            if (UsagerAbatteurSelectionne != null)
            {
                // Looks up history by name only, with no ID, then updates the match or creates a
                // new record and saves it. Repeated picks of the same name therefore reuse one
                // record whenever the lookup finds it.
                IUsagerAbatteurHistorique usagerAbatteurHistorique = await BusinessServices.UsagerAbatteurHistoriqueService.FindByIDBdPorcOrNomAsync(null, BonEnlevement.NomUsagerAbatteur) as IUsagerAbatteurHistorique;

                if (usagerAbatteurHistorique == null)
                {
                    usagerAbatteurHistorique = BusinessServices.UsagerAbatteurHistoriqueService.CreateObject() as IUsagerAbatteurHistorique;
                }

                usagerAbatteurHistorique.Nom = BonEnlevement.NomUsagerAbatteur;
                await BusinessServices.UsagerAbatteurHistoriqueService.SaveAsync(usagerAbatteurHistorique);
            }
        }

        #endregion Méthodes async
        #region Méthodes abstraites

        /// <summary>
        /// Numéro d'étape du bon d'enlèvement en Abattoir
        /// </summary>
        public int NumeroEtapeBEAbattoir { get; } = 4;

        #endregion Méthodes abstraites
    }
}
