/*
 * Drives the quality-info step of a pickup voucher: the last-meal date and time and an optional
 * dock time. On open it loads both times from the voucher into ValidationSaisieHeure fields and
 * hooks their change events to OnFieldValueChanged. Each edit marks the form modified and re-runs
 * ControlerValiditeSaisie, which sets SaisieValide. A load made up only of piglet lots makes the
 * last-meal time optional and the step always valid. AvantEnregistrementBonEnlevement copies the
 * entered values back onto the voucher before it is saved, and the navigation overrides pick the
 * previous and next screens.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Event;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    public class InfoQualiteViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        /// <summary>
        /// Today and yesterday are captured once, when the view opens, so the quick-pick flags
        /// compare against those fixed dates even if the view stays open past midnight.
        /// </summary>
        private DateTime _dateAujourdhui;
        private bool _estAujourdhui;
        private DateTime _dateHier;
        private bool _estHier;
        private bool _estAutreDate;
        private DateTime? _dateDernierRepas;
        private ValidationSaisieHeure _heureDernierRepas;
        private ValidationSaisieHeure _heureMiseQuai;
        private bool _heureMiseQuaiSupprimable;

        public DateTime DateAujourdhui
        {
            get { return _dateAujourdhui; }
            set { Set(ref _dateAujourdhui, value); }
        }
        public bool EstAujourdhui
        {
            get { return _estAujourdhui; }
            set { Set(ref _estAujourdhui, value); }
        }
        public DateTime DateHier
        {
            get { return _dateHier; }
            set { Set(ref _dateHier, value); }
        }
        public bool EstHier
        {
            get { return _estHier; }
            set { Set(ref _estHier, value); }
        }
        public bool EstAutreDate
        {
            get { return _estAutreDate; }
            set { Set(ref _estAutreDate, value); }
        }
        public DateTime? DateDernierRepas
        {
            get { return _dateDernierRepas; }
            set
            {
                // Only a real change of value marks the form modified, so re-selecting the same
                // date is not counted as an edit.
                if (Set(ref _dateDernierRepas, value))
                    _modifie = true;
            }
        }
        public ValidationSaisieHeure HeureDernierRepas
        {
            get { return _heureDernierRepas; }
            set { Set(ref _heureDernierRepas, value); }
        }
        public ValidationSaisieHeure HeureMiseQuai
        {
            get { return _heureMiseQuai; }
            set { Set(ref _heureMiseQuai, value); }
        }
        public bool HeureMiseQuaiSupprimable
        {
            get { return _heureMiseQuaiSupprimable; }
            set { Set(ref _heureMiseQuaiSupprimable, value); }
        }

        public ICommand SelectionnerDateCommand { get; private set; }
        public ICommand SupprimerHeureMiseQuaiCommand { get; private set; }

        public int NumeroEtapeBEAbattoir { get; } = 9;
        public int NumeroEtapeBETransfert { get; } = 8;

        public InfoQualiteViewModel() : base()
        {
            // A null parameter means no quick-pick date was given, and MajDateDernierRepasAsync
            // then opens a date picker.
            SelectionnerDateCommand = new RelayCommand<DateTime?>((date) => MajDateDernierRepasAsync(date));
            SupprimerHeureMiseQuaiCommand = new RelayCommand(async () =>
            {
                // The dock time is cleared only after the user answers Yes to the confirmation
                // question.
                if (await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Properties.Resources.ConfirmationSuppressionHeureMiseQuai, Properties.Resources.ConfirmationSuppression) == QuestionResult.Yes)
                    HeureMiseQuai.ValeurSaisie = null;
            });
        }

        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            SaisieValide = false;

            // A loading site whose ID starts with "99" switches the step numbering to the
            // collection type. An ID shorter than two characters never matches.
            if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement) && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
                UpdateNumeroEtape(TypeBonEnlevement.Transfert, true);


            DateAujourdhui = DateTime.Today.Date;
            DateHier = DateTime.Today.AddDays(-1).Date;
            // The time part is dropped here. It is loaded separately into HeureDernierRepas.
            DateDernierRepas = BonEnlevement.DateHeureDernierRepas?.Date;

            if (await VerifierPorcelets())
            {
                // For an all-piglet load the last-meal time is not required. Otherwise the field
                // keeps its default requirement.
                HeureDernierRepas = new ValidationSaisieHeure { ValeurSaisie = BonEnlevement.DateHeureDernierRepas?.TimeOfDay, ParentPropertyName = nameof(HeureDernierRepas), EstObligatoire = false };
            }
            else
                HeureDernierRepas = new ValidationSaisieHeure { ValeurSaisie = BonEnlevement.DateHeureDernierRepas?.TimeOfDay, ParentPropertyName = nameof(HeureDernierRepas) };
            // Validating the loaded value up front makes ValeurInvalide reflect the stored data
            // before the first validity check.
            HeureDernierRepas.ValiderValeurSaisie();
            HeureDernierRepas.FieldValueChanged += OnFieldValueChanged;

            HeureMiseQuai = new ValidationSaisieHeure { ValeurSaisie = BonEnlevement.HeureMiseQuai, EstObligatoire = false, ParentPropertyName = nameof(HeureMiseQuai) };
            HeureMiseQuai.FieldValueChanged += OnFieldValueChanged;
            HeureMiseQuai.ValiderValeurSaisie();
            MajHeureMiseQuaiSupprimable();
            MajDateSelectionnee();
            ControlerValiditeSaisie();
            // Reset after the initial assignments, because setting DateDernierRepas above can flag
            // the form as modified even though the user has not edited anything yet.
            _modifie = false;
        }

        /// <summary>
        /// Retourne vrai s'il ne s'agit que de porcelets
        /// </summary>
        private async Task<bool> VerifierPorcelets()
        {
            // Returns true only when at least one lot exists and every lot's pig type label is one
            // of the two piglet labels. A null or empty list returns false. For example, lots
            // labelled "Porcelets 8 kg" and "Porcelets 25 kg" give true, but adding any other
            // label gives false.
            var lots = await BusinessServices.LotService.FindWithTypePorcByBonEnlevementAsync(BonEnlevement.ID);
            if (lots != null && lots.Count > 0)
            {
                var estPorcelets = true;
                foreach (var lot in lots)
                {
                    if (lot.TypePorc.Libelle != "Porcelets 8 kg" && lot.TypePorc.Libelle != "Porcelets 25 kg")
                        estPorcelets = false;
                }
                return estPorcelets;
            }
            return false;
        }

        private async void ControlerValiditeSaisie()
        {
            if (await VerifierPorcelets())
            {
                // An all-piglet load is valid whatever the fields contain.
                SaisieValide = true;
                return;
            }

            // Otherwise a date must be chosen and neither time field may be flagged invalid. An
            // empty dock time passes because it is not required.
            SaisieValide = DateDernierRepas != null && !HeureDernierRepas.ValeurInvalide && !HeureMiseQuai.ValeurInvalide;
        }

        private async void MajDateDernierRepasAsync(DateTime? date)
        {
            // The picker starts on the current last-meal date, or on today when none is set. A
            // null result (cancelled) leaves the date unchanged, but the flags are still
            // refreshed.
            if (date == null)
                date = await MessageService.Instance.SelectDateAsync(DateDernierRepas ?? DateTime.Today);
            if (date != null)
            {
                DateDernierRepas = date;
                ControlerValiditeSaisie();
            }
            MajDateSelectionnee();
        }

        private void MajDateSelectionnee()
        {
            if (DateDernierRepas != null)
            {
                // The three flags are mutually exclusive. For example, if the view opened on the
                // 10th, a last meal on the 9th sets only EstHier, and one on the 5th sets only
                // EstAutreDate.
                EstAujourdhui = DateDernierRepas == DateAujourdhui;
                EstHier = DateDernierRepas == DateHier;
                EstAutreDate = !EstAujourdhui && !EstHier;
            }
            else
                EstHier = EstAutreDate = EstAujourdhui = false;
        }

        private void MajHeureMiseQuaiSupprimable()
        {
            HeureMiseQuaiSupprimable = HeureMiseQuai.ValeurSaisie != null;
        }

        protected override void AllerPagePrecedente()
        {
            // The previous screen is the counter-mark step when that entry is allowed for this
            // voucher, and the quality-approach step otherwise.
            if (BonEnlevement.SaisieContremarqueAutorisee)
                NavigationService.Navigate(typeof(IContremarqueView), false, SiteChargement, BonEnlevement);
            else
                NavigationService.Navigate(typeof(IDemarcheQualiteView), false, SiteChargement, BonEnlevement);
        }

        protected override void AllerPageSuivanteAsync()
        {
            // The driver profile goes to the lot comment screen instead of the transport screen.
            if (ProfilChauffeur)
            {
                NavigationService.Navigate(typeof(ICommentaireLotView), false, SiteChargement, BonEnlevement);
                return;
            }
            NavigationService.Navigate(typeof(ITransportView), false, SiteChargement, BonEnlevement);
        }

        protected override void AvantEnregistrementBonEnlevement()
        {
            // The voucher's last-meal value is overwritten only when both a date and a time are
            // present. The seconds are dropped, so 01:30:45 on the chosen day is stored as 01:30.
            if (DateDernierRepas != null && HeureDernierRepas.ValeurSaisie is TimeSpan)
            {
                var date = DateDernierRepas.Value;
                var heure = (TimeSpan)HeureDernierRepas.ValeurSaisie;
                BonEnlevement.DateHeureDernierRepas = date.Date.AddHours(heure.Hours).AddMinutes(heure.Minutes);
            }
            // Always written, so a cleared dock time stores null on the voucher.
            BonEnlevement.HeureMiseQuai = (TimeSpan?)HeureMiseQuai.ValeurSaisie;
        }

        private void OnFieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            _modifie = true;
            // Only a change to the dock time can change whether its delete command is offered.
            if (e.ParameterName == nameof(HeureMiseQuai))
                MajHeureMiseQuaiSupprimable();
            ControlerValiditeSaisie();
        }
    }
}
