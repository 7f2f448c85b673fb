using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Valderel.Core.Navigation;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using Demat.ViewModel.Interfaces;
using Valderel.Core.Localization;
using Demat.ViewModel.Properties;
using Demat.Business.BusinessService;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using System.Collections.ObjectModel;
using Demat.ViewModel.Event;
using Demat.ViewModel.Objects;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class ContremarqueViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        /// <summary>
        /// Liste des identifiants des contremarques à supprimer.
        /// </summary>
        private IList<int> _listeIdASupprimer;

        /// <summary>
        /// Indique si la question est affichée ou non.
        /// </summary>
        private bool _questionAffichee;

        /// <summary>
        /// Contient la valeur pour la question sur la pose de contremarque.
        /// </summary>
        private bool? _contremarqueRenseignee;

        /// <summary>
        /// Contient la liste des contremarques à afficher dans la grille.
        /// </summary>
        private ObservableCollection<ContremarqueAffichee> _contremarquesAffichees;

        public bool IsNextPage { get; set; }

        /// <summary>
        /// Indique si la question est affichée.
        /// </summary>
        public bool QuestionAffichee
        {
            get { return _questionAffichee; }
            set { if (Set<bool>(ref _questionAffichee, value)) { ControlerValiditeSaisie(); } }
        }

        /// <summary>
        /// Indique si une contremarque a été renseignée ou non.
        /// </summary>
        public bool? ContremarqueRenseignee
        {
            get { return _contremarqueRenseignee; }
            set { if (Set<bool?>(ref _contremarqueRenseignee, value)) { _modifie = true; } }
        }

        /// <summary>
        /// Contient la liste des contremarques affichées dans la grille.
        /// </summary>
        public ObservableCollection<ContremarqueAffichee> ContremarquesAffichees
        {
            get { return _contremarquesAffichees; }
            set
            {
                Set<ObservableCollection<ContremarqueAffichee>>(ref _contremarquesAffichees, value);
                ContremarquesAffichees.CollectionChanged += (s, e) => HandleContremarquesAfficheesCollectionChanged(e.NewItems, e.OldItems);
            }
        }

        /// <summary>
        /// Commande sur le clic des boutons "oui"/"non" de la question sur
        /// la pose d'une contremarque.
        /// </summary>
        public ICommand ReponseQuestionCommand { get; private set; }

        /// <summary>
        /// Commande sur le clic du bouton pour ajouter une contremarque.
        /// </summary>
        public ICommand AjouterContremarqueCommand { get; private set; }

        /// <summary>
        /// Commande sur le clic du bouton de suppression d'une contremarque.
        /// </summary>
        public ICommand SupprimerContremarqueCommand { get; private set; }
        
        public int NumeroEtapeBEAbattoir { get; } = 8;

        public int NumeroEtapeBETransfert { get; } = 7;

        public ContremarqueViewModel()
        {
            ReponseQuestionCommand = new RelayCommand<bool>(async (reponse) => { await TraiterReponseQuestionAsync(reponse); }, false);
            AjouterContremarqueCommand = new RelayCommand(() => { AjouterContremarque(); }, false);
            SupprimerContremarqueCommand = new RelayCommand<ContremarqueAffichee>(async (contremarque) => { await SupprimerContremarqueAsync(contremarque); }, false);
            BackButtonCommand = new RelayCommand(() => AllerPagePrecedente(), false);
            // While the question is shown, Next moves on without saving; the grid is saved only
            // when it is shown and the entries are valid.
            NextButtonCommand = new RelayCommand(async () => { if (QuestionAffichee || (SaisieValide && await EnregistrerAsync())) { AllerPageSuivanteAsync(); } }, false);
        }

        /// <summary>
        /// Une fois la page chargée, on récupère la liste des contremarques du bon.
        /// </summary>
        /// <param name="view">Interface de navigation entre les différentes vues.</param>
        public override async void OnViewOpened(IView view)
        {
            // On récupère la liste des contremarques déjà sauvegardées.
            Task<IList<IContremarque>> contremarques = BusinessServices.ContremarqueService.FindByIDBonEnlevementAsync(BonEnlevement.ID);

            base.OnViewOpened(view);
            SaisieValide = false;

            // A site ID whose first two characters are "99" switches this step to the other step
            // numbering before anything else reads it.
            if (!String.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
            {
                UpdateNumeroEtape(TypeBonEnlevement.Transfert, true);
            }
                        
            _listeIdASupprimer = new List<int>();
            ContremarqueRenseignee = BonEnlevement.ContremarqueRenseignee;
            // The question comes first unless the saved answer is yes. Returning here through Next
            // (IsNextPage) always reopens on the question.
            QuestionAffichee = IsNextPage || !(ContremarqueRenseignee.HasValue && ContremarqueRenseignee.Value);
            // The load was started before base.OnViewOpened so the query runs while the base setup
            // is done. It is only awaited here.
            ContremarquesAffichees = new ObservableCollection<ContremarqueAffichee>(ContremarqueAffichee.CreerListe(await contremarques));
            if (ContremarquesAffichees.Count == 0)
            {
                AjouterContremarque();
            }
            else
            {
                // Rows passed to the constructor raise no CollectionChanged, so rows loaded from
                // the database get their change handlers here.
                HandleContremarquesAfficheesCollectionChanged(ContremarquesAffichees, null);
            }
            // Requires at least one row, which the branch above guarantees.
            MajSuppressionContremarquePossible();
            ControlerValiditeSaisie();
            // Reset last, because setting ContremarqueRenseignee and adding handlers above both
            // mark the step as modified even though nothing was typed.
            _modifie = false;
        }

        /// <summary>
        /// Retour à la page "Questions" avec affichage de fenêtre de confirmation, ou affichage de la première question.
        /// </summary>
        protected override async void AllerPagePrecedente()
        {
            if (!QuestionAffichee)
            {
                QuestionAffichee = true;
                return;
            }
            if (await DemanderConfirmationEnregistrementAsync())
            {
                NavigationService.Navigate(typeof(IDemarcheQualiteView), false, SiteChargement, BonEnlevement);
            }
        }

        /// <summary>
        /// Redirige vers la vue des informations qualité.
        /// </summary>
        protected override void AllerPageSuivanteAsync()
        {
            // A yes answer on the question screen opens the grid on the same page instead of
            // leaving it. Only a no answer, or Next from the grid, navigates away.
            if (QuestionAffichee && ContremarqueRenseignee.HasValue && ContremarqueRenseignee.Value)
            {
                QuestionAffichee = false;
                return;
            }
            NavigationService.Navigate(typeof(IInfoQualiteView), false, SiteChargement, BonEnlevement);
        }

        /// <summary>
        /// Affiche un message de confirmation à l'utilisateur en cas de modification des données.
        /// </summary>
        /// <returns>Retourne true si le processus peut continuer, false dans le cas contraire.</returns>
        protected override async Task<bool> DemanderConfirmationEnregistrementAsync()
        {
            if (!_modifie)
            {
                return true;
            }
            QuestionResult reponse = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNoCancel, Resources.ConfirmationEnregistrement, Resources.DemandeConfirmation);
            if (reponse == QuestionResult.Yes)
            {
                // Answering yes does not save invalid entries. It shows the grid so the user can
                // correct them, and navigation stops.
                if ((!SaisieValide) || (ContremarqueRenseignee.Value && !ControlerContremarqueSaisie()))
                {
                    QuestionAffichee = false;
                    return false;
                }
                return await EnregistrerAsync();
            }
            else
            {
                // No leaves without saving, and Cancel stays on the page.
                return reponse != QuestionResult.Cancel;
            }
        }

        /// <summary>
        /// Traitement de la réponse sur la pose d'une contremarque.
        /// </summary>
        /// <param name="contremarqueRenseignee">Indique si les contremarques ont été renseignées ou non.</param>
        private async Task TraiterReponseQuestionAsync(bool contremarqueRenseignee)
        {
            if (!contremarqueRenseignee)
            {
                // Vérifie si des informations ont été saisies, et le cas échéant, demande confirmation pour supprimer
                // avant d'enregistrer.
                bool contremarqueSaisie = false;
                foreach (ContremarqueAffichee contremarque in ContremarquesAffichees)
                {
                    // Any non-blank tattoo or count counts as entered data, even on a row that
                    // fails validation.
                    if (!String.IsNullOrWhiteSpace((string)contremarque.Tatouage.ValeurSaisie) || !String.IsNullOrWhiteSpace((string)contremarque.Nombre.ValeurSaisie))
                    {
                        contremarqueSaisie = true;
                        break;
                    }
                }
                if (contremarqueSaisie)
                {
                    if ((await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionToutesLesContemarques, Resources.ConfirmationSuppression))
                        == QuestionResult.Yes)
                    {
                        // On supprime les contremarques déjà saisies.
                        IList<int> itemsASupprimer = (from c in ContremarquesAffichees where c.ID > 0 select c.ID).ToList();

                        await BusinessServices.ContremarqueService.DeleteItemsByIDAsync(itemsASupprimer);

                        // After Clear the grid is empty. The no answer is then saved without any
                        // rows, so the empty grid is never validated.
                        ContremarquesAffichees.Clear();
                    }
                    else
                    {
                        // Declining the deletion keeps the entries and switches the answer to yes,
                        // showing the grid rather than saving no.
                        ContremarqueRenseignee = true;
                        QuestionAffichee = false;
                        return;
                    }
                }
                // On enregistre la valeur sélectionnée, et si l'enregistrement s'est effectué correctement, on redirige
                // vers la page suivante.
                if (await EnregistrerAsync())
                {
                    AllerPageSuivanteAsync();
                }
            }
            else
            {
                QuestionAffichee = false;
            }
        }

        /// <summary>
        /// Met à jour l'indicateur de possibilité de suppression des contremarques dans la grille.
        /// </summary>
        private void MajSuppressionContremarquePossible()
        {
            // Precondition: the grid holds at least one row. Only the first row's flag is set, and
            // only while several rows exist, so the last remaining row cannot be removed from the
            // grid.
            ContremarquesAffichees[0].Supprimable = (ContremarquesAffichees.Count > 1);
        }

        /// <summary>
        /// Ajoute une contremarque à la liste des contremarques affichées.
        /// </summary>
        private void AjouterContremarque()
        {
            ContremarqueAffichee contremarque = new ContremarqueAffichee();
            // New rows are validated while still empty, so their fields carry a validity state
            // from the start rather than only after the first edit.
            contremarque.Tatouage.ValiderValeurSaisie();
            contremarque.Nombre.ValiderValeurSaisie();
            ContremarquesAffichees.Add(contremarque);
            MajSuppressionContremarquePossible();
            ControlerValiditeSaisie();
        }

        /// <summary>
        /// Supprime une contremarque de la liste des contremarques affichées.
        /// </summary>
        /// <param name="contremarque"></param>
        private async Task SupprimerContremarqueAsync(ContremarqueAffichee contremarque)
        {
            if ((await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionContemarque, Resources.ConfirmationSuppression))
                == QuestionResult.Yes)
            {
                ContremarquesAffichees.Remove(contremarque);
                MajSuppressionContremarquePossible();
                ControlerValiditeSaisie();
                // Deletion of saved rows is deferred until the step is saved. Leaving without
                // saving keeps them in the database.
                if (contremarque.ID > 0)
                {
                    _listeIdASupprimer.Add(contremarque.ID);
                }
            }
        }

        /// <summary>
        /// Contrôle la validité des contremarques saisies dans la grille.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            if (QuestionAffichee)
            {
                // On the question screen only an answer is required; the grid is not checked.
                SaisieValide = ContremarqueRenseignee.HasValue;
            }
            else
            {
                SaisieValide = ControlerContremarqueSaisie();
            }
        }

        /// <summary>
        /// Contrôle la validité des contremarques saisies dans la grille.
        /// </summary>
        /// <returns></returns>
        private bool ControlerContremarqueSaisie()
        {
            // An empty grid is never valid, so a yes answer needs at least one row.
            bool valide = (ContremarquesAffichees.Count > 0);
            foreach (ContremarqueAffichee contremarque in ContremarquesAffichees)
            {
                if (contremarque.Tatouage.ValeurInvalide || contremarque.Nombre.ValeurInvalide)
                {
                    valide = false;
                    break;
                }
            }
            return valide;
        }

        /// <summary>
        /// Enregistre la valeur de la question et les contremarques en base de données.
        /// </summary>
        protected override async Task AvantEnregistrementBonEnlevementAsync()
        {
            // With a no answer the grid is not written. Rows were already deleted when no was
            // chosen over entered data. ContremarqueRenseignee must have a value here.
            if (ContremarqueRenseignee.Value)
            {
                IList<IContremarque> listeContremarques = new List<IContremarque>();
                foreach (ContremarqueAffichee contremarqueAffichee in ContremarquesAffichees)
                {
                    IContremarque contremarque = BusinessServices.ContremarqueService.CreateObject();
                    contremarque.ID = contremarqueAffichee.ID;
                    contremarque.GUID = contremarqueAffichee.GUID;
                    contremarque.IDBonEnlevement = BonEnlevement.ID;
                    // Surrounding spaces are removed, so " A12 " is stored as "A12".
                    contremarque.Tatouage = ((string)contremarqueAffichee.Tatouage.ValeurSaisie).Trim();
                    int nombre = 0;
                    // A count that does not parse is stored as 0, e.g. "12" gives 12 and "abc"
                    // gives 0.
                    Int32.TryParse(contremarqueAffichee.Nombre.ValeurSaisie.ToString(), out nombre);
                    contremarque.Nombre = nombre;
                    listeContremarques.Add(contremarque);
                }
                // Enregistrement dans la base.
                await BusinessServices.ContremarqueService.SaveAsync(listeContremarques);
            }
            // Suppression des contremarques retirées de la grille.
            if (_listeIdASupprimer.Count > 0)
            {
                // Runs after the save, and also when the answer is no, so rows removed from the
                // grid earlier are deleted either way.
                await BusinessServices.ContremarqueService.DeleteItemsByIDAsync(_listeIdASupprimer);
            }
            // On met à jour l'information pour le bon sélectionné.
            BonEnlevement.ContremarqueRenseignee = ContremarqueRenseignee;
        }

        /// <summary>
        /// Méthode appelée lorsqu'une lignes est ajoutée ou supprimée dans la grille des contremarques.
        /// </summary>
        /// <param name="newList">Liste des nouvelles lignes ajoutées.</param>
        /// <param name="oldList">Liste des lignes supprimées.</param>
        private void HandleContremarquesAfficheesCollectionChanged(System.Collections.IList newList, System.Collections.IList oldList)
        {
            // Any field edit marks the step modified and rechecks validity, which enables or
            // disables Next.
            EventHandler<FieldValueChangedEventArgs> handler = (s, e) =>
            {
                _modifie = true;
                ControlerValiditeSaisie();
            };

            // Adding or removing a row counts as a modification on its own.
            _modifie = true;
            if (newList != null)
            {
                foreach (ContremarqueAffichee c in newList)
                {
                    c.FieldValueChanged += handler;
                }
            }
            if (oldList != null)
            {
                foreach (ContremarqueAffichee c in oldList)
                {
                    c.FieldValueChanged -= handler;
                }
            }
        }
    }
}
