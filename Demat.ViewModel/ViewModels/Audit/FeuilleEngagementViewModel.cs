/*
 * Drives a five-step wizard that fills in an engagement sheet for the current audit. The steps
 * are: animal types, breeder details, place and breeder signature, auditor details and signature,
 * then a recap. Exactly one panel flag (IsEngagementVisible, IsInfoVisible, IsConditionVisible,
 * IsSignatureVisible, IsValidationVisible, IsRecapVisible) is expected to be true at a time, with
 * Etape tracking the step number. NextCommand validates only the visible panel through
 * ControlerValiditeSaisie, moves one panel forward, then writes every field as answers keyed by
 * question codes such as FE2-1 or FE5-3. OnViewOpened reads the "FicheValidated" audit parameter,
 * reloads the fields from stored answers and builds the recap cards when the sheet is validated;
 * Audit must be set before the view opens. ValiderCommand and DeleteCommand store "FicheValidated"
 * as "true" or "false", and both signatures are stored on the audit itself through AuditService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Objects.Audit;
using Demat.ViewModel.ValidationSaisie;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using System.Collections.ObjectModel;
using Demat.Business.BusinessService.Interface;

namespace Demat.ViewModel.ViewModels.Audit
{
    public class FeuilleEngagementViewModel : DematViewModelBase
    {
        #region Elements de la vue

        /// <summary>
        /// Breeder identifier, stored under question FE2-1; step 2 accepts it only when its text is
        /// exactly 8 characters long (for example "12345678" passes and "1234567" fails).
        /// </summary>
        protected ValidationSaisieTexte _reponseEDE = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseEDE
        {
            get { return _reponseEDE; }
            set { Set(ref _reponseEDE, value); }
        }
        /// <summary>
        /// "Le" date of the place-and-signature step, stored under FE4-2 as DateLe.ToString() and
        /// parsed back with DateTime.TryParse, falling back to now when parsing fails.
        /// </summary>
        protected DateTime _dateLe = DateTime.Now;
        public DateTime DateLe
        {
            get { return _dateLe; }
            set { Set(ref _dateLe, value); }
        }
        /// <summary>
        /// Engagement date, stored under FE5-3; the presence of an FE5-3 answer is what
        /// ActualiserRecap uses to decide whether recap cards can be built, and it is what
        /// DeleteCommand removes.
        /// </summary>
        protected DateTime _dateEngagement = DateTime.Now;
        public DateTime DateEngagement
        {
            get { return _dateEngagement; }
            set { Set(ref _dateEngagement, value); }
        }
        /// <summary>
        /// Company name, stored under FE2-2; step 2 requires more than one character.
        /// </summary>
        protected ValidationSaisieTexte _reponseRaisonSociale = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseRaisonSociale
        {
            get { return _reponseRaisonSociale; }
            set { Set(ref _reponseRaisonSociale, value); }
        }
        /// <summary>
        /// Name field, stored under FE2-3 and shown in the recap; step 2 applies no length check to
        /// it.
        /// </summary>
        protected ValidationSaisieTexte _reponseNomprenom = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseNomprenom
        {
            get { return _reponseNomprenom; }
            set { Set(ref _reponseNomprenom, value); }
        }
        /// <summary>
        /// Address, stored under FE2-4; step 2 requires more than one character.
        /// </summary>
        protected ValidationSaisieTexte _reponseAdresse = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseAdresse
        {
            get { return _reponseAdresse; }
            set { Set(ref _reponseAdresse, value); }
        }
        /// <summary>
        /// Postcode and town, stored under FE2-5; step 2 requires more than three characters.
        /// </summary>
        protected ValidationSaisieTexte _reponseCpVille = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseCpVille
        {
            get { return _reponseCpVille; }
            set { Set(ref _reponseCpVille, value); }
        }
        /// <summary>
        /// Holds only the error state for the farm-type picker; its own value is never saved,
        /// because FE2-9 is written from SelectedItem.Key.
        /// </summary>
        protected ValidationSaisieTexte _reponseTypeElevage2= new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseTypeElevage2
        {
            get { return _reponseTypeElevage2; }
            set { Set(ref _reponseTypeElevage2, value); }
        }
        /// <summary>
        /// Mobile number, stored under FE2-6; step 2 requires exactly 10 characters, so
        /// "0612345678" passes and "06 12 34 56 78" does not.
        /// </summary>
        protected ValidationSaisieTexte _reponsePortable = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponsePortable
        {
            get { return _reponsePortable; }
            set { Set(ref _reponsePortable, value); }
        }
        /// <summary>
        /// Email, stored under FE2-7; step 2 only requires more than five characters and does not
        /// check the format.
        /// </summary>
        protected ValidationSaisieTexte _reponseEmail = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseEmail
        {
            get { return _reponseEmail; }
            set { Set(ref _reponseEmail, value); }
        }
        /// <summary>
        /// Stored under FE2-8; step 2 requires exactly 5 characters, and when no saved answer
        /// exists ActualiserReponses fills it with Audit.Nom.
        /// </summary>
        protected ValidationSaisieTexte _reponseIDM = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseIDM
        {
            get { return _reponseIDM; }
            set { Set(ref _reponseIDM, value); }
        }
        /// <summary>
        /// "Fait à" place, stored under FE4-1; step 4 requires at least two characters through
        /// CheckInput.
        /// </summary>
        protected ValidationSaisieTexte _reponseFaitA = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseFaitA
        {
            get { return _reponseFaitA; }
            set { Set(ref _reponseFaitA, value); }
        }
        protected ValidationSaisieDate _reponseLe = new ValidationSaisieDate();
        public ValidationSaisieDate ReponseLe
        {
            get { return _reponseLe; }
            set { Set(ref _reponseLe, value); }
        }
        /// <summary>
        /// Carries the error state for the breeder signature (Audit.Signature1) checked on step 4.
        /// </summary>
        protected ValidationSaisieTexte _reponseSignature = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseSignature
        {
            get { return _reponseSignature; }
            set { Set(ref _reponseSignature, value); }
        }
        /// <summary>
        /// Carries the error state for the auditor signature (Audit.Signature2) checked on step 5.
        /// </summary>
        protected ValidationSaisieTexte _reponseSignature2 = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseSignature2
        {
            get { return _reponseSignature2; }
            set { Set(ref _reponseSignature2, value); }
        }
        /// <summary>
        /// Stored under FE5-1; checked on step 5 and again on the recap for at least two
        /// characters.
        /// </summary>
        protected ValidationSaisieTexte _reponseIdUtilisateur = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseIdUtilisateur
        {
            get { return _reponseIdUtilisateur; }
            set { Set(ref _reponseIdUtilisateur, value); }
        }
        /// <summary>
        /// Stored under FE5-2; step 5 requires at least two characters.
        /// </summary>
        protected ValidationSaisieTexte _reponseEntiteSup = new ValidationSaisieTexte();
        public ValidationSaisieTexte ReponseEntiteSup
        {
            get { return _reponseEntiteSup; }
            set { Set(ref _reponseEntiteSup, value); }
        }
        /// <summary>
        /// Carries the error state for the DateEngagement check on step 5; the date itself lives in
        /// DateEngagement.
        /// </summary>
        protected ValidationSaisieDate _reponseDateEngagement = new ValidationSaisieDate();
        public ValidationSaisieDate ReponseDateEngagement
        {
            get { return _reponseDateEngagement; }
            set { Set(ref _reponseDateEngagement, value); }
        }
        /// <summary>
        /// Current step number, 1 to 5; the recap panel keeps 5 because moving into it does not
        /// change Etape.
        /// </summary>
        protected int _etape;
        public int Etape
        {
            get { return _etape; }
            set { Set(ref _etape, value); }
        }
        /// <summary>
        /// Total number of steps shown alongside Etape, fixed to 5 in the constructor.
        /// </summary>
        protected int _nombreEtape;
        public int NombreEtape
        {
            get { return _nombreEtape; }
            set { Set(ref _nombreEtape, value); }
        }
        /// <summary>
        /// Step 1 panel flag; UpdateNextAsync and UpdatePreviousAsync test the panel flags in a
        /// fixed else-if order, so if several are true at once the first in that order decides the
        /// move.
        /// </summary>
        protected bool _isEngagementVisible;
        public bool IsEngagementVisible
        {
            get { return _isEngagementVisible; }
            set { Set(ref _isEngagementVisible, value); }
        }
        protected bool _isInfoVisible;
        public bool IsInfoVisible
        {
            get { return _isInfoVisible; }
            set { Set(ref _isInfoVisible, value); }
        }
        protected bool _isConditionVisible;
        public bool IsConditionVisible
        {
            get { return _isConditionVisible; }
            set { Set(ref _isConditionVisible, value); }
        }
        protected bool _isSignatureVisible;
        public bool IsSignatureVisible
        {
            get { return _isSignatureVisible; }
            set { Set(ref _isSignatureVisible, value); }
        }
        /// <summary>
        /// Breeder signature pad versus stored image; OnViewOpened derives both flags from whether
        /// Audit.Signature1 holds any bytes.
        /// </summary>
        protected bool _isSignaturePadVisible;
        public bool IsSignaturePadVisible
        {
            get { return _isSignaturePadVisible; }
            set { Set(ref _isSignaturePadVisible, value); }
        }
        /// <summary>
        /// Auditor signature pad versus stored image, derived the same way from Audit.Signature2.
        /// </summary>
        protected bool _isSignaturePad2Visible;
        public bool IsSignaturePad2Visible
        {
            get { return _isSignaturePad2Visible; }
            set { Set(ref _isSignaturePad2Visible, value); }
        }
        protected bool _isSignatureImageVisible;
        public bool IsSignatureImageVisible
        {
            get { return _isSignatureImageVisible; }
            set { Set(ref _isSignatureImageVisible, value); }
        }
        protected bool _isSignatureImage2Visible;
        public bool IsSignatureImage2Visible
        {
            get { return _isSignatureImage2Visible; }
            set { Set(ref _isSignatureImage2Visible, value); }
        }
        protected bool _isTypeEngagementImageVisible;
        public bool IsTypeEngagementImageVisible
        {
            get { return _isTypeEngagementImageVisible; }
            set { Set(ref _isTypeEngagementImageVisible, value); }
        }
        protected string _signaturePath;
        public string SignaturePath
        {
            get { return _signaturePath; }
            set { Set(ref _signaturePath, value); }
        }
        protected bool _isValidationVisible;
        public bool IsValidationVisible
        {
            get { return _isValidationVisible; }
            set { Set(ref _isValidationVisible, value); }
        }
        /// <summary>
        /// Recap panel flag; while it is true, Next runs ValiderCommand and Previous returns to
        /// step 5.
        /// </summary>
        protected bool _isRecapVisible;
        public bool IsRecapVisible
        {
            get { return _isRecapVisible; }
            set { Set(ref _isRecapVisible, value); }
        }
        /// <summary>
        /// Signature du client (image PNG) et champs de la demande de signature, vidés à chaque nouvelle saisie.
        /// </summary>
        public byte[] ClientSignature { get; set; }
        /// <summary>
        /// Raw byte fields settable by the view; the shown logic does not read them.
        /// </summary>
        public byte[] DemandeSignature { get; set; }
        public byte[] FaitSignature { get; set; }
        public byte[] FaitAccordSignature { get; set; }
        /// <summary>
        /// Flux de l'image de la signature du client, null s'il n'y en a pas.
        /// </summary>
        public System.IO.Stream GetSignature()
        {
            // Each call wraps ClientSignature in a new MemoryStream, which the caller should
            // dispose; a null array gives a null stream rather than an empty one.
            return ClientSignature == null ? null : new System.IO.MemoryStream(ClientSignature);
        }
        /// <summary>
        ///  Identitifiant de l’utilsateur qui fait courrent le contrôle
        /// </summary>
        protected string _idUtilisateur;
        public string IdUtilisateur
        {
            get { return _idUtilisateur; }
            set { Set(ref _idUtilisateur, value); }
        }
        

        /// <summary>
        /// Liste des types d'élevage possibles
        /// </summary>
        public Dictionary<string,string> Types = new Dictionary<string, string>()
        {
            {"NE", "Naisseur Engraisseur"},
            {"N", "Naisseur srtict"},
            {"NPS", "Naisseur Post-Sevreur"},
            {"PS", "Post-Sevreur"},
            {"PSE", "Post-Sevreur Engraisseur"},
            {"E", "Engraisseur"}
        };

        /// <summary>
        /// Builds a fresh list from Types on every read; SelectedItem is later matched against
        /// Types by key, not by reference to an item from this list.
        /// </summary>
        public List<KeyValuePair<string, string>> PickerItemList
        {
            get { return Types.ToList(); }
        }

        /// <summary>
        /// Objet de sélection du picker
        /// </summary>
        protected KeyValuePair<string, string> _selectedItem;
        /// <summary>
        /// The default KeyValuePair has a null Key, which is how "no farm type chosen" is detected
        /// by string.IsNullOrEmpty in validation and in SaveAnswersAsync.
        /// </summary>
        public KeyValuePair<string, string> SelectedItem
        {
            get { return _selectedItem; }
            set { Set(ref _selectedItem, value); }
        }

        /// <summary>
        ///  Indique si la signature est nulle.
        /// </summary>
        protected bool _isSignatureNull;
        /// <summary>
        /// Only set to true in the constructor; the signature checks read Audit.Signature1 and
        /// Signature2 directly.
        /// </summary>
        public bool IsSignatureNull
        {
            get { return _isSignatureNull; }
            set { Set(ref _isSignatureNull, value); }
        }

        /// <summary>
        /// Indique si la fiche a été validée
        /// </summary>
        protected bool _isFicheAssociated;
        /// <summary>
        /// Set in OnViewOpened from the "FicheValidated" parameter; when true, the recap is built
        /// on opening.
        /// </summary>
        public bool IsFicheAssociated
        {
            get { return _isFicheAssociated; }
            set { Set(ref _isFicheAssociated, value); }
        }

        /// <summary>
        /// Objet de l'audit en cours
        /// </summary>
        public IAudit Audit { get; set; }

        //la question sélectionnée
        protected IQuestion _questionEng;
        /// <summary>
        /// The FE1-1 question of the audit's questionnaire, whose answer list feeds ReponsesEng.
        /// </summary>
        public IQuestion QuestionEng
        {
            get { return _questionEng; }
            set { Set(ref _questionEng, value); }
        }
        //les réponses à la question sélectionnée
        protected IList<ReponseAffichee> _reponsesEng;
        /// <summary>
        /// FE1-1 choices left after the category filtering in ActualiserReponses, each flagged
        /// Selected when an answer for it is already saved.
        /// </summary>
        public IList<ReponseAffichee> ReponsesEng
        {
            get { return _reponsesEng; }
            set { Set(ref _reponsesEng, value); }
        }

        //les choix sélectionnés
        protected IList<ReponseAffichee> _selectedChoice;
        /// <summary>
        /// Choices picked by the user for FE1-1; step 1 requires at least one, SaveAnswersAsync
        /// writes them as a multi-answer, and the recap lists their Intitule values.
        /// </summary>
        public IList<ReponseAffichee> SelectedChoice
        {
            get { return _selectedChoice; }
            set { Set(ref _selectedChoice, value); }
        }

        protected IList<IUtilisateurReponse> _answerSaved;
        public IList<IUtilisateurReponse> AnswerSaved
        {
            get { return _answerSaved; }
            set { Set(ref _answerSaved, value); }
        }

        protected string _typeEngagementRecap;
        public string TypeEngagementRecap
        {
            get { return _typeEngagementRecap; }
            set { Set(ref _typeEngagementRecap, value); }
        }

        protected string _typeElevageRecap;
        public string TypeElevageRecap
        {
            get { return _typeElevageRecap; }
            set { Set(ref _typeElevageRecap, value); }
        }

        protected string _dateEngagementRecap;
        public string DateEngagementRecap
        {
            get { return _dateEngagementRecap; }
            set { Set(ref _dateEngagementRecap, value); }
        }

        /// <summary>
        /// Step 1 error text, set when SelectedChoice is empty and cleared when it is not.
        /// </summary>
        protected string _messageErreurEngagement;
        public string MessageErreurEngagement
        {
            get { return _messageErreurEngagement; }
            set { Set(ref _messageErreurEngagement, value); }
        }

        /// <summary>
        /// Newline-joined notes, one per animal category whose type-specific questions returned
        /// results in ActualiserReponses.
        /// </summary>
        protected string _messageManqueEngagement;
        public string MessageManqueEngagement
        {
            get { return _messageManqueEngagement; }
            set { Set(ref _messageManqueEngagement, value); }
        }

        /// <summary>
        /// The four recap cards built by ActualiserRecap, in the order animals, breeder, place,
        /// auditor.
        /// </summary>
        protected IList<ElementRecapitulatif> _elementsRecapitulatifs;
        public IList<ElementRecapitulatif> ElementsRecapitulatifs
        {
            get { return _elementsRecapitulatifs; }
            set { Set(ref _elementsRecapitulatifs, value); }
        }

        public ICommand PreviousCommand { get; }
        public ICommand FaitACommand { get; }
        public ICommand EngagementCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand ValiderCommand { get; }
        #endregion        
        #region contructeur & Commandes
        /// <summary>
        /// The constructor wires the commands and puts the view on step 1 with every field empty
        /// and dates set to now.
        /// </summary>
        public FeuilleEngagementViewModel() : base()
        {
            SaisieValide = false;

            // Plain back navigation, reused by DeleteCommand and by abandoning from step 1.
            AccueilCommand = new RelayCommand(() =>
            {
                NavigationService.GoBack();
            });
            // Validates the visible panel; on the recap this checks both signatures, the chosen
            // animals and the auditor name. Only on success does it store FicheValidated = "true",
            // leave the view and then show the success message.
            ValiderCommand = new RelayCommand(async () =>
            {

                if (await ControlerValiditeSaisie())
                {
                    var audit = new ParametrageAudit
                    {
                        AuditId = this.Audit.ID,
                        Cle = "FicheValidated",
                        Valeur = "true"
                    };
                    await BusinessServices.ParametrageAuditService.UpsertParametrage(audit);
                    NavigationService.GoBack();
                    await MessageService.Instance.DisplayInfoMessageAsync("La fiche d'engagement a été validée", "Succès");
                }
            });
            // Start state: the animal step is shown and both signature pads are visible until
            // OnViewOpened inspects the audit.
            Etape = 1;
            NombreEtape = 5;
            SignaturePath = "";
            TypeEngagementRecap = "";
            TypeElevageRecap = "";
            DateEngagementRecap = "";
            IsEngagementVisible = true;
            IsInfoVisible = false;
            IsConditionVisible = false;
            IsSignatureVisible = false;
            IsSignaturePadVisible = true;
            IsSignaturePad2Visible = true;
            IsSignatureImageVisible = false;
            IsSignatureImage2Visible = false;
            IsTypeEngagementImageVisible = false;
            IsValidationVisible = false;
            IsRecapVisible = false;
            IsFicheAssociated = false;
            MessageManqueEngagement = "";
            // UpdateNextAsync's task is not awaited, so Execute returns before validation,
            // navigation and saving finish; the signature methods call Execute right after their
            // own save.
            NextCommand = new RelayCommand(() =>
            {
                UpdateNextAsync();
            });
            // Jumps from the recap straight to step 4; only the recap flag is cleared, and the
            // other panel flags are left as they are.
            FaitACommand = new RelayCommand(() =>
            {

                IsSignatureVisible = true;
                IsRecapVisible = false;
                Etape = 4;
            });
            // Jumps from the recap straight to step 5, clearing only the recap flag.
            EngagementCommand = new RelayCommand(() =>
            {
                IsValidationVisible = true;
                IsRecapVisible = false;
                Etape = 5;
            });
            // After a Yes answer, removes any saved FE5-3 answers so that ActualiserRecap no
            // longer builds cards, marks FicheValidated "false" and goes back. A No answer changes
            // nothing.
            DeleteCommand = new RelayCommand(async () =>
            {
                var result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, "Etes-vous sur de vouloir supprimer l'engagement du contrôle en cours ?");
                if (result == QuestionResult.Yes)
                {
                    var reponsesExistantes = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(this.Audit.ID, "FE5-3");
                    if (reponsesExistantes != null && reponsesExistantes.Count > 0)
                    {
                        await BusinessServices.UtilisateurReponseService.DeleteAsync(reponsesExistantes);
                    }

                    var audit = new ParametrageAudit
                    {
                        AuditId = this.Audit.ID,
                        Cle = "FicheValidated",
                        Valeur = "false"
                    };
                    await BusinessServices.ParametrageAuditService.UpsertParametrage(audit);
                    AccueilCommand.Execute(this);
                }
            });
            // As with NextCommand, the returned task is not awaited.
            PreviousCommand = new RelayCommand(() =>
            {
                UpdatePreviousAsync();
            });
            // Resets the FE1-1 state and gives every field a new validation holder, so no value or
            // error flag from an earlier use survives construction.
            QuestionEng = null;
            ReponsesEng = new List<ReponseAffichee>();
            SelectedChoice = new List<ReponseAffichee>();
            IsSignatureNull = true;
            MessageErreurEngagement = "";
            ReponseEDE = new ValidationSaisieTexte();
            ReponseRaisonSociale = new ValidationSaisieTexte();
            ReponseAdresse = new ValidationSaisieTexte();
            ReponseCpVille = new ValidationSaisieTexte();
            ReponseNomprenom = new ValidationSaisieTexte();
            ReponsePortable = new ValidationSaisieTexte();
            ReponseEmail = new ValidationSaisieTexte();
            ReponseIDM = new ValidationSaisieTexte();
            ReponseTypeElevage2 = new ValidationSaisieTexte();
            ReponseFaitA = new ValidationSaisieTexte();
            DateLe = DateTime.Now;
            DateEngagement = DateTime.Now;
            ReponseSignature = new ValidationSaisieTexte();
            ReponseSignature2 = new ValidationSaisieTexte();
            ReponseIdUtilisateur = new ValidationSaisieTexte();
            ReponseEntiteSup = new ValidationSaisieTexte();
            ReponseDateEngagement = new ValidationSaisieDate();
        }

        /// <summary>
        /// Each opening restarts at step 1 and then reloads everything from storage. The method is
        /// async void, so the view can appear before the answers and recap are loaded.
        /// </summary>
        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            Etape = 1;
            IsEngagementVisible = true;
            IsInfoVisible = false;
            IsConditionVisible = false;
            IsSignatureVisible = false;
            IsRecapVisible = false;
            // Reads every parameter of the audit and keeps only the first with key
            // "FicheValidated".
            var parametrages = await BusinessServices.ParametrageAuditService.GetAllByAuditIdAsync(this.Audit.ID);
            var ficheValidated = parametrages.FirstOrDefault(p => p.Cle == "FicheValidated");
            IsFicheAssociated = false;
            // The comparison upper-cases the value, so "true", "True" and "TRUE" all mark the
            // sheet as validated.
            if (ficheValidated != null && ficheValidated.Valeur.ToUpper() == "TRUE")
            {
                IsFicheAssociated = true;
            }
            TypeEngagementRecap = "";
            TypeElevageRecap = "";
            IsValidationVisible = false;
            // Answers must be reloaded before the recap is built, because the recap text is read
            // from the fields that ActualiserReponses fills.
            await ActualiserReponses();
            DateEngagementRecap = "";

            if (IsFicheAssociated)
            {
                await ActualiserRecap();
            }
            // A null or zero-length Signature1 shows the pad; any stored bytes show the image
            // instead, and the same rule applies to Signature2 below.
            IsSignaturePadVisible = (Audit.Signature1 == null || Audit.Signature1.Length == 0);
            IsSignatureImageVisible = !IsSignaturePadVisible;
            IsSignaturePad2Visible = (Audit.Signature2 == null || Audit.Signature2.Length == 0);
            IsSignatureImage2Visible = !IsSignaturePad2Visible;
            
        }

        /// <summary>
        /// Actualise le récapitulatv 
        /// </summary>
        private async Task ActualiserRecap()
        {
            try
            {
                
                // Cards are built only when an FE5-3 answer exists for the audit; otherwise
                // ElementsRecapitulatifs keeps its previous value and the panel flags are
                // untouched.
                IList<IUtilisateurReponse> issetanswerdate = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(this.Audit.ID, "FE5-3");

                if (issetanswerdate?.Count > 0)
                {
                    Etape = 5;
                    IsEngagementVisible = false;
                    IsRecapVisible = true;
                    var elementRecapitulatifs = new List<ElementRecapitulatif>();
                    var animaux = new List<string>();
                    // Each chosen animal type becomes one line prefixed with "-", so choices
                    // titled "A" and "B" give "-A\n-B".
                    foreach (var item in SelectedChoice)
                    {
                        animaux.Add("-" + item.Intitule);
                    }
                    var animauxListe = string.Join("\n", animaux);

                    var elevateurs = new List<string>();
                    // The ?. guards keep a null holder from throwing; a null ValeurSaisie simply
                    // prints as an empty value after the label.
                    elevateurs.Add($"EDE : {this.ReponseEDE?.ValeurSaisie}");
                    elevateurs.Add($"IDM : {this.ReponseIDM?.ValeurSaisie}");
                    elevateurs.Add($"Nom : {this.ReponseNomprenom?.ValeurSaisie}");
                    elevateurs.Add($"Raison sociale : {this.ReponseRaisonSociale?.ValeurSaisie}");
                    elevateurs.Add($"Adresse : {this.ReponseAdresse?.ValeurSaisie}");
                    elevateurs.Add($"Ville : {this.ReponseCpVille?.ValeurSaisie}");
                    elevateurs.Add($"Portable : {this.ReponsePortable?.ValeurSaisie}");
                    elevateurs.Add($"Email : {this.ReponseEmail?.ValeurSaisie}");
                    // With no farm type chosen, Value is null and the line reads "Type élevage : "
                    // with nothing after it.
                    elevateurs.Add("Type élevage : " + this.SelectedItem.Value);
                    var elevateur = string.Join("\n", elevateurs);

                    var lieux = new List<string>();
                    lieux.Add($"Fait à : {this.ReponseFaitA?.ValeurSaisie}");
                    // Only the date part is shown, formatted as day/month/year, for example
                    // 03/07/2024 style output with two-digit day and month.
                    lieux.Add("Le : " + this.DateLe.Date.ToString("dd/MM/yyyy"));
                    var lieu = string.Join("\n", lieux);

                    var signatures = new List<string>();
                    signatures.Add($"M/Mme : {this.ReponseIdUtilisateur?.ValeurSaisie}");
                    signatures.Add($"Structure : {this.ReponseEntiteSup?.ValeurSaisie}");
                    signatures.Add("Date d'engagement : " + this.DateEngagement.Date.ToString("dd/MM/yyyy"));
                    var signature = string.Join("\n", signatures);

                    // Each card's command reopens the step that edits it: animals go to step 1,
                    // breeder to 2, place to 4 and auditor to 5; no card leads to step 3.
                    ElementRecapitulatif e1 = new ElementRecapitulatif
                    {
                        Image = "animaux.png",
                        Texte = animauxListe,
                        ModifierElementCommand = new RelayCommand(() =>
                        {
                            IsEngagementVisible = true;
                            IsRecapVisible = false;
                            Etape = 1;
                        })
                    };
                    ElementRecapitulatif e2 = new ElementRecapitulatif
                    {
                        Image = "proprietaire.png",
                        Texte = elevateur,
                        ModifierElementCommand = new RelayCommand(() =>
                        {
                            IsInfoVisible = true;
                            IsRecapVisible = false;
                            Etape = 2;
                        })
                    };
                    ElementRecapitulatif e3 = new ElementRecapitulatif
                    {
                        Image = "lieu.png",
                        Texte = lieu,
                        ModifierElementCommand = new RelayCommand(() =>
                        {
                            IsSignatureVisible = true;
                            IsRecapVisible = false;
                            Etape = 4;
                        })
                    };
                    ElementRecapitulatif e4 = new ElementRecapitulatif
                    {
                        Image = "ica.png",
                        Texte = signature,
                        ModifierElementCommand = new RelayCommand(() =>
                        {
                            IsValidationVisible = true;
                            IsRecapVisible = false;
                            Etape = 5;
                        })
                    };
                    elementRecapitulatifs.Add(e1);
                    elementRecapitulatifs.Add(e2);
                    elementRecapitulatifs.Add(e3);
                    elementRecapitulatifs.Add(e4);
                    // The list is replaced as a whole so the bound view receives one change
                    // notification.
                    this.ElementsRecapitulatifs = elementRecapitulatifs;
                }
            }
            catch (Exception)
            {
                // Any failure while building the recap is reported to the user and leaves the
                // recap as it was.
                await MessageService.Instance.DisplayMessageAsync("Une erreur est survenue au chargement du récapitulatif", "Erreur");
            }
        }

        /// <summary>
        /// Actualise les variables de réponses en fonction de l'audit
        /// </summary>
        private async Task ActualiserReponses()
        {
            try
            {
                // Collects the distinct answer codes given to B-2 by resolving each saved answer
                // to its Reponse and taking its Valeur; the codes "P", "V" and "T" are then
                // tested.
                ObservableCollection<string> conformes = new ObservableCollection<string>();
                var answers = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(this.Audit.ID, "B-2");

                IList<IUtilisateurReponse> reponseRaceReponseCoches;

                var codeRaceReponseCoches = "B-3";
                reponseRaceReponseCoches = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(this.Audit.ID, codeRaceReponseCoches);

                IList<IUtilisateurReponse> reponseRaceReponseUpremium;
                var codeRaceReponseUpremium = "B-4";
                reponseRaceReponseUpremium = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(this.Audit.ID, codeRaceReponseUpremium);

                string valeurReponseRaceReponseCoches = null;
                string valeurReponseRaceReponseUpremium = null;

                foreach (var item in answers)
                {
                    var reponse = await BusinessServices.ReponseService.FindByID(item.ReponseId);
                    conformes.Add(reponse.Valeur);
                }
                conformes = new ObservableCollection<string>(conformes.Distinct());

                // When "T" was answered and B-3 has an answer, the B-3 value is taken from the
                // saved answer, then replaced by the referenced Reponse's Valeur if that Reponse
                // is found.
                if (conformes.Contains("T") && reponseRaceReponseCoches != null && reponseRaceReponseCoches?.First()?.ReponseId != null)
                {
                    valeurReponseRaceReponseCoches = reponseRaceReponseCoches.First().Valeur;
                    var responseCoches = await BusinessServices.ReponseService.FindByID(reponseRaceReponseCoches.First().ReponseId);
                    if (responseCoches != null)
                    {
                        valeurReponseRaceReponseCoches = responseCoches.Valeur;
                    }
                }
                // The same lookup applies to B-4 when "V" was answered.
                if (conformes.Contains("V") && reponseRaceReponseUpremium != null && reponseRaceReponseUpremium?.First()?.ReponseId != null)
                {
                    valeurReponseRaceReponseUpremium = reponseRaceReponseUpremium.First().Valeur;
                    var responseUpremium = await BusinessServices.ReponseService.FindByID(reponseRaceReponseUpremium.First().ReponseId);
                    if (responseUpremium != null)
                    {
                        valeurReponseRaceReponseUpremium = responseUpremium.Valeur;
                    }
                }

                // Maps each B-2 code to a category name; the name upper-cased and prefixed with
                // "TYPE_" gives the question type searched for, for example "TYPE_TRUIES" for "T".
                var categoryToTest = new Dictionary<string, string>()
                {
                    {"P", "Porcs" },
                    {"V", "Verrats" },
                    {"T", "Truies" }
                };

                var messageManque = new List<string>();
                foreach (var item in categoryToTest)
                {
                    if (conformes.Contains(item.Key))
                    {
                        // When any answer is found for that type with the argument 1, the category
                        // is dropped from conformes and a note naming it is added. For example,
                        // conformes {"P","T"} with a hit for TYPE_PORCS leaves {"T"}.
                        var results = await BusinessServices.UtilisateurReponseService.FindByQuestionType(this.Audit.ID, "TYPE_" + item.Value.ToUpper(), 1);

                        if (results != null && results.Any())
                        {
                            conformes.Remove(item.Key);
                            messageManque.Add($"Les questions liées à la catégorie '{item.Value}' contiennent des non conformités.");
                        }

                    }
                }
                MessageManqueEngagement = string.Join("\n", messageManque);


                //Question engagement
                var results2 = await Demat.Business.BusinessService.BusinessServices.QuestionService.FindByCode(this.Audit.IdQuestionnaire, "FE1-1");
                // The question is looked up in the audit's questionnaire by code; when it is not
                // found, ReponsesEng ends up empty.
                this.QuestionEng = results2?.FirstOrDefault();

                var reponsesEng = new List<ReponseAffichee>();

                //les réponses liées à la question en cours, utilisées pour recup les réponses déjà cochées
                IList<IUtilisateurReponse> responses2 = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(Audit.ID, "FE1-1");

                if (QuestionEng != null && QuestionEng.ListeReponses != null)
                {
                    foreach (var response in results2.First().ListeReponses)
                    {
                        // A choice is kept only if its upper-cased Valeur starts with a remaining
                        // category code, so "t1" or "T2" survives while "T" is still in conformes.
                        if (conformes.Any(e => response.Valeur.ToUpper().StartsWith(e)))
                        {
                            // V1 is hidden when the B-4 value is exactly "NON"; the comparison is
                            // case-sensitive.
                            if (response.Valeur.ToUpper() == "V1")
                            {
                                if (valeurReponseRaceReponseUpremium != null && valeurReponseRaceReponseUpremium == "NON")
                                {
                                    continue;
                                }
                            }
                            // T1 is hidden when the B-3 value is exactly "NON", with the same
                            // case-sensitive comparison.
                            if (response.Valeur.ToUpper() == "T1")
                            {
                                if (valeurReponseRaceReponseCoches != null && valeurReponseRaceReponseCoches == "NON")
                                {
                                    continue;
                                }
                            }

                            reponsesEng.Add(new ReponseAffichee
                            {
                                ID = response.ID,
                                IDBdPorc = response.IDBdPorc,
                                Valeur = response.Valeur,
                                QuestionId = response.QuestionId,
                                Attribut = response.Attribut,
                                HasPlanAction = response.HasPlanAction,
                                Intitule = response.Intitule,
                                Ordre = response.Ordre,
                                Poids = response.Poids,
                                LastUpdateDate = response.LastUpdateDate,
                                Selected = responses2 != null ? responses2.Count(r => r.ReponseId == int.Parse(response.IDBdPorc)) > 0 : false,
                            });
                        }
                    }
                }
                this.ReponsesEng = reponsesEng;

                IUtilisateurReponse reponseEDE;
                // Each text field is overwritten only when a saved answer exists; otherwise it
                // keeps the value it already had.
                reponseEDE = await GetUtilisateurReponse(Audit.ID, "FE2-1");
                if (reponseEDE != null)
                {
                    this.ReponseEDE.ValeurSaisie = reponseEDE.Valeur;
                }

                IUtilisateurReponse reponseRaisonSociale;
                reponseRaisonSociale = await GetUtilisateurReponse(Audit.ID, "FE2-2");
                if (reponseRaisonSociale != null)
                {
                    this.ReponseRaisonSociale.ValeurSaisie = reponseRaisonSociale.Valeur;
                }

                IUtilisateurReponse reponseNomprenom;
                reponseNomprenom = await GetUtilisateurReponse(Audit.ID, "FE2-3");
                if (reponseNomprenom != null)
                {
                    this.ReponseNomprenom.ValeurSaisie = reponseNomprenom.Valeur;
                }

                IUtilisateurReponse reponseAdresse;
                reponseAdresse = await GetUtilisateurReponse(Audit.ID, "FE2-4");
                if (reponseAdresse != null)
                {
                    this.ReponseAdresse.ValeurSaisie = reponseAdresse.Valeur;
                }

                IUtilisateurReponse reponseCpVille;
                reponseCpVille = await GetUtilisateurReponse(Audit.ID, "FE2-5");
                if (reponseCpVille != null)
                {
                    this.ReponseCpVille.ValeurSaisie = reponseCpVille.Valeur;
                }

                IUtilisateurReponse reponsePortable;
                reponsePortable = await GetUtilisateurReponse(Audit.ID, "FE2-6");
                if (reponsePortable != null)
                {
                    this.ReponsePortable.ValeurSaisie = reponsePortable.Valeur;
                }

                IUtilisateurReponse reponseEmail;
                reponseEmail = await GetUtilisateurReponse(Audit.ID, "FE2-7");
                if (reponseEmail != null)
                {
                    this.ReponseEmail.ValeurSaisie = reponseEmail.Valeur;
                }

                IUtilisateurReponse reponseIdm;
                reponseIdm = await GetUtilisateurReponse(Audit.ID, "FE2-8");
                if (reponseIdm != null)
                {
                    this.ReponseIDM.ValeurSaisie = reponseIdm.Valeur;
                }
                else 
                {
                    // Without a saved FE2-8 answer, the field is prefilled from the audit's name.
                    this.ReponseIDM.ValeurSaisie = Audit.Nom;
                }
                    

                IUtilisateurReponse reponseTypeElevage;
                reponseTypeElevage = await GetUtilisateurReponse(Audit.ID, "FE2-9");
                if (reponseTypeElevage != null)
                {
                    // A stored key missing from Types yields the default pair, which validation
                    // treats as no selection.
                    this.SelectedItem = this.Types.FirstOrDefault(type => type.Key == reponseTypeElevage.Valeur);
                }

                IUtilisateurReponse reponseFaitA;
                reponseFaitA = await GetUtilisateurReponse(Audit.ID, "FE4-1");
                if (reponseFaitA != null)
                {
                    this.ReponseFaitA.ValeurSaisie = reponseFaitA.Valeur;
                }

                IUtilisateurReponse reponseDateLe;
                reponseDateLe = await GetUtilisateurReponse(Audit.ID, "FE4-2");
                if (reponseDateLe != null)
                {
                    DateTime result;
                    // Parsing uses the current culture, matching the DateLe.ToString() used when
                    // saving; unparsable text falls back to now.
                    this.DateLe = DateTime.TryParse(reponseDateLe.Valeur, out result) ? result : DateTime.Now;
                }

                IUtilisateurReponse reponseIdUtilisateur;
                reponseIdUtilisateur = await GetUtilisateurReponse(Audit.ID, "FE5-1");
                if (reponseIdUtilisateur != null)
                {
                    this.ReponseIdUtilisateur.ValeurSaisie = reponseIdUtilisateur.Valeur;
                }

                IUtilisateurReponse reponseEntiteSup;
                reponseEntiteSup = await GetUtilisateurReponse(Audit.ID, "FE5-2");
                if (reponseEntiteSup != null)
                {
                    this.ReponseEntiteSup.ValeurSaisie = reponseEntiteSup.Valeur;
                }

                IUtilisateurReponse reponseDateEngagement;
                reponseDateEngagement = await GetUtilisateurReponse(Audit.ID, "FE5-3");
                if (reponseDateEngagement != null)
                {
                    DateTime result;
                    this.DateEngagement = DateTime.TryParse(reponseDateEngagement.Valeur, out result) ? result : DateTime.Now;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears the breeder signature and saves the whole audit so that the change persists.
        /// </summary>
        public async Task DeleteSignatureCurrentAuditAsync()
        {
            this.Audit.Signature1 = null;
            await BusinessServices.AuditService.SaveAsync(this.Audit);
        }
        /// <summary>
        /// Clears the auditor signature and saves the whole audit.
        /// </summary>
        public async Task DeleteSignatureAuditeurCurrentAuditAsync()
        {
            this.Audit.Signature2 = null;
            await BusinessServices.AuditService.SaveAsync(this.Audit);
        }
        /// <summary>
        /// Stores the breeder signature, saves the audit, then tries to advance; on step 4 the
        /// validation now finds Signature1 set, so the move goes ahead if the other step 4 checks
        /// pass.
        /// </summary>
        public async Task SetSignatureToCurrentAuditAsync(byte[] signature)
        {
            this.Audit.Signature1 = signature;
            await BusinessServices.AuditService.SaveAsync(this.Audit);
            this.NextCommand.Execute(this);
        }
        /// <summary>
        /// Stores the auditor signature, saves the audit, then tries to advance from step 5 to the
        /// recap.
        /// </summary>
        public async Task SetSignatureAuditeurToCurrentAuditAsync(byte[] signature)
        {
            this.Audit.Signature2 = signature;
            await BusinessServices.AuditService.SaveAsync(this.Audit);
            this.NextCommand.Execute(this);
        }

        /// <summary>
        /// Saving in this view model goes through SaveAnswersAsync and the signature methods;
        /// calling the base save hook throws.
        /// </summary>
        protected override Task<bool> EnregistrerAsync()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Nothing moves or saves when the visible panel fails validation. On success the panel
        /// moves forward by one step and then all fields are saved.
        /// </summary>
        private async Task UpdateNextAsync()
        {
            if (await ControlerValiditeSaisie())
            {
                if (IsEngagementVisible)
                {
                    IsEngagementVisible = false;
                    IsInfoVisible = true;
                    Etape = 2;
                }
                else if (IsInfoVisible)
                {
                    IsInfoVisible = false;
                    IsConditionVisible = true;
                    Etape = 3;
                }
                else if (IsConditionVisible)
                {
                    IsConditionVisible = false;
                    IsSignatureVisible = true;
                    Etape = 4;

                }
                else if (IsSignatureVisible)
                {
                    IsSignatureVisible = false;
                    IsValidationVisible = true;
                    Etape = 5;
                }
                else if (IsValidationVisible)
                {
                    // Moving into the recap rebuilds the cards first; Etape stays at 5.
                    IsValidationVisible = false;
                    await this.ActualiserRecap();
                    IsRecapVisible = true;
                }
                else if (IsRecapVisible)
                {
                    // On the recap, Next validates the sheet through ValiderCommand, whose task is
                    // not awaited here, and the answers are still saved below.
                    this.ValiderCommand.Execute(this);
                }
                // Saving runs after every successful Next, not only at the end, so each step's
                // input is stored as soon as it passes validation.
                await SaveAnswersAsync();
            }
        }

        /// <summary>
        /// Writes the wizard fields as answers for every question on the questionnaire's add-on
        /// pages. Pages with IsAddon equal to 1 are scanned, and each question code known here is
        /// mapped to one field.
        /// </summary>
        private async Task SaveAnswersAsync()
        {
            int idQuestionnaire = 0;
            IList<IPage> addonsQuestions = null;
            // Uses the questionnaire already loaded on the audit, otherwise fetches it with its
            // pages; IDBdPorc must parse as an integer in both cases.
            if (Audit.Questionnaire != null)
            {
                addonsQuestions = Audit.Questionnaire.ListePages;
                idQuestionnaire = int.Parse(Audit.Questionnaire.IDBdPorc);
            }
            else
            {
                var questionnaire = await BusinessServices.QuestionnaireService.GetByIDWithChildren(Audit.IdQuestionnaire);
                addonsQuestions = questionnaire.ListePages;
                idQuestionnaire = int.Parse(questionnaire.IDBdPorc);
            }

            foreach (var addonsQuestion in addonsQuestions)
            {
                if (addonsQuestion.IsAddon == 1)
                {
                    foreach (var question in addonsQuestion.ListeQuestions)
                    {
                         
                        // FE1-1 is saved as a set: one answer per choice in SelectedChoice, all
                        // upserted together for that page and question.
                        if (question.CodeQuestion == "FE1-1")
                        {
                            IList<IUtilisateurReponse> answers = new List<IUtilisateurReponse>();
                            foreach (var response in this.SelectedChoice)
                            {
                                answers.Add(CreateReponse(idQuestionnaire, int.Parse(addonsQuestion.IDBdPorc), int.Parse(question.IDBdPorc), int.Parse(response.IDBdPorc), null, null));
                            }

                            await BusinessServices.UtilisateurReponseService.UpsertMultiReponse(answers, Audit.ID, int.Parse(addonsQuestion.IDBdPorc), int.Parse(question.IDBdPorc));
                            continue;
                        }

                        // Unknown codes keep the empty string and are skipped below; each known
                        // code overwrites valeur with its field's text.
                        var valeur = "";
                        if (question.CodeQuestion == "FE2-1")
                        {
                            valeur = ReponseEDE.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-2")
                        {
                            valeur = ReponseRaisonSociale.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-3")
                        {
                            valeur = ReponseNomprenom.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-4")
                        {
                            valeur = ReponseAdresse.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-5")
                        {
                            valeur = ReponseCpVille.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-6")
                        {
                            valeur = ReponsePortable.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-7")
                        {
                            valeur = ReponseEmail.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-8")
                        {
                            valeur = ReponseIDM.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE2-9")
                        {
                            // With no farm type chosen, break leaves the loop over this page's
                            // questions, so any question listed after FE2-9 on the same page is
                            // not written in this pass.
                            if (string.IsNullOrEmpty(SelectedItem.Key))
                            {
                                break;
                            }
                            valeur = SelectedItem.Key;
                        }
                        
                        if (question.CodeQuestion == "FE4-1")
                        {
                            valeur = ReponseFaitA.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE4-2")
                        {
                            // A DateTime always formats to a non-empty string, so FE4-2 is written
                            // on every save even from step 1; FE5-3 behaves the same way.
                            valeur = DateLe.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE5-1")
                        {
                            valeur = ReponseIdUtilisateur.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE5-2")
                        {
                            valeur = ReponseEntiteSup.ValeurSaisie?.ToString();
                        }
                        
                        if (question.CodeQuestion == "FE5-3")
                        {
                            valeur = DateEngagement.ToString();
                        }
                        
                        // Empty or null text values are not written, so clearing a field does not
                        // remove its stored answer.
                        if (string.IsNullOrEmpty(valeur))
                        {
                            continue;
                        }

                        // Text answers use the question's first listed Reponse as ReponseId and
                        // carry the text in Valeur; the question must list at least one Reponse.
                        await BusinessServices.UtilisateurReponseService.UpsertReponse(CreateReponse(idQuestionnaire, int.Parse(addonsQuestion.IDBdPorc), int.Parse(question.IDBdPorc), int.Parse(question.ListeReponses[0].IDBdPorc), valeur, null));
                    }
                }
            }
        }

        /// <summary>
        /// Builds an unsaved answer for the current audit, stamped with the current time and with
        /// no action plan.
        /// </summary>
        private IUtilisateurReponse CreateReponse(int questionnaireId, int pageId, int questionId, int reponseId, string valeur, string commentaire)
        {
            var answer = new UtilisateurReponse()
            {
                AuditId = Audit.ID,
                Commentaire = commentaire,
                QuestionnaireId = questionnaireId,
                PageId = pageId,
                QuestionId = questionId,
                ReponseId = reponseId,
                Valeur = valeur,
                DateMaj = DateTime.Now,
                PlanAction = null
            };
            return answer;
        }

        /// <summary>
        /// Going back never saves and never validates. On step 1 it offers to abandon the entry and
        /// leave the view; otherwise it shows the previous panel.
        /// </summary>
        private async Task UpdatePreviousAsync()
        {
            if (IsEngagementVisible)
            {
                var result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, "Etes vous sur de vouloir abandonner la saisie ?");
                if (result == QuestionResult.Yes)
                {
                    AccueilCommand.Execute(this);
                }
            }
            else
            {
                if (IsInfoVisible)
                {
                    IsInfoVisible = false;
                    IsEngagementVisible = true;
                    Etape = 1;
                }
                else if (IsConditionVisible)
                {
                    IsConditionVisible = false;
                    IsInfoVisible = true;
                    Etape = 2;
                }
                else if (IsSignatureVisible)
                {
                    IsSignatureVisible = false;
                    IsConditionVisible = true;
                    Etape = 3;
                }
                else if (IsValidationVisible)
                {
                    IsValidationVisible = false;
                    IsSignatureVisible = true;
                    Etape = 4;
                }
                else if (IsRecapVisible)
                {
                    // From the recap, Previous returns to step 5 with Etape kept at 5.
                    IsRecapVisible = false;
                    IsValidationVisible = true;
                    Etape = 5;
                }
            }
        }

        #endregion

        /// <summary>
        /// Checks only the visible panel and returns false if any of its checks fail. Failing
        /// fields get ValeurInvalide = true and an error message; apart from ReponseTypeElevage2
        /// and the two signature holders, this method never sets the flag back to false.
        /// </summary>
        private async Task<bool> ControlerValiditeSaisie()
        {
            var isValide = true;
            if (IsEngagementVisible)
            {
                // Step 1 passes only with at least one animal type chosen.
                if ((SelectedChoice).Count == 0)
                {
                    isValide = false;
                    MessageErreurEngagement = "Vous devez sélectionner au moins un type d'animaux";
                }
                else
                {
                    MessageErreurEngagement = "";
                }
            }
            else if (IsInfoVisible)
            {
                if (ReponseEDE.ValeurSaisie == null || string.IsNullOrEmpty(ReponseEDE.ValeurSaisie.ToString()) || ReponseEDE.ValeurSaisie.ToString().Length != 8)
                {
                    ReponseEDE.ValeurInvalide = true;
                    isValide = false;
                    ReponseEDE.MessageErreur = "Saisie incorrecte";
                }
                if (ReponseIDM.ValeurSaisie == null || string.IsNullOrEmpty(ReponseIDM.ValeurSaisie.ToString()) || ReponseIDM.ValeurSaisie.ToString().Length != 5)
                {
                    ReponseIDM.MessageErreur = "Saisie incorrecte";
                    ReponseIDM.ValeurInvalide = true;
                    isValide = false;
                }
                if (ReponseRaisonSociale.ValeurSaisie == null || string.IsNullOrEmpty(ReponseRaisonSociale.ValeurSaisie.ToString()) || ReponseRaisonSociale.ValeurSaisie.ToString().Length <= 1)
                {
                    ReponseRaisonSociale.MessageErreur = "Saisie incorrecte";
                    ReponseRaisonSociale.ValeurInvalide = true;
                    isValide = false;
                }
                if (ReponseAdresse.ValeurSaisie == null || string.IsNullOrEmpty(ReponseAdresse.ValeurSaisie.ToString()) || ReponseAdresse.ValeurSaisie.ToString().Length <= 1)
                {
                    ReponseAdresse.MessageErreur = "Saisie incorrecte";
                    ReponseAdresse.ValeurInvalide = true;
                    isValide = false;
                }
                if (ReponseCpVille.ValeurSaisie == null || string.IsNullOrEmpty(ReponseCpVille.ValeurSaisie.ToString()) || ReponseCpVille.ValeurSaisie.ToString().Length <= 3)
                {
                    ReponseCpVille.MessageErreur = "Saisie incorrecte";
                    ReponseCpVille.ValeurInvalide = true;
                    isValide = false;
                }
                if (ReponsePortable.ValeurSaisie == null || string.IsNullOrEmpty(ReponsePortable.ValeurSaisie.ToString()) || ReponsePortable.ValeurSaisie.ToString().Length != 10)
                {
                    ReponsePortable.MessageErreur = "Saisie incorrecte";
                    ReponsePortable.ValeurInvalide = true;
                    isValide = false;
                }
                if (ReponseEmail.ValeurSaisie == null || string.IsNullOrEmpty(ReponseEmail.ValeurSaisie.ToString()) || ReponseEmail.ValeurSaisie.ToString().Length <= 5)
                {
                    ReponseEmail.MessageErreur = "Saisie incorrecte";
                    ReponseEmail.ValeurInvalide = true;
                    isValide = false;
                }
                // The farm-type check runs last and returns early on failure, after the text
                // fields above have already been flagged.
                var item = this.SelectedItem;
                if (string.IsNullOrEmpty(item.Key))
                {
                    isValide = false;
                    ReponseTypeElevage2.ValeurInvalide = true;
                    ReponseTypeElevage2.MessageErreur = "Saisie incorrecte";
                    return isValide;
                }
                ReponseTypeElevage2.ValeurInvalide = false;
                ReponseTypeElevage2.MessageErreur = "";
            }
            else if (IsSignatureVisible)
            {
                if (!CheckInput(ReponseFaitA, 2))
                    isValide = false;

                if (string.IsNullOrEmpty(DateLe.ToString()) || DateLe.ToString().Length <= 5)
                {
                    ReponseEmail.MessageErreur = "Saisie incorrecte";
                    ReponseEmail.ValeurInvalide = true;
                    isValide = false;
                }
                // Only a null Signature1 fails here; the check clears its error state when a
                // signature is present.
                if (this.Audit.Signature1 == null)
                {

                    ReponseSignature.MessageErreur = "Signature non conforme";
                    ReponseSignature.ValeurInvalide = true;
                    isValide = false;
                }
                else
                {
                    ReponseSignature.MessageErreur = "";
                    ReponseSignature.ValeurInvalide = false;
                }

            }
            else if (IsValidationVisible)
            {
                if (!CheckInput(ReponseIdUtilisateur, 2))
                    isValide = false;
                if (!CheckInput(ReponseEntiteSup, 2))
                    isValide = false;
                if (string.IsNullOrEmpty(DateEngagement.ToString()) || DateEngagement.ToString().Length <= 5)
                {
                    ReponseDateEngagement.MessageErreur = "Saisie incorrecte";
                    ReponseDateEngagement.ValeurInvalide = true;
                    isValide = false;
                }
                if (this.Audit.Signature2 == null)
                {

                    ReponseSignature2.MessageErreur = "Signature non conforme";
                    ReponseSignature2.ValeurInvalide = true;
                    isValide = false;
                }
                else
                {
                    ReponseSignature2.MessageErreur = "";
                    ReponseSignature2.ValeurInvalide = false;
                }

            }
            else if (IsRecapVisible)
            {
                // On the recap, each failing check shows its own message. A missing signature also
                // moves the view to the step that captures it: step 4 for the breeder and step 5
                // for the auditor.
                if (this.Audit.Signature1 == null)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync("La signature de l'éleveur est manquante", "Erreur");
                    isValide = false;
                    this.FaitACommand.Execute(this);
                }
                if (this.Audit.Signature2 == null)
                {
                    await MessageService.Instance.DisplayInfoMessageAsync("La signature de l'auditeur est manquante", "Erreur");
                    isValide = false;
                    this.EngagementCommand.Execute(this);
                }
                if (((SelectedChoice).Count == 0))
                {
                    await MessageService.Instance.DisplayInfoMessageAsync("Vous devez sélectionner une catégorie d'animaux", "Erreur");
                    isValide = false;
                }
                if (!CheckInput(ReponseIdUtilisateur, 2))
                {
                    await MessageService.Instance.DisplayInfoMessageAsync("Vous devez saisir votre nom", "Erreur");
                    isValide = false;
                }
            }
            // The result is already known, so wrapping it in Task.FromResult and awaiting it just
            // returns isValide.
            return await Task.FromResult(isValide);
        }

        /// <summary>
        /// Returns the first stored answer for the code, or null when the lookup returns null or an
        /// empty list.
        /// </summary>
        private async Task<IUtilisateurReponse> GetUtilisateurReponse(int auditId, string questionCode)
        {
            var reponsesExistantes = await BusinessServices.UtilisateurReponseService.FindByQuestionCode(auditId, questionCode);
            IUtilisateurReponse result = null;
            if (reponsesExistantes?.Count() > 0)
            {
                result = reponsesExistantes.FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Fails for null, empty or shorter text and flags the holder. For example, with length 2,
        /// "A" fails and "AB" passes; success leaves earlier error flags as they were.
        /// </summary>
        private bool CheckInput(ValidationSaisieTexte validationSaisie, int length)
        {
            if (validationSaisie.ValeurSaisie == null || string.IsNullOrEmpty(validationSaisie.ValeurSaisie.ToString()) || validationSaisie.ValeurSaisie.ToString().Length < length)
            {
                validationSaisie.ValeurInvalide = true;
                validationSaisie.MessageErreur = "Saisie incorrecte";
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Same rule applied to a date holder's text form; with the default length of 0, only a
        /// null or empty value fails.
        /// </summary>
        private bool CheckInputDate(ValidationSaisieDate validationSaisie, int length = 0)
        {
            if (validationSaisie.ValeurSaisie == null || string.IsNullOrEmpty(validationSaisie.ValeurSaisie.ToString()) || validationSaisie.ValeurSaisie.ToString().Length < length)
            {
                validationSaisie.ValeurInvalide = true;
                validationSaisie.MessageErreur = "Saisie incorrecte";
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
