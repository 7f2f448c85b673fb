/*
 * Runs the transport step of a bon d'enlèvement as a two-stage page: first a question with three
 * answers (carrier called, breeder transports, breeder transports to destination), then a form for
 * registration, approval number, loading date, time and duration, and unloading date and time.
 * OnViewOpened loads the mode flags and field wrappers from BonEnlevement, then subscribes to
 * field changes; each change marks _modifie and recomputes SaisieValide. QuestionAffichee selects
 * the stage shown, and the back and next commands move between the stages before leaving for the
 * neighbouring pages. On save, AvantEnregistrementBonEnlevement copies the form back into
 * BonEnlevement.
 */
using System;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Event;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    /// <summary>
    /// Page state lives in the three mode flags, the field wrappers and QuestionAffichee; _modifie,
    /// SaisieValide and BonEnlevement come from the base class.
    /// </summary>
    public class TransportViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        #region variables
        private bool _questionAffichee;
        /// <summary>
        /// The three mode flags are handled together: OnViewOpened and TraiterReponseQuestionAsync
        /// set all three, leaving exactly one true.
        /// </summary>
        private bool _appelTransporteur;
        private bool _eleveurTransportLuiMeme;
        private bool _eleveurTransportDestination;
        private ValidationSaisieTexte _immatriculation;
        private ValidationSaisieTexte _numeroAgrement;
        /// <summary>
        /// Dates are held as text and parsed with ConvertUtils each time validity is checked or the
        /// bon is filled, so text that fails to parse counts as missing.
        /// </summary>
        private string _dateChargement;
        private ValidationSaisieHeure _heureChargement;
        private ValidationSaisieHeure _dureeChargement;
        private string _dateDechargement;
        private ValidationSaisieHeure _heureDechargement;
        #endregion

        #region accesseurs

        public int NumeroEtapeBEAbattoir { get; } = 10;
        public int NumeroEtapeBETransfert { get; } = 9;
        /// <summary>
        /// Read only in OnViewOpened, where true forces the question stage to open first.
        /// </summary>
        public bool IsNextPage { get; set; }
        public bool QuestionAffichee
        {
            get { return _questionAffichee; }
            set
            {
                // Validity depends on the stage (see ControlerValiditeSaisie), so it is recomputed
                // whenever the stage changes.
                if (Set(ref _questionAffichee, value))
                {
                    ControlerValiditeSaisie();
                }

            }
        }

        public bool AppelTransporteur
        {
            get { return _appelTransporteur; }
            set
            {
                // MvvmLight Set returns true only when the value actually changes, so assigning
                // the same mode again does not mark the page as modified.
                if (Set(ref _appelTransporteur, value))
                {

                    _modifie = true;
                }
            }
        }

        public bool EleveurTransportLuiMeme
        {
            get { return _eleveurTransportLuiMeme; }
            set
            {
                if (Set(ref _eleveurTransportLuiMeme, value))
                {
                    _modifie = true;
                }
            }
        }

        public bool EleveurTransportDestination
        {
            get { return _eleveurTransportDestination; }
            set
            {
                if (Set(ref _eleveurTransportDestination, value))
                {
                    _modifie = true;
                }
            }
        }

        public ValidationSaisieTexte Immatriculation
        {
            get { return _immatriculation; }
            set { Set(ref _immatriculation, value); }
        }

        public ValidationSaisieTexte NumeroAgrement
        {
            get { return _numeroAgrement; }
            set { Set(ref _numeroAgrement, value); }
        }

        public string DateChargement
        {
            get { return _dateChargement; }
            set { Set(ref _dateChargement, value); }
        }

        public ValidationSaisieHeure HeureChargement
        {
            get { return _heureChargement; }
            set { Set(ref _heureChargement, value); }
        }

        public ValidationSaisieHeure DureeChargement
        {
            get { return _dureeChargement; }
            set { Set(ref _dureeChargement, value); }
        }

        public string DateDechargement
        {
            get { return _dateDechargement; }
            set { Set(ref _dateDechargement, value); }
        }


        public ValidationSaisieHeure HeureDechargement
        {
            get { return _heureDechargement; }
            set { Set(ref _heureDechargement, value); }
        }

        #endregion accesseurs

        #region commands
        public System.Windows.Input.ICommand ReponseQuestionCommand { get; private set; }

        #endregion commands

        #region constructeurs

        public TransportViewModel()
        {
            // The command parameter is the answer code as a string ("0", "1" or "2"), passed on to
            // TraiterReponseQuestionAsync.
            ReponseQuestionCommand = new RelayCommand<string>(async reponse => await TraiterReponseQuestionAsync(reponse));
            BackButtonCommand = new RelayCommand(AllerPagePrecedente);
            // On the question stage Next delegates to AllerPageSuivanteAsync, which may only
            // switch to the form. On the form, Next does nothing until the input is valid, and it
            // navigates only if the save succeeds.
            NextButtonCommand = new RelayCommand(async () =>
            {
                if (QuestionAffichee)
                {
                    AllerPageSuivanteAsync();
                }
                else if(SaisieValide)
                {
                    var resultat = await EnregistrerAsync();
                    if (!resultat)
                        return;
                    AllerPageSuivanteAsync();
                }
            });
        }

        #endregion


        #region methodes

        public async override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            SaisieValide = false;
            // A site code starting with "99" switches the step numbering to the transfer type; the
            // null or empty check keeps StartsWith from being called on null.
            if (!string.IsNullOrEmpty(BonEnlevement.IDBdPorcSiteDechargement)
                && BonEnlevement.IDBdPorcSiteDechargement.StartsWith("99", StringComparison.Ordinal))
            {
                UpdateNumeroEtape(TypeBonEnlevement.Transfert, true);
            }

            // A missing value in the bon counts as "not transporting himself", which selects the
            // carrier mode below.
            var estEleveurTransportLuiMeme = BonEnlevement.EleveurTransportLuiMeme ?? false;
            // The destination case is recognised by the Transporteur text matching the resource
            // value, and it takes priority over the stored boolean.
            if (BonEnlevement.Transporteur == Business.Properties.BusinessResources.EleveurTransportDestinatino_Valeur)
            {
                EleveurTransportLuiMeme = false;
                AppelTransporteur = false;
                EleveurTransportDestination = true;
            }
            else if (!estEleveurTransportLuiMeme)
            {
                EleveurTransportLuiMeme = false;
                AppelTransporteur = true;
                EleveurTransportDestination = false;
            }
            else
            {
                EleveurTransportLuiMeme = true;
                AppelTransporteur = false;
                EleveurTransportDestination = false;
            }

            QuestionAffichee = IsNextPage ||
                               !(_eleveurTransportLuiMeme && _eleveurTransportDestination);

            // Registration is mandatory and limited to 20 characters; a blank or whitespace-only
            // stored value starts as an empty string.
            Immatriculation = new ValidationSaisieTexte
            {
                ValeurSaisie = string.IsNullOrWhiteSpace(BonEnlevement.Immatriculation) ? string.Empty :BonEnlevement.Immatriculation,
                MaxLength = 20,
                EstObligatoire = true
            };
            // Approval number is optional, up to 45 characters.
            NumeroAgrement = new ValidationSaisieTexte
            {
                ValeurSaisie = string.IsNullOrWhiteSpace(BonEnlevement.NumeroAgrement) ? string.Empty : BonEnlevement.NumeroAgrement,
                MaxLength = 45,
                EstObligatoire = false
            };
            DateChargement = ConvertUtils.ConvertToString(BonEnlevement.DateHeureEnlevement);
            // Only the time-of-day part of DateHeureEnlevement is shown here; the date part goes
            // to DateChargement as text. A null date leaves the time empty.
            HeureChargement = new ValidationSaisieHeure
            {
                ValeurSaisie =
                    BonEnlevement.DateHeureEnlevement == null
                        ? (TimeSpan?)null
                        : BonEnlevement.DateHeureEnlevement.Value.TimeOfDay,
                ParentPropertyName = nameof(HeureChargement),
                EstObligatoire = false
            };
            DureeChargement = new ValidationSaisieHeure
            {
                ValeurSaisie = BonEnlevement?.DureeChargement,
                ParentPropertyName = nameof(DureeChargement),
                EstObligatoire = false
            };
            DateDechargement = ConvertUtils.ConvertToString(BonEnlevement.DateHeureDechargement);
            // Unlike the loading time, the unloading time is marked mandatory.
            HeureDechargement = new ValidationSaisieHeure
            {
                ValeurSaisie =
                    BonEnlevement.DateHeureDechargement == null
                        ? (TimeSpan?)null
                        : BonEnlevement.DateHeureDechargement.Value.TimeOfDay,
                ParentPropertyName = nameof(HeureDechargement),
                EstObligatoire = true
            };

            // Handlers are attached only after the wrappers are built and validated, so later
            // edits mark the page as modified and recompute SaisieValide.
            Immatriculation.FieldValueChanged += OnFieldValueChanged;
            Immatriculation.ValiderValeurSaisie();

            NumeroAgrement.FieldValueChanged += OnFieldValueChanged;
            NumeroAgrement.ValiderValeurSaisie();
            HeureChargement.ValiderValeurSaisie();
            DureeChargement.ValiderValeurSaisie();
            DureeChargement.FieldValueChanged += OnFieldValueChanged;
            HeureChargement.FieldValueChanged += OnFieldValueChanged;
            HeureDechargement.FieldValueChanged += OnFieldValueChanged;

            // _modifie is cleared last because the mode-flag setters above set it to true while
            // loading.
            ControlerValiditeSaisie();
            _modifie = false;
        }


        /// <summary>
        /// The destination case is stored as EleveurTransportLuiMeme true and told apart through
        /// Transporteur. In carrier mode only the flag (false) is written, and the other transport
        /// fields in the bon are left untouched.
        /// </summary>
        protected async override void AvantEnregistrementBonEnlevement()
        {
            base.AvantEnregistrementBonEnlevement();
            BonEnlevement.EleveurTransportLuiMeme = EleveurTransportLuiMeme || _eleveurTransportDestination;
            if (EleveurTransportLuiMeme || _eleveurTransportDestination)
            {
                if (EleveurTransportDestination)
                {
                    BonEnlevement.Transporteur = Business.Properties.BusinessResources.EleveurTransportDestinatino_Valeur;
                }
                else
                {
                    BonEnlevement.Transporteur = Business.Properties.BusinessResources.EleveurTransportLuiMeme_Valeur;
                }
                BonEnlevement.Immatriculation = (string) Immatriculation.ValeurSaisie;
                BonEnlevement.NumeroAgrement = (string)NumeroAgrement.ValeurSaisie;
                DateTime? date;
                if (ConvertUtils.TryConvertToDateTime(DateChargement, out date) && date.HasValue
                    && HeureChargement.ValeurSaisie is TimeSpan)
                {
                    var timeOfDay = (TimeSpan)HeureChargement.ValeurSaisie;
                    // Only hours and minutes are added to the parsed date, so a time of 14:37:50
                    // adds 14 h 37 min and drops the seconds.
                    BonEnlevement.DateHeureEnlevement = date.Value.AddHours(timeOfDay.Hours).AddMinutes(timeOfDay.Minutes);
                }
                else
                    BonEnlevement.DateHeureEnlevement = DateTime.Now;

                try
                {
                    // Unboxing a null ValeurSaisie to TimeSpan throws NullReferenceException,
                    // which is caught here to store a five-minute default.
                    BonEnlevement.DureeChargement = (TimeSpan)DureeChargement.ValeurSaisie;
                }
                catch (NullReferenceException)
                {
                    BonEnlevement.DureeChargement = TimeSpan.Parse("00:05");
                }

                DateTime? date2;
                if (ConvertUtils.TryConvertToDateTime(DateDechargement, out date2) && date2.HasValue
                    && HeureDechargement.ValeurSaisie is TimeSpan)
                {
                    var timeOfDay = (TimeSpan)HeureDechargement.ValeurSaisie;
                    BonEnlevement.DateHeureDechargement = date2.Value.AddHours(timeOfDay.Hours).AddMinutes(timeOfDay.Minutes);
                }
                else
                    BonEnlevement.DateHeureDechargement = DateTime.Now;
            }

        }

        /// <summary>
        /// Stores the signature bytes on the bon (not on an audit object, despite the method name);
        /// it is persisted only when the bon is next saved.
        /// </summary>
        public void SetSignatureToCurrentAudit(byte[] signature)
        {
            BonEnlevement.SignatureDestinataire = signature;
        }

        public void DeleteSignatureToCurrentBonEnlevement()
        {
            BonEnlevement.SignatureDestinataire = null;
        }

        /// <summary>
        /// All three flags are cleared first so the chosen answer leaves exactly one mode set.
        /// Answer "0" saves and leaves the page right away. Answers "1" and "2" only switch to the
        /// form.
        /// </summary>
        private async  Task TraiterReponseQuestionAsync(string reponse)
        {
            AppelTransporteur = false;
            EleveurTransportLuiMeme = false;
            EleveurTransportDestination = false;

            if (reponse == "0")
            {
                AppelTransporteur = true;
                // Confirmation is asked only if the bon currently records self-transport; a null
                // value skips it. Yes clears the transport data and sets NotificationEstDeleguee;
                // the save below runs whatever the answer.
                if (BonEnlevement.EleveurTransportLuiMeme ?? false)
                {
                    var question = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo,
                        Resources.ConfirmationSuppressionEleveurTransportLuiMeme,
                        Resources.ConfirmationSuppression);
                    if (question == QuestionResult.Yes)
                    {
                        BonEnlevement.EleveurTransportLuiMeme = false;
                        BonEnlevement.NotificationEstDeleguee = true;
                        ReinitialiserBon();
                    }
                }
                var resultat = await EnregistrerAsync();
                if (!resultat)
                    return;
                AllerPageSuivanteAsync();
            }
            else if (reponse == "1")
            {
                // The message is built before any reset, so it shows the driver code and carrier
                // currently in the bon.
                var message = string.Format(Resources.ConfirmationSuppressionTransport,
                    BonEnlevement.CodeChauffeur, BonEnlevement.Transporteur);
                EleveurTransportLuiMeme = true;
                // Here a null value counts as self-transport, so a bon with no recorded choice
                // switches without a prompt; only an explicit false asks to drop the carrier data.
                var estTransporteurLuiMeme = BonEnlevement.EleveurTransportLuiMeme ?? true;
                if (!estTransporteurLuiMeme)
                {
                    var question = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, message,
                        Resources.ConfirmationSuppression);
                    if (question == QuestionResult.Yes)
                    {
                        BonEnlevement.EleveurTransportLuiMeme = true;
                        BonEnlevement.NotificationEstDeleguee = false;
                        // Yes resets both the bon and the form, so the self-transport form starts
                        // empty.
                        ReinitialiserBon();
                        ReinitialiserFormulaire();
                    }
                }
                QuestionAffichee = false;
            }
            else if (reponse == "2")
            {
                // Same flow as answer "1", but for the destination mode.
                EleveurTransportDestination = true;
                var message = string.Format(Resources.ConfirmationSuppressionTransport,
                    BonEnlevement.CodeChauffeur, BonEnlevement.Transporteur);
                var estTransporteurLuiMeme = BonEnlevement.EleveurTransportLuiMeme ?? true;
                if (!estTransporteurLuiMeme)
                {
                    var question = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, message,
                        Resources.ConfirmationSuppression);
                    if (question == QuestionResult.Yes)
                    {
                        BonEnlevement.EleveurTransportLuiMeme = true;
                        BonEnlevement.NotificationEstDeleguee = false;
                        ReinitialiserBon();
                        ReinitialiserFormulaire();
                    }
                }
                QuestionAffichee = false;
            }
        }
        /// <summary>
        /// Empties every form input. The wrappers keep their settings (length, mandatory flag), so
        /// only the entered values are lost.
        /// </summary>
        private void ReinitialiserFormulaire()
        {
            Immatriculation.ValeurSaisie = null;
            NumeroAgrement.ValeurSaisie = null;
            DateChargement = null;
            HeureChargement.ValeurSaisie = null;
            DureeChargement.ValeurSaisie = null;
            DateDechargement = null;
            HeureDechargement.ValeurSaisie = null;
            
        }
        /// <summary>
        /// Clears the transport fields stored in the bon and also empties the unloading date and
        /// time inputs of the form.
        /// </summary>
        private void ReinitialiserBon()
        {
            BonEnlevement.Immatriculation = null;
            BonEnlevement.NumeroAgrement = null;
            BonEnlevement.DateHeureEnlevement = null;
            BonEnlevement.DureeChargement = null;
            BonEnlevement.Transporteur = null;

            DateDechargement = null;
            HeureDechargement.ValeurSaisie = null;

        }

        /// <summary>
        /// From the form, Back returns to the question. From the question, it asks whether to save
        /// and leaves for the quality info page only if DemanderConfirmationEnregistrementAsync
        /// returns true.
        /// </summary>
        protected async override void AllerPagePrecedente()
        {
            if (!QuestionAffichee)
                QuestionAffichee = true;
            else
            {
                var result = await DemanderConfirmationEnregistrementAsync();
                if (result)
                    NavigationService.Navigate(typeof(IInfoQualiteView), false, SiteChargement,
                        BonEnlevement);
            }
        }

        /// <summary>
        /// On the question stage with a self or destination mode chosen, this switches to the form
        /// instead of navigating. In carrier mode, or from the form, it goes to the comment page.
        /// </summary>
        protected override void AllerPageSuivanteAsync()
        {
            if (QuestionAffichee)
            {
                if (EleveurTransportLuiMeme || EleveurTransportDestination)
                {
                    QuestionAffichee = false;
                    return;
                }
            }
            NavigationService.Navigate(typeof(ICommentaireLotView), false, SiteChargement, BonEnlevement);
        }

        private void ControlerValiditeSaisie()
        {
            // The question stage needs no input, so it is always valid and Next stays usable
            // there.
            if (QuestionAffichee)
            {
                SaisieValide = true;
                return;
            }

            SaisieValide = ControlerTransportSaisi();
        }

        /// <summary>
        /// Returns true when navigation may proceed. With no changes it proceeds silently. "Oui"
        /// saves only if the form is complete, otherwise it shows the form and stays. "Non" proceeds
        /// without saving, and cancel stays.
        /// </summary>
        protected async override Task<bool> DemanderConfirmationEnregistrementAsync()
        {
            if (_modifie)
            {
                var reponse = await MessageService.Instance.AskQuestionAsync(
                    QuestionType.YesNoCancel, Resources.ConfirmationEnregistrement, 
                    Resources.DemandeConfirmation);
                if (reponse == QuestionResult.Yes)
                {
                    // On the question stage SaisieValide is always true, so the form is checked
                    // again here for the self or destination modes. Failing either test shows the
                    // form and cancels navigation.
                    if (!SaisieValide || ((EleveurTransportLuiMeme || EleveurTransportDestination) && !ControlerTransportSaisi()))
                    {
                        QuestionAffichee = false;
                        return false;
                    }
                    var resultat = await EnregistrerAsync();
                    return resultat;

                }
                if (reponse == QuestionResult.Cancel)
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Every one of these is required: a non-empty registration, both dates parsing with their
        /// times entered, and a duration. The approval number is not checked. Example: a loading
        /// date that parses but has an empty time leaves dateChargement null, so the result is
        /// false.
        /// </summary>
        private bool ControlerTransportSaisi()
        {
            bool isValid = true;
            string immatriculation = null;
            TimeSpan? dureeChargement = null;
            TimeSpan? heureChargement = null;
            TimeSpan? heureDechargement = null;
            DateTime? dateChargement = null;
            DateTime? dateDeChargement = null;
            if (Immatriculation != null)
                immatriculation = (string)Immatriculation.ValeurSaisie;
            DateTime? dateTempo;
            if (ConvertUtils.TryConvertToDateTime(DateChargement, out dateTempo))
            {
                if (dateTempo != null)
                    if (HeureChargement.ValeurSaisie is TimeSpan)
                    {
                        var timeOfDay = (TimeSpan)HeureChargement.ValeurSaisie;
                        dateChargement = dateTempo;
                        heureChargement = timeOfDay;
                    }
            }
            if (ConvertUtils.TryConvertToDateTime(DateDechargement, out dateTempo))
            {
                if (dateTempo != null)
                    if (HeureDechargement.ValeurSaisie is TimeSpan)
                    {
                        var timeOfDay = (TimeSpan)HeureDechargement.ValeurSaisie;
                        dateDeChargement = dateTempo;
                        heureDechargement = timeOfDay;
                    }
            }
            // The null checks on the wrapper and its value keep the unboxing cast from throwing.
            if (DureeChargement != null && DureeChargement.ValeurSaisie != null)
            {
                dureeChargement = (TimeSpan)DureeChargement.ValeurSaisie;
            }
            if (string.IsNullOrEmpty(immatriculation)) isValid = false;
            if (dateChargement == null) isValid = false;
            if (dateDeChargement == null) isValid = false;
            if (dureeChargement == null) isValid = false;
            if (heureChargement == null) isValid = false;
            if (heureDechargement == null) isValid = false;
            return isValid;
        }

        /// <summary>
        /// Shared handler for every subscribed field: any edit marks the page as modified and
        /// recomputes SaisieValide.
        /// </summary>
        private void OnFieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            _modifie = true;
            ControlerValiditeSaisie();
        }

        #endregion methodes

    }
}
