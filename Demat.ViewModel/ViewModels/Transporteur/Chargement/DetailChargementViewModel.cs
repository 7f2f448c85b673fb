/*
 * Edits the loading step of a tour. When the view opens, the step's date, time, duration, comment
 * and photo are copied into editable fields, each wrapped in a validation object. Changes to the
 * duration and comment set the shared _modifie flag and recompute SaisieValide. Before saving,
 * AvantEnregistrementEtapeAsync asks the user to confirm a future date or a long duration, then
 * writes the fields back into Etape and marks it in progress. Navigation goes back to
 * IAnimauxChargementView or on to IConfirmationEnvoiEtapeView, which then leads to
 * IMenuPrincipalChauffeurView.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Event;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ValidationSaisie;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Transporteur.Chargement
{
    public class DetailChargementViewModel : DematChauffeurViewModelBase, ISaisieEtapeTourneeViewModel
    {
        private string _dateChargement;
        private ValidationSaisieHeure _heureChargement;
        private ValidationSaisieHeure _dureeChargement;

        private string _dateDechargement;
        private ValidationSaisieHeure _heureDechargement;

        private ValidationSaisieTexte _commentaire;
        private bool _commentaireSupprimable;
        private byte[] _photo;

        public int NumeroEtapeDechargement { get; set; }

        public string DateChargement
        {
            get => _dateChargement;
            set => Set(ref _dateChargement, value);
        }

        public ValidationSaisieHeure HeureChargement
        {
            get => _heureChargement;
            set => Set(ref _heureChargement, value);
        }

        public ValidationSaisieHeure DureeChargement
        {
            get => _dureeChargement;
            set => Set(ref _dureeChargement, value);
        }

        public string DateDechargement
        {
            get => _dateDechargement;
            set => Set(ref _dateDechargement, value);
        }

        public ValidationSaisieHeure HeureDechargement
        {
            get => _heureDechargement;
            set => Set(ref _heureDechargement, value);
        }


        public ValidationSaisieTexte Commentaire
        {
            get => _commentaire;
            set => Set(ref _commentaire, value);
        }

        public bool CommentaireSupprimable
        {
            get => _commentaireSupprimable;
            set => Set(ref _commentaireSupprimable, value);
        }

        public byte[] Photo
        {
            get => _photo;
            set
            {
                // Set returns true only when the value actually changes, so assigning the same
                // photo again does not mark the step as modified.
                if (Set(ref _photo, value))
                {
                    _modifie = true;
                }
            }
        }

        /// <summary>
        /// Starts at 4 unless a caller overwrites it.
        /// </summary>
        public int NumeroEtapeChargement { get; set; } = 4;

        public TypeEtape TypeEtape { get; set; }

        public ICommand SupprimerCommentaireCommand { get; private set; }

        public DetailChargementViewModel()
        {
            SupprimerCommentaireCommand = new RelayCommand(async () =>
            {
                QuestionResult rep = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.ConfirmationSuppressionCommentaire, Resources.DemandeConfirmation);
                // The comment is cleared only on an explicit Yes; any other answer leaves it
                // untouched.
                if (rep == QuestionResult.Yes)
                {
                    Commentaire.ValeurSaisie = string.Empty;
                }
            });
        }

        public override async void OnViewOpened(Valderel.Core.Navigation.IView view)
        {
            base.OnViewOpened(view);

            // Input stays invalid while the fields are rebuilt, until ControlerValiditeSaisie runs
            // at the end.
            SaisieValide = false;

            DateChargement = ConvertUtils.ConvertToString(Etape.DateHeureEtape);

            HeureChargement = new ValidationSaisieHeure
            {
                ValeurSaisie = Etape.DateHeureEtape.TimeOfDay,
                ParentPropertyName = "HeureChargement"
            };
            // HeureChargement gets no FieldValueChanged handler, so editing it neither sets
            // _modifie nor rechecks validity.
            HeureChargement.ValiderValeurSaisie();


            DureeChargement = new ValidationSaisieHeure
            {
                ValeurSaisie = Etape?.Duree,
                ParentPropertyName = "DureeChargement"

            };
            DureeChargement.ValiderValeurSaisie();
            // The handler is attached after the initial validation, so the initial values are not
            // treated as edits.
            DureeChargement.FieldValueChanged += OnFieldValueChanged;

            Commentaire = new ValidationSaisieTexte
            {
                EstObligatoire = false,
                ParentPropertyName = "Commentaire",
                ValeurSaisie = string.IsNullOrWhiteSpace(Etape.Commentaire) ? string.Empty : Etape.Commentaire
            };
            Commentaire.FieldValueChanged += OnFieldValueChanged;
            // Done after the comment is built so that the delete option matches the loaded text.
            MajCommentaireSupprimable();

            Photo = Etape.Photo;

            ControlerValiditeSaisie();
            // Reset last, because loading the photo through its setter may have set the flag even
            // though the user changed nothing.
            _modifie = false;
        }

        private void ControlerValiditeSaisie()
        {
            // Only the duration decides validity; the time and comment fields are not checked
            // here.
            SaisieValide = !DureeChargement.ValeurInvalide;
        }

        private void MajCommentaireSupprimable()
        {
            CommentaireSupprimable = !string.IsNullOrWhiteSpace((string)Commentaire.ValeurSaisie);
        }

        protected override void AllerPagePrecedente()
        {
            NavigationService.Navigate(typeof(IAnimauxChargementView), false, Tournee, Etape);
        }

        protected override void AllerPageSuivanteAsync()
        {
            NavigationService.Navigate(typeof(IConfirmationEnvoiEtapeView), false, Tournee, Etape, typeof(IMenuPrincipalChauffeurView), new object[] { Tournee });  //On retourne a la page principale
        }

        protected override async Task<bool> AvantEnregistrementEtapeAsync()
        {
            #region Date chargement dans le futur

            // If the date does not parse or the time is not a TimeSpan, DateHeureEtape keeps its
            // old value and the future-date check is skipped.
            if (ConvertUtils.TryConvertToDateTime(DateChargement, out DateTime? date) && date != null && HeureChargement.ValeurSaisie is TimeSpan heure)
            {
                // The parsed date is compared with the current moment before the entered time is
                // added to it.
                if (date > DateTime.Now)
                {
                    QuestionResult rep = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Properties.Resources.InfoDateChargementDansFutur, Properties.Resources.Informations);
                    if (rep != QuestionResult.Yes)
                    {
                        return false;
                    }
                }

                // Only hours and minutes are added, so a time of 14:35:20 adds 14 h and 35 min and
                // the seconds are dropped.
                Etape.DateHeureEtape = date.Value.AddHours(heure.Hours).AddMinutes(heure.Minutes);
            }
            #endregion

            //Check si durée chargement supérieur a 6h
            if (((TimeSpan)DureeChargement.ValeurSaisie).Hours > 6)
            {
                // The test above reads TimeSpan.Hours, the hours component only. So 6:59 passes,
                // 7:00 asks for confirmation, and 1 day 2 h passes because its Hours is 2.
                QuestionResult rep = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Properties.Resources.InfoDurcheChargementSup6, Properties.Resources.Informations);
                if (rep != QuestionResult.Yes)
                {
                    return false;
                }
            }

            Etape.Duree = (TimeSpan)DureeChargement.ValeurSaisie;


            Etape.Commentaire = (string)Commentaire.ValeurSaisie;
            Etape.Photo = this.Photo;

            // The step is set to EnCours whether or not any field changed.
            Etape.Etat = EtatEtape.EnCours;

            return true;
        }

        private void OnFieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            _modifie = true;

            // ParameterName is compared with "Commentaire", the ParentPropertyName given to the
            // comment field, so only comment edits refresh CommentaireSupprimable.
            if (e.ParameterName == nameof(Commentaire))
            {
                MajCommentaireSupprimable();
            }

            ControlerValiditeSaisie();
        }
    }
}
