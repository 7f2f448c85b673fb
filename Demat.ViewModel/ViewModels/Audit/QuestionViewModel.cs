/*
 * Runs a step-by-step audit questionnaire: the user moves through pages one at a time and, inside
 * each page, through the questions that are currently visible. The screen ends with a page-level
 * step for a comment and an action plan, and a final questionnaire-level step. Navigation keeps
 * shared cursors (CurrentPage in Pages, CurrentQuestion in Questions) plus Etape and NbEtape, and
 * compares them to choose which panel to show. UpdateListQuestionAsync evaluates each question's
 * Display conditions against the answers stored for the audit and sets Affichee, which the
 * navigation methods use to skip hidden questions. SaveAnswerAsync writes answers through
 * UtilisateurReponseService, clears or recreates answers of dependent questions, recomputes
 * visibility, then calls GetNextQuestion. Questions must be rebuilt from CurrentPage whenever the
 * page changes, because HasNext and HasPrevious look the current node up by value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Valderel.Core;
using Valderel.Core.Navigation;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Demat.Business.BusinessService.Interface;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Demat.Business.BusinessObject.Implementation.Audit;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json.Linq;
using Demat.Business.BusinessObject.Interface.Audit;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.ViewModel.Properties;
using Demat.ViewModel.Utils;
using Demat.Business.BusinessService;
using Demat.ViewModel.Objects.Audit;

namespace Demat.ViewModel.ViewModels.Audit
{
    /// <summary>
    /// Etape is the 1-based position of the current question among the visible questions of
    /// CurrentPage, and NbEtape is how many of them there are. Etape greater than NbEtape means the
    /// end-of-page step is showing, while CurrentQuestion still points at the page's last node.
    /// </summary>
    public class QuestionViewModel : DematSendViewModelBase
    {

        #region Visibility attributes

        /// <summary>
        /// These are the backing fields of the flags below; writing a field directly skips the
        /// change notification that the property raises through Set.
        /// </summary>
        public bool _isWaitingViewVisible;
        public bool _isQuestionViewVisible;
        public bool _publicationAutorisee;
        public bool _isEndQuestionnaireViewVisible;
        public bool _isEndFamilleViewVisible;
        public bool _hasAlreadyAnswer;
        public bool _hasPreviousBtn;
        public bool _HasNextBtn;

        /// <summary>
        /// The waiting, question, end-of-page and end-of-questionnaire flags are switched in groups
        /// by the navigation methods. TestTypeOfPage decides between the question panel and the
        /// end-of-page panel.
        /// </summary>
        public bool IsWaitingViewVisible
        {
            get { return _isWaitingViewVisible; }
            protected set { Set(ref _isWaitingViewVisible, value, false,nameof(IsWaitingViewVisible)); }
        }

        public bool IsQuestionViewVisible
        {
            get { return _isQuestionViewVisible; }
            protected set { Set(ref _isQuestionViewVisible, value, false,nameof(IsQuestionViewVisible)); }
        }

        /// <summary>
        /// Set to true only in InitializeQuestionnaireParameter, when the current module is
        /// Recherche and AuditUtils.VerificationReponses returns an empty string. GetNextQuestion
        /// and OnViewOpened reset it to false.
        /// </summary>
        public bool PublicationAutorisee
        {
            get { return _publicationAutorisee; }
            protected set { Set(ref _publicationAutorisee, value, false,nameof(PublicationAutorisee)); }
        }

        public bool IsEndQuestionnaireViewVisible
        {
            get { return _isEndQuestionnaireViewVisible; }
            protected set { Set(ref _isEndQuestionnaireViewVisible, value, false,nameof(IsEndQuestionnaireViewVisible)); }
        }

        public bool IsEndFamilleViewVisible
        {
            get { return _isEndFamilleViewVisible; }
            protected set { Set(ref _isEndFamilleViewVisible, value, false,nameof(IsEndFamilleViewVisible)); }
        }

        /// <summary>
        /// True when FindByQuestionId returned at least one stored row for the current question.
        /// The navigation methods read CurrentUtilisateurReponse[0] only while this flag is true.
        /// </summary>
        public bool HasAlreadyAnswer
        {
            get { return _hasAlreadyAnswer; }
            protected set { Set(ref _hasAlreadyAnswer, value, false,nameof(HasAlreadyAnswer)); }
        }

        /// <summary>
        /// Computed by VisibilityTopButton from Etape and NbEtape.
        /// </summary>
        public bool HasPreviousBtn
        {
            get { return _hasPreviousBtn; }
            protected set { Set(ref _hasPreviousBtn, value, false,nameof(HasPreviousBtn)); }
        }

        /// <summary>
        /// Computed by VisibilityTopButton; at the end-of-page step it depends on whether another
        /// page follows in Pages.
        /// </summary>
        public bool HasNextBtn
        {
            get { return _HasNextBtn; }
            protected set { Set(ref _HasNextBtn, value, false,nameof(HasNextBtn)); }
        }


        #endregion
        #region Data attributes

        private int _etape;
        private int _idPageToUseFirst;
        private int _idQuestionToUseFirst;
        private int _nbEtape;
        private string _questionTitle;

        private LinkedListNode<IPage> _currentPage;
        private LinkedListNode<IQuestion> _currentQuestion;
        private ObservableCollection<IUtilisateurReponse> _currentUtilisateurReponse;

        private IMessageServeur _currentMessageServeur;
        private FormatQuestion _formatQuestion;
        private IList<IReponse> _selectedAnswer;

        private string _value;

        private string _commentaire;
        private bool _lockSaisie;

        private string _descPlan;
        private DateTime _datePlan;

        private PlanAction _planAction;


        /// <summary>
        /// Moves by one for each visible question passed. Hidden questions are skipped without
        /// changing it, so for visible questions it stays within 1..NbEtape.
        /// </summary>
        public int Etape
        {
            get => _etape;
            protected set { Set(ref _etape, value, false, nameof(Etape)); }
        }

        /// <summary>
        /// Written only through this setter; nothing in this class reads it.
        /// </summary>
        public int IdPageToUseFirst
        {
            get => _idPageToUseFirst;
            protected set { Set(ref _idPageToUseFirst, value, false, nameof(IdPageToUseFirst)); }
        }

        /// <summary>
        /// Filled by SetCurrentQuestionByQuestion before the view opens. OnViewOpened uses it once
        /// to jump to that question, then resets it to 0 so the next opening starts on the first
        /// page.
        /// </summary>
        public int IdQuestionToUseFirst
        {
            get => _idQuestionToUseFirst;
            protected set { Set(ref _idQuestionToUseFirst, value, false, nameof(IdQuestionToUseFirst)); }
        }

        /// <summary>
        /// Count of visible questions on CurrentPage, written by UpdateListQuestionAsync.
        /// GetNextFamille also counts it first, from empty Display strings only.
        /// </summary>
        public int NbEtape
        {
            get => _nbEtape;
            protected set { Set(ref _nbEtape, value, false, nameof(NbEtape)); }
        }

        /// <summary>
        /// Built in InitializeQuestionParameter as CodeQuestion + " : " + Libelle.
        /// </summary>
        public string QuestionTitle
        {
            get => _questionTitle;
            protected set { Set(ref _questionTitle, value, false, nameof(QuestionTitle)); }
        }
        /// <summary>
        /// A node of Pages. HasNext(IPage) finds the page again by value, so it must be a page that
        /// belongs to Pages.
        /// </summary>
        public LinkedListNode<IPage> CurrentPage
        {
            get => _currentPage;
            protected set { Set(ref _currentPage, value, false, nameof(CurrentPage)); }
        }

        /// <summary>
        /// A node of Questions. That list holds every question of the page, hidden ones included,
        /// so navigation skips nodes whose Affichee is false.
        /// </summary>
        public LinkedListNode<IQuestion> CurrentQuestion
        {
            get => _currentQuestion;
            protected set { Set(ref _currentQuestion, value, false, nameof(CurrentQuestion)); }
        }
        /// <summary>
        /// Stored rows for the current question, or null when there are none. A checkbox question
        /// has one row per checked answer; the code reads the value and comment from the first row.
        /// </summary>
        public ObservableCollection<IUtilisateurReponse> CurrentUtilisateurReponse
        {
            get => _currentUtilisateurReponse;
            protected set { Set(ref _currentUtilisateurReponse, value, false, nameof(CurrentUtilisateurReponse)); }
        }
        /// <summary>
        /// First server message returned for the current question, or null when there is none.
        /// </summary>
        public IMessageServeur CurrentMessageServeur
        {
            get => _currentMessageServeur;
            protected set { Set(ref _currentMessageServeur, value, false, nameof(CurrentMessageServeur)); }
        }
        /// <summary>
        /// Chosen from the question's Format string. CHECKBOX selects the multi-row save path, and
        /// RADIO and CHECKBOX change how webhook data is applied.
        /// </summary>
        public FormatQuestion FormatQuestion
        {
            get => _formatQuestion;
            protected set { Set(ref _formatQuestion, value, false, nameof(FormatQuestion)); }
        }
        /// <summary>
        /// Bound from the view or filled by the webhook. Outside the checkbox path only element 0
        /// is read, so at least one answer must be selected before saving.
        /// </summary>
        public IList<IReponse> SelectedAnswer
        {
            get => _selectedAnswer;
            set { Set(ref _selectedAnswer, value, false, nameof(SelectedAnswer)); }
        }

        /// <summary>
        /// Free value copied into Valeur of every row saved for the current question.
        /// </summary>
        public string Value
        {
            get => _value;
            set { Set(ref _value, value, false, nameof(Value)); }
        }

        /// <summary>
        /// Holds the question comment, the page comment or the questionnaire comment, depending on
        /// the current step; each navigation step reloads it.
        /// </summary>
        public string Commentaire
        {
            get => _commentaire;
            set { Set(ref _commentaire, value, false, nameof(Commentaire)); }
        }
        /// <summary>
        /// Set when the stored answer is flagged BloqueEnContreVisite; navigation methods reset it
        /// before loading the next question.
        /// </summary>
        public bool LockSaisie
        {
            get => _lockSaisie;
            set { Set(ref _lockSaisie, value, false, nameof(LockSaisie)); }
        }
        /// <summary>
        /// Page-level action plan description. SaveFamilleAsync serializes it with DatePlan into
        /// the page row.
        /// </summary>
        public string DescPlan
        {
            get => _descPlan;
            set { Set(ref _descPlan, value, false, nameof(DescPlan)); }
        }
        public DateTime DatePlan
        {
            get => _datePlan;
            set { Set(ref _datePlan, value, false, nameof(DatePlan)); }
        }
        /// <summary>
        /// Question-level plan, serialized to JSON on the saved rows when the chosen answer has
        /// HasPlanAction. InitializeQuestionParameter sets it to null on every question load.
        /// </summary>
        public PlanAction PlanAction
        {
            get => _planAction;
            set { Set(ref _planAction, value, false, nameof(PlanAction)); }
        }

        #endregion


        #region Commands

        /// <summary>
        /// All of these commands are created in the constructor.
        /// </summary>
        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }
        public ICommand NextFamilleCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand SupprimerReponseCommand { get; set; }
        public ICommand ValiderQuestionnaireCommand { get; set; }
        public ICommand ShowPlanAction { get; set; }
        public ICommand DeletePlanAction { get; set; }
        public ICommand ShowComments { get; set; }
        public ICommand HideComments { get; set; }
        public ICommand BackMenuCommand { get; set; }

        /// <summary>
        /// Runs getDataFromUrl without awaiting it, and the returned bool is discarded.
        /// </summary>
        public ICommand WebhookCommand { get; set; }

        /// <summary>
        /// Uses AuditUtils.PublishAuditAsync with this view model and false as arguments.
        /// </summary>
        public ICommand PublishCommand { get; set; }

        #endregion

        #region Attributes

        /// <summary>
        /// Rebuilt from CurrentPage.Value.ListeQuestions on each page change. LinkedList.Find
        /// compares by value, so the current question must belong to this list.
        /// </summary>
        public LinkedList<IQuestion> Questions { get; set; }
        /// <summary>
        /// Holds only pages whose IsAddon is not 1. UpdateListQuestionAsync and
        /// GetQuestionWithSelectCondition still walk Audit.Questionnaire.ListePages, addon pages
        /// included.
        /// </summary>
        public LinkedList<IPage> Pages { get; set; }

        /// <summary>
        /// Set to false while data loads; TestTypeOfPage and the end-of-questionnaire path set it
        /// back to true.
        /// </summary>
        public bool ViewVisible { get => _viewVisible; set { Set(ref _viewVisible, value, false, nameof(ViewVisible)); } }
        private bool _viewVisible;

        /// <summary>
        /// Changed only while the device is connected; offline it keeps its last value.
        /// </summary>
        public bool WebhookViewVisible { get => _webhookViewVisible; set { Set(ref _webhookViewVisible, value, false, nameof(WebhookViewVisible)); } }
        private bool _webhookViewVisible;

        /// <summary>
        /// Toggled by ShowPlanAction and DeletePlanAction, and forced to true when a stored page
        /// plan is loaded.
        /// </summary>
        public bool ShowPlanFamille { get => _showPlanFamille; set { Set(ref _showPlanFamille, value, false, nameof(ShowPlanFamille)); } }
        private bool _showPlanFamille;

        /// <summary>
        /// Toggled by ShowComments and HideComments, and opened when a stored page comment is
        /// non-empty.
        /// </summary>
        public bool ShowCommentsFamille { get => _showCommentsFamille; set { Set(ref _showCommentsFamille, value, false, nameof(ShowCommentsFamille)); } }
        private bool _showCommentsFamille;

        /// <summary>
        /// True when the current page, or the questionnaire at the end step, has HasCommentaire
        /// above 0.
        /// </summary>
        public bool HasCommentaire { get => _hasCommentaire; set { Set(ref _hasCommentaire, value, false, nameof(HasCommentaire)); } }
        private bool _hasCommentaire;

		/// <summary>
		/// Set by UpdateWebhookButtonViewVisibility for questions and by InitializeFamilleParameter
		/// for the end-of-page step.
		/// </summary>
		public bool IsPAVisible { get => _isPAVisible; set { Set(ref _isPAVisible, value, false, nameof(IsPAVisible)); } }
		private bool _isPAVisible;

        #endregion

		#region Construction

		/// <summary>
		/// Wires the commands, then puts the view in its waiting state until OnViewOpened loads the
		/// audit.
		/// </summary>
		public QuestionViewModel()
		{
			// Moves forward without saving anything.
			NextCommand = new RelayCommand(() =>
			{
                GetNextQuestion();
			});

			// SaveAnswerAsync saves the answer and then advances to the next question itself.
			SaveCommand = new RelayCommand(async () =>
			{
                await SaveAnswerAsync();
			});

			SupprimerReponseCommand = new RelayCommand(async () =>
			{
                await DeleteReponseAsync();
			});

			PreviousCommand = new RelayCommand(() =>
			{
                GetPreviousQuestion();
			});

            // Navigates back in the same way as BackMenuCommand.
            AccueilCommand = new RelayCommand(() =>
            {
                NavigationService.GoBack();
            });

            // Saves the page comment and plan, then opens the next page or the
            // end-of-questionnaire step.
            NextFamilleCommand = new RelayCommand(async () =>
			{
                await SaveFamilleAsync();
			});


			// Saves the questionnaire comment and then navigates back.
			ValiderQuestionnaireCommand = new RelayCommand(async () =>
			{
                await SaveQuestionnaireCommentaireAsync();
			});

            ShowPlanAction = new RelayCommand(() =>
			{
				ShowPlanFamille = !ShowPlanFamille;
			});

			ShowComments = new RelayCommand(() =>
			{
				ShowCommentsFamille = !ShowCommentsFamille;
			});

			BackMenuCommand = new RelayCommand(() =>
            {
                NavigationService.GoBack();
            });

            WebhookCommand = new RelayCommand(() =>
			{
				getDataFromUrl();
			});

            // PublishAuditAsync receives this view model and the value false.
            PublishCommand = new RelayCommand(async () =>
            {
                await AuditUtils.PublishAuditAsync(this, false);
            });

            // The user is asked to confirm only when DescPlan differs from "". A null DescPlan
            // also differs from "", so it triggers the prompt too.
            DeletePlanAction = new RelayCommand(async () =>
            {
                var resultat = QuestionResult.Yes;
                if (DescPlan != "")
                    resultat = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.QuestionSuppressionPlanAction);
                if (resultat == QuestionResult.Yes)
                {
                    // Toggling here hides the plan panel when it is open, then clears the
                    // description and resets the date to now.
                    ShowPlanFamille = !ShowPlanFamille;
                    DescPlan = "";
                    DatePlan = DateTime.Now;
                }
            });

            HideComments = new RelayCommand(async () =>
            {
                var resultat = QuestionResult.Yes;
                // As for the plan, a null comment also differs from "" and triggers the
                // confirmation.
                if (Commentaire != "")
                    resultat = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.QuestionSuppressionCommentaire);
                if (resultat == QuestionResult.Yes)
                {
                    ShowCommentsFamille = !ShowCommentsFamille;
                    Commentaire = "";
                }
            });

            // Starts on the waiting panel with only the Next button shown.
            HasNextBtn = true;
			HasPreviousBtn = false;
			IsEndFamilleViewVisible = false;
			IsEndQuestionnaireViewVisible = false;
			IsQuestionViewVisible = false;
			IsWaitingViewVisible = true;
            IsPAVisible = true;
			HasAlreadyAnswer = false;
			WebhookViewVisible = false;
			CurrentUtilisateurReponse = null;
			CurrentMessageServeur = null;
			ShowPlanFamille = false;
			LockSaisie = false;
			PublicationAutorisee = false;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads the audit's data into the view each time it opens. When Audit, its questionnaire
		/// or its page list is null, only ViewVisible is toggled and no question is loaded.
		/// </summary>
		public override async void OnViewOpened(IView view)
        {
			// The result of this FindAll call is discarded; the call only runs before the rest of
			// the method.
			var _ = await Demat.Business.BusinessService.BusinessServices.UtilisateurReponseService.FindAll();
			ViewVisible = false;
			base.OnViewOpened(view);
            if (Audit != null && Audit.Questionnaire != null && Audit.Questionnaire.ListePages != null)
            {
                HasNextBtn = true;
                HasPreviousBtn = false;
                IsEndFamilleViewVisible = false;
                IsQuestionViewVisible = false;
                IsEndQuestionnaireViewVisible = false;
                IsWaitingViewVisible = true;
                WebhookViewVisible = false;

                HasAlreadyAnswer = false;
                CurrentUtilisateurReponse = null;
                CurrentMessageServeur = null;

                ShowPlanFamille = false;

                HasCommentaire = false;

                LockSaisie = false;

                PublicationAutorisee = false;

                PlanAction = new PlanAction();

                // Addon pages are left out of the navigable page list.
                Pages = new LinkedList<IPage>(Audit.Questionnaire.ListePages.Where(page => page.IsAddon != 1));

                // On a jump to a given question, visibility is computed with currentContext false
                // because CurrentPage is not set yet. NbEtape then becomes 0 until
                // InitializeByQuestionAsync runs UpdateListQuestionAsync again for the page it
                // finds.
                if (IdQuestionToUseFirst > 0)
				{
					await UpdateListQuestionAsync(false);
					await InitializeByQuestionAsync(IdQuestionToUseFirst);
                    IdQuestionToUseFirst = 0;
				}
                else
                {
                    // Starts on the first node of the first page and sets Etape to 1; the update
                    // below sets Affichee and NbEtape for this page.
                    CurrentPage = Pages.First;

                    Questions = new LinkedList<IQuestion>(CurrentPage.Value.ListeQuestions);
                    CurrentQuestion = Questions.First;

                    Etape = 1;

                    await UpdateListQuestionAsync();
                }

                Commentaire = "";
                Value = "";

                // Must run after UpdateListQuestionAsync, because the button rules compare Etape
                // with NbEtape.
                VisibilityTopButton();
                UpdateWebhookButtonViewVisibility();
                await InitializeQuestionParameter();
                TestTypeOfPage();
            }

            ViewVisible = true;
        }

        /// <summary>
        /// Must be called before the view opens. Ids of 0 or less are ignored, and the id is later
        /// compared with question.ID, not IDBdPorc.
        /// </summary>
        public void SetCurrentQuestionByQuestion(int idQuestion)
        {
            if (idQuestion > 0)
				IdQuestionToUseFirst = idQuestion;
        }

		/// <summary>
		/// Queries the question's webhook and may offer its value as the answer. The JSON reply is
		/// read for QUESTIONID, REPONSEID, VALEUR and MESSAGE. The data flag means "show the
		/// webhook error message". The method returns true whenever no exception occurs, even after
		/// showing that error, and false after an exception, for example when int.Parse fails on
		/// IDBdPorc.
		/// </summary>
		protected async Task<bool> getDataFromUrl()
		{
			try
			{
				bool data = false;

				var jsonResponse = await WebhookUtils.RechercherInfoAsync(Audit, int.Parse(this.CurrentQuestion.Value.IDBdPorc), this.CurrentQuestion.Value.Webhook, this);

				if (!string.IsNullOrEmpty(jsonResponse))
				{
					var jsonObj = JObject.Parse(jsonResponse);

					if (jsonObj != null)
					{
						// The reply is accepted when it names the current question, or when it
						// carries no REPONSEID; any other reply leads to the error message.
						if ((string)jsonObj["QUESTIONID"] == this.CurrentQuestion.Value.IDBdPorc || string.IsNullOrEmpty((string)jsonObj["REPONSEID"]))
						{
							// For a checkbox question nothing is applied and no error is shown.
							if (FormatQuestion != FormatQuestion.CHECKBOX)
							{
								// For any format other than radio, an empty VALEUR leads to the
								// error message. A radio question goes to the prompt even without
								// a value.
								if (FormatQuestion != FormatQuestion.RADIO && string.IsNullOrEmpty((string)jsonObj["VALEUR"]))
								{
									data = true;
								}

								if (!data)
								{
									// The webhook's own MESSAGE is shown with a keep-this-value
									// question; answering No changes nothing.
									var questionR = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, (string)jsonObj["MESSAGE"] + "\nSouhaitez vous conserver cette valeur ?", Resources.Informations);
									if (questionR == QuestionResult.Yes)
									{
										List<IReponse> _selectedAnswer = new List<IReponse>();
										foreach (var rep in this.CurrentQuestion.Value.ListeReponses)
										{
											// The suggested value is set when REPONSEID matches one
											// of the question's answers, or, for a non-radio
											// question, below when it has none.
											if (rep.IDBdPorc == (string)jsonObj["REPONSEID"])
											{
												_selectedAnswer.Add(rep);
												this.Value = (string)jsonObj["VALEUR"];
											}
										}

										// Fallback: when a non-radio question gets no REPONSEID,
										// the question's first answer carries the value. For
										// example, a TEXT question with a single answer receives
										// VALEUR on that answer.
										if (_selectedAnswer.Count == 0 && FormatQuestion != FormatQuestion.RADIO && string.IsNullOrEmpty((string)jsonObj["REPONSEID"]) && this.CurrentQuestion.Value.ListeReponses.Any())
										{
											_selectedAnswer.Add(this.CurrentQuestion.Value.ListeReponses.First());
											this.Value = (string)jsonObj["VALEUR"];
										}

										this.SelectedAnswer = _selectedAnswer;
										// SaveAnswerAsync stores the selection and then moves to
										// the next question.
										await SaveAnswerAsync();
									}
								}
							}
						}
						else
						{
							data = true;
						}
					}
					else
					{
						data = true;
					}
				}
				else
				{
					data = true;
				}

				if (data)
				{
					await MessageService.Instance.DisplayInfoMessageAsync(Demat.ViewModel.Properties.Resources.ErreurWebhook, Resources.Erreur);
				}

				return true;
			}
			catch (Exception e)
			{
				await MessageService.Instance.DisplayInfoMessageAsync(Demat.ViewModel.Properties.Resources.ErreurWebhook, Resources.Erreur);
				return false;
			}
		}

		/// <summary>
		/// IsPAVisible is recomputed first and is true only when the audit has plan-by-question
		/// above 0 and the user profile is Declarant. The webhook button follows whether the
		/// current question has a Webhook, but only while connected.
		/// </summary>
		private void UpdateWebhookButtonViewVisibility()
		{
            IsPAVisible = false;
            if (this.Audit.IsPlanActionByQuestion > 0 && Demat.Business.BusinessService.BusinessServices.SettingsService.ProfilUtilisateur == ProfilUtilisateur.Declarant)
            {
                IsPAVisible = true;
            }

			if (CrossConnectivity.Current.IsConnected)
			{
				if(!string.IsNullOrEmpty(this.CurrentQuestion.Value.Webhook))
				{
					WebhookViewVisible = true;
				}
				else
				{
					WebhookViewVisible = false;
				}
			}
		}

		/// <summary>
		/// Runs only at the end step (Etape greater than NbEtape). It loads the questionnaire-level
		/// comment from the first row returned by FindAnswerByQuestionnaire. Any exception is
		/// swallowed, so the end view still opens.
		/// </summary>
		private async Task InitializeQuestionnaireParameter()
		{
            if (Etape > NbEtape)
            {
                try
                {
                    HasCommentaire = false;

                    var utilisateursReponses = await UtilisateurReponseService.FindAnswerByQuestionnaire(this.Audit.ID).ConfigureAwait(false);

                    if (Audit.Questionnaire.HasCommentaire > 0)
                        HasCommentaire = true;

                    if (utilisateursReponses.Count() > 0)
                    {
                        this.Commentaire = utilisateursReponses[0].Commentaire;
                    }
                    else
                    {
                        this.Commentaire = "";
                    }

                    // Publication is allowed only in the Recherche module and only when the answer
                    // check returns an empty string.
                    if (SettingsService.ModuleCourant == Module.Recherche)
                    {
                        var verifReponses = await AuditUtils.VerificationReponses(Audit);
                        if (string.IsNullOrEmpty(verifReponses))
                        {
                            PublicationAutorisee = true;
                        }
                    }
                }
                catch (Exception e)
                {
                }
            }
		}

		/// <summary>
		/// Loads the end-of-page step of CurrentPage, and only when Etape is greater than NbEtape.
		/// It resets the comment and plan inputs, then fills them from the first stored row for the
		/// page. Exceptions are rethrown to the caller.
		/// </summary>
		private async Task InitializeFamilleParameter()
		{
			if (Etape > NbEtape)
			{
				try
				{
					var utilisateursReponses = await UtilisateurReponseService.FindAnswerByPageId(this.Audit.ID, this.CurrentPage.Value.IDBdPorc).ConfigureAwait(false);

					DescPlan = "";
					DatePlan = DateTime.Now;
					HasCommentaire = false;
					if (this.CurrentPage.Value.HasCommentaire > 0)
						HasCommentaire = true;

					ShowPlanFamille = false;
					IsPAVisible = false;

					ShowCommentsFamille = false;

					LockSaisie = false;

					// The plan panel can be shown whenever the page has HasPlanAction different
					// from 0.
					if(this.CurrentPage.Value.HasPlanAction != 0)
					{
						IsPAVisible = true;
					}

					if (utilisateursReponses.Count() > 0)
					{
						this.Commentaire = utilisateursReponses[0].Commentaire;

						// The comment panel opens automatically when a stored comment is
						// non-empty.
						ShowCommentsFamille = ShowCommentsFamille | !string.IsNullOrEmpty(this.Commentaire);

						if (!string.IsNullOrEmpty(utilisateursReponses[0].PlanAction))
						{
							// The stored plan is the JSON that SaveFamilleAsync writes from
							// PlanAction, and it is read back through its Description and
							// DateCreation keys.
							JObject o = JObject.Parse(utilisateursReponses[0].PlanAction);

							DescPlan = (string)o["Description"];
							DatePlan = (DateTime)o["DateCreation"];

							ShowPlanFamille = true;
						}
					}
					else
					{
						this.Commentaire = "";
					}

				}
				catch (Exception e)
				{
					throw e;
				}
			}
		}

		/// <summary>
		/// Loads everything the question panel needs for CurrentQuestion. Format must not be null,
		/// because ToUpper is called on it. The match ignores case, SELECT is shown as RADIO, and
		/// an unmatched format leaves the previous FormatQuestion in place.
		/// </summary>
		private async Task InitializeQuestionParameter()
		{
			if (CurrentQuestion.Value.Format.ToUpper() == "RADIO" || CurrentQuestion.Value.Format.ToUpper() == "SELECT")
				FormatQuestion = FormatQuestion.RADIO;
			else if (CurrentQuestion.Value.Format.ToUpper() == "CHECKBOX")
				FormatQuestion = FormatQuestion.CHECKBOX;
			else if (CurrentQuestion.Value.Format.ToUpper() == "DATE")
				FormatQuestion = FormatQuestion.DATE;
			else if (CurrentQuestion.Value.Format.ToUpper() == "TIME")
				FormatQuestion = FormatQuestion.TIME;
			else if (CurrentQuestion.Value.Format.ToUpper() == "TEXT")
				FormatQuestion = FormatQuestion.TEXT;
			else if (CurrentQuestion.Value.Format.ToUpper() == "SMALLTEXT")
				FormatQuestion = FormatQuestion.SMALLTEXT;
			else if (CurrentQuestion.Value.Format.ToUpper() == "MASK")
				FormatQuestion = FormatQuestion.MASK;
			else if (CurrentQuestion.Value.Format.ToUpper() == "OBJECT")
				FormatQuestion = FormatQuestion.OBJECT;

			// Cleared before the lookups so that, if a lookup throws, no data from the previous
			// question remains.
			CurrentUtilisateurReponse = null;
			CurrentMessageServeur = null;
			PlanAction = null;

			try
			{
				var reponse = await UtilisateurReponseService.FindByQuestionId(this.Audit.ID, this.CurrentQuestion.Value.IDBdPorc).ConfigureAwait(false);
				var utilisateurReponses = new ObservableCollection<IUtilisateurReponse>(reponse);

				// Set CurrentUtilisateurReponse //
				if (utilisateurReponses.Count > 0)
				{ 
					CurrentUtilisateurReponse = utilisateurReponses;
					HasAlreadyAnswer = true;
				}
				else
				{
					CurrentUtilisateurReponse = null;
					HasAlreadyAnswer = false;
				}

				// The lock applies only to a stored row with a non-zero page and answer and
				// BloqueEnContreVisite above 0, such as the rows created by
				// GetReponseToQuestionWithSelectCondition. It is never cleared here, so callers
				// reset LockSaisie first.
				if (HasAlreadyAnswer && utilisateurReponses != null && utilisateurReponses[0].PageId != 0 && utilisateurReponses[0].ReponseId != 0 && utilisateurReponses[0].BloqueEnContreVisite > 0)
				{
					LockSaisie = true;
				}

				// Set CurrentMessageServeur //
				var messageServeur = await MessageServeurService.FindAll().ConfigureAwait(false);
				// Only the first server message for the question is kept.
				var msgServeur = await MessageServeurService.FindByQuestionId(this.Audit.ID, this.CurrentQuestion.Value.IDBdPorc).ConfigureAwait(false);

				if (msgServeur.Count > 0)
				{
					CurrentMessageServeur = msgServeur[0];
				}
				else
				{
					CurrentMessageServeur = null;
				}
			}
			catch (Exception e)
			{
				throw e;
			}

			// Example: CodeQuestion "Q3" and Libelle "Litter" give "Q3 : Litter".
			QuestionTitle = CurrentQuestion.Value.CodeQuestion + " : " + CurrentQuestion.Value.Libelle;
		}

        /// <summary>
        /// Moves to the next visible question, or to the end-of-page step when the page has no more
        /// nodes. Hidden nodes are skipped by calling this method again, without awaiting it, and
        /// Etape is not counted for them. incrementeEtape is false only when GetNextFamille skips
        /// hidden leading questions, so the first visible question keeps Etape 1. Errors are shown
        /// in a message box.
        /// </summary>
        protected async void GetNextQuestion(bool incrementeEtape = true)
        {
            try
            {
                ViewVisible = false;
                IsWaitingViewVisible = true;
                IsEndFamilleViewVisible = false;
                IsQuestionViewVisible = false;
                IsEndQuestionnaireViewVisible = false;

                PublicationAutorisee = false;

                HasCommentaire = false;
                LockSaisie = false;

                // Next question //
                if (HasNext(CurrentQuestion.Value))
                {
                    CurrentQuestion = CurrentQuestion.Next;

                    // Example: with Q1, hidden Q2 and Q3, NbEtape is 2. Next from Q1 (Etape 1)
                    // lands on Q2, recurses, then stops on Q3 with Etape 2. The next call finds no
                    // following node and raises Etape to 3, which is greater than 2, so the
                    // end-of-page panel appears.
                    if (CurrentQuestion.Value.Affichee)
                    {
                        await InitializeQuestionParameter().ConfigureAwait(false);
                        if (incrementeEtape)
                            Etape++;
                        VisibilityTopButton();
                        UpdateWebhookButtonViewVisibility();
                        TestTypeOfPage();

                        // HasAlreadyAnswer is true only when CurrentUtilisateurReponse holds at
                        // least one row, so index 0 exists here.
                        if (HasAlreadyAnswer)
                        {
                            Commentaire = CurrentUtilisateurReponse[0].Commentaire;
                            Value = CurrentUtilisateurReponse[0].Valeur;
                        }
                        else
                        {
                            Value = "";
                            Commentaire = "";
                        }
                    }
                    else
                    {
                        GetNextQuestion(incrementeEtape);
                    }
                }
                else
                {
                    // CurrentQuestion stays on the last node of the page, which
                    // GetPreviousQuestion relies on to come back.
                    Etape++;
                    TestTypeOfPage();
                    VisibilityTopButton();
                    UpdateWebhookButtonViewVisibility();
                    // Called after Etape++, so its Etape greater than NbEtape check passes.
                    await InitializeFamilleParameter();
                    Value = "";
                }
            }
            catch (Exception e)
            {
                await MessageService.Instance.DisplayInfoMessageAsync(e.Message, Resources.Erreur);
            }
        }

		/// <summary>
		/// Steps back one visible question. From the end-of-page step, CurrentQuestion is still the
		/// page's last node, so that node is shown again if visible; otherwise the method walks
		/// back while Etape stays above NbEtape. Example: Q1, Q2 and hidden Q3 with NbEtape 2 and
		/// Etape 3: Q3 is hidden, so the cursor moves to Q2, and the next pass shows Q2 with Etape
		/// 2. From the end-of-questionnaire panel it returns to the last page's end-of-page step.
		/// </summary>
		protected async void GetPreviousQuestion()
		{
			try
			{
				IsEndFamilleViewVisible = false;
				IsQuestionViewVisible = false;
				IsWaitingViewVisible = true;

				HasCommentaire = false;
				LockSaisie = false;

				// Previous question //
				if (Etape > NbEtape)
				{
					if (IsEndQuestionnaireViewVisible)
					{
						IsEndQuestionnaireViewVisible = false;
						TestTypeOfPage();
						await InitializeFamilleParameter();
					}
					else
					{
						if (CurrentQuestion.Value.Affichee)
						{
							// Decremented only when a visible question is reached, so Etape
							// returns to NbEtape.
							Etape--;
							await InitializeQuestionParameter().ConfigureAwait(false);
							VisibilityTopButton();
							UpdateWebhookButtonViewVisibility();
							TestTypeOfPage();

							if (HasAlreadyAnswer)
							{
								Commentaire = CurrentUtilisateurReponse[0].Commentaire;
								Value = CurrentUtilisateurReponse[0].Valeur;
							}
							else
							{
								Value = "";
								Commentaire = "";
							}
						}
						else
						{
							CurrentQuestion = CurrentQuestion.Previous;
							GetPreviousQuestion();
						}
					}
				}
				else
				{
					// On the first node there is no previous question, and nothing is loaded.
					if (HasPrevious(CurrentQuestion.Value))
					{
						CurrentQuestion = CurrentQuestion.Previous;

						if (CurrentQuestion.Value.Affichee)
						{
							Etape--;
							await InitializeQuestionParameter().ConfigureAwait(false);
							VisibilityTopButton();
							UpdateWebhookButtonViewVisibility();
							TestTypeOfPage();

							if (HasAlreadyAnswer)
							{
								Commentaire = CurrentUtilisateurReponse[0].Commentaire;
								Value = CurrentUtilisateurReponse[0].Valeur;
							}
							else
							{
								Value = "";
								Commentaire = "";
							}
						}
						else
						{
							// Hidden questions are passed over without changing Etape.
							GetPreviousQuestion();
						}
					}
				}

			}
			catch (Exception e)
			{
				await MessageService.Instance.DisplayInfoMessageAsync(e.Message, Resources.Erreur);
			}
		}

		/// <summary>
		/// Opens the next page. The caller must make sure one exists, because CurrentPage.Next is
		/// dereferenced without a check; SaveFamilleAsync checks HasNext first. The visibility
		/// counted in the loop is replaced by UpdateListQuestionAsync, which also applies the
		/// Display conditions.
		/// </summary>
		protected async void GetNextFamille()
		{
			IsEndFamilleViewVisible = false;
			IsEndQuestionnaireViewVisible = false;
			IsQuestionViewVisible = false;
			IsWaitingViewVisible = true;

			// Récupération de l'index du bloc suivant //
			CurrentPage = CurrentPage.Next;

			Questions = new LinkedList<IQuestion>(CurrentPage.Value.ListeQuestions);
			CurrentQuestion = Questions.First;
			   
			NbEtape = 0;
			Etape = 1;

			HasCommentaire = false;

			LockSaisie = false;

			foreach(var q in Questions)
            {
                // The cast needs every question object to be of the concrete Question type.
                var question = (Question) q;
				if (!String.IsNullOrEmpty(question.Display))
                {
					question.Affichee = false;
                }
				else
                {
					question.Affichee = true;
					NbEtape++;
				}
			}

			// Recomputes Affichee and NbEtape from stored answers, so a question whose Display has
			// no matching group is hidden again.
			await UpdateListQuestionAsync();

			if (CurrentQuestion.Value.Affichee)
			{
				VisibilityTopButton();
				UpdateWebhookButtonViewVisibility();
				await InitializeQuestionParameter();

				if (HasAlreadyAnswer)
				{
					Commentaire = CurrentUtilisateurReponse[0].Commentaire;
					Value = CurrentUtilisateurReponse[0].Valeur;
				}
				else
				{
					Value = "";
					Commentaire = "";
				}

				TestTypeOfPage();
			}
			else
			{
				// The first node is hidden, so the method advances without raising Etape, and the
				// first visible question becomes step 1.
				GetNextQuestion(false);
			}
		}

		/// <summary>
		/// Computes the Next and Previous buttons. Next shows while nodes remain on the page or on
		/// the last visible step (Etape equals NbEtape), so the user can reach the end-of-page
		/// step. Previous shows from step 2 onward when the page has visible questions. At the
		/// end-of-page step the Next choice depends only on whether another page follows. Example:
		/// NbEtape 3 and Etape 4 on the last page give no Next button.
		/// </summary>
		private void VisibilityTopButton()
		{
			// Visibility next button //
			if (HasNext(CurrentQuestion.Value) || Etape == NbEtape)
			{
				HasNextBtn = true;
			}
			else
			{
				HasNextBtn = false;
			}

			// Visibility previous button //
			if (Etape > 1 && NbEtape > 0)
			{
				HasPreviousBtn = true;
			}
			else
			{
				HasPreviousBtn = false;
			}

			// Visibility top arrow //
			if (Etape > NbEtape)
			{
				if (HasNext(CurrentPage.Value))
				{
					HasNextBtn = true;
				}
				else
				{
					HasNextBtn = false;
				}
			}

		}

		/// <summary>
		/// Picks the end-of-page panel when Etape is greater than NbEtape, otherwise the question
		/// panel. It leaves IsEndQuestionnaireViewVisible alone and always makes the view visible
		/// again.
		/// </summary>
		private void TestTypeOfPage()
		{
			if (Etape > NbEtape)
			{
				IsWaitingViewVisible = false;
				IsQuestionViewVisible = false;
				IsEndFamilleViewVisible = true;
			}
			else
			{
				IsWaitingViewVisible = false;
				IsQuestionViewVisible = true;
				IsEndFamilleViewVisible = false;
			}

			ViewVisible = true;
		}

		/// <summary>
		/// Sets Affichee on every question of every questionnaire page, addon pages included, from
		/// the audit's stored answers. Display holds JSON groups of {Question, Reponse} conditions.
		/// A question is shown when at least one group has every condition matched by a stored
		/// answer, or when Display is empty or holds no groups. Example: [[{10,3},{11,5}],[{12,7}]]
		/// shows the question if answers (10,3) and (11,5) are both stored, or if (12,7) is stored.
		/// With currentContext false nothing is counted and NbEtape becomes 0.
		/// </summary>
		protected async Task UpdateListQuestionAsync(bool currentContext = true)
		{
			var audReponses = await UtilisateurReponseService.FindByAudit(this.Audit.ID);

			int nb_question_page = 0;
			foreach (IPage page in Audit.Questionnaire.ListePages)
			{
				foreach (IQuestion q in page.ListeQuestions)
				{
					var question = q;
					if (String.IsNullOrEmpty(question.Display))
					{
						// Visible questions are counted only on the page whose CodePage matches
						// CurrentPage.
						if (currentContext && this.CurrentPage.Value.CodePage == page.CodePage) nb_question_page++;
						question.Affichee = true;
					}
					else
					{
						var affichee = false;
						var displayParsed = JsonConvert.DeserializeObject<ObservableCollection<List<ConditionObject>>>(question.Display);
						if (displayParsed.Count > 0)
						{
							foreach (var conditionArray in displayParsed)
							{
								var show = true;
								foreach (var condition in conditionArray)
								{
									var conditionrespected = false;
									var audReponsesByQuestionId = audReponses.Where(i => i.QuestionId == condition.Question).ToList();
									if (audReponsesByQuestionId != null && audReponsesByQuestionId.Count > 0)
									{
										foreach (var rep in audReponsesByQuestionId)
										{
											if (condition.Question == rep.QuestionId && condition.Reponse == rep.ReponseId)
											{
												conditionrespected = true;
											}
										}
									}
									// One unmet condition rejects the whole group; the remaining
									// groups are still tried.
									if (!conditionrespected)
									{
										show = false;
										break;
									}
								}

								if (show)
								{
									affichee = true;
									break;
								}
							}
						}
						else
						{
							affichee = true;
						}

						if (affichee && currentContext && this.CurrentPage.Value.CodePage == page.CodePage) nb_question_page++;

						question.Affichee = affichee;
					}
				}
			}

			// Overwrites NbEtape even when nothing was counted.
			NbEtape = nb_question_page;
		}

		/// <summary>
		/// Saves the current selection, cleans up answers that depend on it, recomputes visibility
		/// and moves on. Answers of child questions are removed unless the questionnaire parameters
		/// JSON sets remove_children_answer to "false". Errors make the view visible again and are
		/// shown in a message box.
		/// </summary>
		protected async Task SaveAnswerAsync()
		{
			try
			{
				var removeChildrenAnswer = true;
				if (!string.IsNullOrEmpty(Audit.Questionnaire.ParametresTypeQuestionnaire))
				{
					JObject parseJsonParameter = JObject.Parse(Audit.Questionnaire.ParametresTypeQuestionnaire);
					if (parseJsonParameter["remove_children_answer"] != null && (string) parseJsonParameter["remove_children_answer"] == "false")
					{
						removeChildrenAnswer = false;
					}
				}

				this.ViewVisible = false;
				// Checkbox path: one row per distinct checked answer, all carrying the same Value
				// and Commentaire, written together by UpsertMultiReponse.
				if (FormatQuestion == FormatQuestion.CHECKBOX)
				{
					IList<IUtilisateurReponse> utilisateurReponseTempList = new List<IUtilisateurReponse>();
					var noDuplicateIdDBporc = new List<int>();
					var hasPlanAction = false;
					foreach (var selectedAnswer in SelectedAnswer)
                    {
						var urep = UtilisateurReponseService.CreateObject();

						// Set Id //
						urep.AuditId = this.Audit.ID;

						// Set date modification //
						urep.DateMaj = DateTime.Now;

						// Set question //
						urep.QuestionnaireId = int.Parse(this.Audit.Questionnaire.IDBdPorc);
						urep.PageId = int.Parse(CurrentPage.Value.IDBdPorc);
						urep.QuestionId = int.Parse(CurrentQuestion.Value.IDBdPorc);

						// Set reponse Id //
						urep.ReponseId = int.Parse(selectedAnswer.IDBdPorc);

						// If any checked answer has an action plan, the plan JSON is copied onto
						// every row below.
						if(selectedAnswer.HasPlanAction > 0)
                        {
							hasPlanAction = true;
						}

						// Set value //
						if (Value != null)
						{
							urep.Valeur = Value;
						}

						// Set commentaire //
						if (Commentaire != null)
						{
							urep.Commentaire = Commentaire;
						}

						// Deduplicates by answer id; selecting answer 5 twice produces a single
						// row.
						if (!noDuplicateIdDBporc.Where(i => i == int.Parse(selectedAnswer.IDBdPorc)).Any())
						{
							utilisateurReponseTempList.Add(urep);
							noDuplicateIdDBporc.Add(int.Parse(selectedAnswer.IDBdPorc));
						}
					}

					if (hasPlanAction && PlanAction != null)
                    {
						foreach(var ur in utilisateurReponseTempList)
                        {
							ur.PlanAction = JsonConvert.SerializeObject(PlanAction);
                        }
                    }

					var listQuestions = new List<IQuestion>();
					GetQuestionChildren(this.CurrentQuestion.Value, listQuestions);

					// Answers of dependent questions are deleted on every checkbox save, even when
					// the selection did not change.
					foreach (var q in listQuestions)
					{
						var reponses = await UtilisateurReponseService.FindByQuestionId(this.Audit.ID, q.IDBdPorc);
						if (removeChildrenAnswer && reponses.Count > 0)
						{
							await UtilisateurReponseService.DeleteAsync(reponses);
						}
					}

					// With nothing checked, a single row with ReponseId 0 is still written, so the
					// question keeps a stored entry.
					if (utilisateurReponseTempList.Count == 0)
					{
						IUtilisateurReponse ur = (IUtilisateurReponse) UtilisateurReponseService.CreateObject();

						// Set Id //
						ur.AuditId = this.Audit.ID;

						// Set date modification //
						ur.DateMaj = DateTime.Now;

						// Set question //
						ur.QuestionnaireId = int.Parse(this.Audit.Questionnaire.IDBdPorc);
						ur.PageId = int.Parse(CurrentPage.Value.IDBdPorc);
						ur.QuestionId = int.Parse(CurrentQuestion.Value.IDBdPorc);

						// Set reponse Id //
						ur.ReponseId = 0;

						utilisateurReponseTempList.Add(ur);
					}

					await UtilisateurReponseService.UpsertMultiReponse(utilisateurReponseTempList, Audit.ID, int.Parse(CurrentPage.Value.IDBdPorc), int.Parse(CurrentQuestion.Value.IDBdPorc));

					utilisateurReponseTempList = null;
				}
				else
				{

					// Single-answer path: one row built from SelectedAnswer[0], which must exist.
					var bNoUpdate = false;

					// Save answer //
					var urep = (IUtilisateurReponse)UtilisateurReponseService.CreateObject();

					// Set Id //
					urep.AuditId = this.Audit.ID;

					// Set date modification //
					urep.DateMaj = DateTime.Now;

					// Set question //
					urep.QuestionnaireId = int.Parse(this.Audit.Questionnaire.IDBdPorc);
					urep.PageId = int.Parse(CurrentPage.Value.IDBdPorc);
					urep.QuestionId = int.Parse(CurrentQuestion.Value.IDBdPorc);

					// Set reponse Id //
					urep.ReponseId = int.Parse(this.SelectedAnswer[0].IDBdPorc);

					if (this.SelectedAnswer[0].HasPlanAction > 0)
                    {
                        if(PlanAction != null)
                        {
							urep.PlanAction = JsonConvert.SerializeObject(PlanAction);
						}
					}
					else
                    {
						// Clears the plan when the chosen answer has no plan. When the answer has
						// a plan but PlanAction is null, PlanAction keeps what CreateObject set.
						urep.PlanAction = "";
					}

					// Set value //
					if (Value != null)
					{
						urep.Valeur = Value;
					}

					// Set commentaire //
					if (Commentaire != null)
					{
						urep.Commentaire = Commentaire;
					}

					// When the first stored row already matches on page, question, answer, value,
					// plan and comment, bNoUpdate skips the rewrite and leaves child answers in
					// place.
					if (HasAlreadyAnswer)
					{
						var reponse = await UtilisateurReponseService.FindByQuestionId(this.Audit.ID, this.CurrentQuestion.Value.IDBdPorc);
						if (reponse[0].PageId == urep.PageId && reponse[0].QuestionId == urep.QuestionId && reponse[0].ReponseId == urep.ReponseId && reponse[0].Valeur == urep.Valeur
                            && urep.PlanAction == reponse[0].PlanAction && reponse[0].Commentaire == urep.Commentaire && reponse[0].Valeur == urep.Valeur)
						{
							bNoUpdate = true;
						}
					}

					// Delete depending question answers //
					var questionWithConditions = GetQuestionWithSelectCondition(this.Audit.Questionnaire.ListePages, CurrentQuestion.Value, int.Parse(this.SelectedAnswer[0].IDBdPorc));
					foreach (var question in questionWithConditions)
					{
						var response = await UtilisateurReponseService.FindByQuestionId(this.Audit.ID, question.IDBdPorc);
						if(response != null)
                        {
							await UtilisateurReponseService.DeleteAsync(response);
						}
					}

					// Rows are then recreated for the answers whose condition matches the chosen
					// answer. Example: answer 201 of question 20 has IsSelected {Question:10,
					// Reponse:3}, so choosing answer 3 on question 10 stores answer 201 for
					// question 20, locked.
					var reponseWithConditions = GetReponseToQuestionWithSelectCondition(questionWithConditions, CurrentQuestion.Value, int.Parse(this.SelectedAnswer[0].IDBdPorc));
					foreach (var urepCondition in reponseWithConditions)
					{
						await UtilisateurReponseService.UpsertReponse(urepCondition);
					}

					if (!bNoUpdate)
					{

						// Delete depending question answers //
						IList<IQuestion> children = new List<IQuestion>();
						GetQuestionChildren(this.CurrentQuestion.Value, children);

						foreach (var question in children)
						{
							var reponses = await UtilisateurReponseService.FindByQuestionId(this.Audit.ID, question.IDBdPorc);

							if (removeChildrenAnswer)
							{
								await UtilisateurReponseService.DeleteAsync(reponses);
							}
						}

						await UtilisateurReponseService.UpsertReponse(urep);
					}
					questionWithConditions = null;
				}

				// New answers can show or hide questions, so Affichee and NbEtape are refreshed
				// before moving on.
				await UpdateListQuestionAsync();

                if (SettingsService.ModuleCourant == Module.ImportAudit)
                {
                    // Starts the result update in the background without awaiting it, only in the
                    // ImportAudit module.
                    Task.Run(async () =>
                    {
                        await AuditUtils.UpdateResultat(Audit).ConfigureAwait(false);
                    });
                }

				// GetNextQuestion is async void, so this method completes before the next question
				// has finished loading.
				GetNextQuestion();
			}
			catch (Exception e)
			{
				this.ViewVisible = true;
				await MessageService.Instance.DisplayErrorMessageAsync(e.Message, Resources.Erreur);
			}
		}

		/// <summary>
		/// Saves the end-of-page row, with QuestionId and ReponseId 0, for CurrentPage. It then
		/// opens the next page, or the end-of-questionnaire step when this page is the last in
		/// Pages.
		/// </summary>
		protected async Task SaveFamilleAsync()
		{
			try
			{
				var urep = (IUtilisateurReponse)UtilisateurReponseService.CreateObject();
				urep.QuestionnaireId = int.Parse(this.Audit.Questionnaire.IDBdPorc);
				urep.DateMaj = DateTime.Now;
				urep.PageId = int.Parse(CurrentPage.Value.IDBdPorc);
				urep.QuestionId = 0;
				urep.ReponseId = 0;
				urep.AuditId = this.Audit.ID;

				// The plan is stored only when the description is non-empty and the date is not
				// the default DateTime; otherwise the row has no plan JSON.
				if (!string.IsNullOrEmpty(DescPlan))
				{
					if (DatePlan != new DateTime())
					{
						PlanAction = new PlanAction()
						{
							DateCreation = DatePlan,
							Description = DescPlan
						};

						if (PlanAction != null)
						{
							urep.PlanAction = JsonConvert.SerializeObject(PlanAction);
						}
					}
				}

				if (this.Commentaire != null)
				{
					urep.Commentaire = Commentaire;
				}

				await UtilisateurReponseService.UpsertReponse(urep);
				await UtilisateurReponseService.FindAll();

                if (SettingsService.ModuleCourant == Module.ImportAudit)
                {
                    Task.Run(async () =>
                    {
                        await AuditUtils.UpdateResultat(Audit).ConfigureAwait(false);
                    });
                }

				// On the last page every panel is hidden before the end-of-questionnaire panel is
				// turned on, so only that one shows.
				if (HasNext(CurrentPage.Value))
				{
					GetNextFamille();
				}
				else
				{
					ViewVisible = false;
					IsEndFamilleViewVisible = false;
					IsQuestionViewVisible = false;
					IsWaitingViewVisible = false;
					IsEndQuestionnaireViewVisible = true;

					await InitializeQuestionnaireParameter();
					ViewVisible = true;
				}
			}
			catch (Exception e)
			{
                await MessageService.Instance.DisplayErrorMessageAsync(e.Message, Resources.Erreur);
            }
		}

		/// <summary>
		/// Saves the questionnaire-level row, with PageId, QuestionId and ReponseId 0, then
		/// navigates back.
		/// </summary>
		protected async Task SaveQuestionnaireCommentaireAsync()
		{
			try
			{
				var urep = ((IUtilisateurReponse)UtilisateurReponseService.CreateObject());
				urep.QuestionnaireId = int.Parse(Audit.Questionnaire.IDBdPorc);
				urep.DateMaj = DateTime.Now;
				urep.PageId = 0;
				urep.QuestionId = 0;
				urep.ReponseId = 0;
				urep.AuditId = this.Audit.ID;

				if (this.Commentaire != null)
					urep.Commentaire = Commentaire;

				await UtilisateurReponseService.UpsertReponse(urep);
				await UtilisateurReponseService.FindAll();

                GoBackHome();
			}
			catch (Exception e)
			{
				await MessageService.Instance.DisplayErrorMessageAsync(e.Message, Resources.Erreur);
			}
		}

		/// <summary>
		/// Reloads the current question after its answer was deleted. Etape and the cursors stay as
		/// they are; the buttons, webhook and question data are recomputed.
		/// </summary>
		private async Task Actualiser()
		{
			HasNextBtn = false;
			HasPreviousBtn = false;
			IsEndFamilleViewVisible = false;
			IsEndQuestionnaireViewVisible = false;
			IsQuestionViewVisible = false;
			IsWaitingViewVisible = false;
			HasAlreadyAnswer = false;
			CurrentUtilisateurReponse = null;
			CurrentMessageServeur = null;
			Commentaire = "";
			Value = "";

			VisibilityTopButton();

			UpdateWebhookButtonViewVisibility();

			await InitializeQuestionParameter();
			TestTypeOfPage();
		}

		/// <summary>
		/// Does nothing unless the user confirms and the question has stored rows. Answers of every
		/// Display child are deleted whatever remove_children_answer says. Then the question's own
		/// rows are deleted, visibility is recomputed and the question is refreshed. Any failure
		/// shows a fixed error message.
		/// </summary>
		private async Task DeleteReponseAsync()
		{
			try
			{
				var resultat = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNo, Resources.QuestionSuppressionReponse);
				if(resultat == QuestionResult.Yes)
				{
					if (this.CurrentUtilisateurReponse != null)
					{
						var listQuestions = new List<IQuestion>();
						GetQuestionChildren(this.CurrentQuestion.Value, listQuestions);

						foreach (var q in listQuestions)
						{
							var rep = await UtilisateurReponseService.FindByQuestionId(this.Audit.ID, q.IDBdPorc);

							await UtilisateurReponseService.DeleteAsync(rep);
						}

						await UtilisateurReponseService.DeleteAsync(CurrentUtilisateurReponse);

						await UpdateListQuestionAsync();

						await Actualiser();
					}
				}
			}
			catch (Exception e)
			{
				await MessageService.Instance.DisplayErrorMessageAsync(Resources.ImpossibleSuppressionReponse, Resources.Erreur);
			}
		}

		/// <summary>
		/// Navigates back; nothing is awaited inside.
		/// </summary>
		private async void GoBackHome()
        {
			this.NavigationService.GoBack();
		}

		/// <summary>
		/// q must belong to Questions: Find returns null for an unknown value, and reading Next on
		/// null throws.
		/// </summary>
		private bool HasNext(IQuestion q)
		{
			bool ret = true;

			if (Questions.Find(q).Next == null)
				ret = false;

			return ret;
		}

		/// <summary>
		/// p must belong to Pages; an addon page would make Find return null.
		/// </summary>
		private bool HasNext(IPage p)
		{
			bool ret = true;

			if (Pages.Find(p).Next == null)
				ret = false;

			return ret;
		}

		/// <summary>
		/// Same precondition as HasNext: q must belong to Questions.
		/// </summary>
		private bool HasPrevious(IQuestion q)
		{
			bool ret = true;

			if (Questions.Find(q).Previous == null)
				ret = false;

			return ret;
		}

		#region Private methods

		/// <summary>
		/// Adds to questionsFilles every question in Pages whose Display names the given question,
		/// then recurses into each one, so grandchildren are included. A question found along
		/// several paths is added once for each path. Display references must form no cycle, since
		/// no visited set stops the recursion.
		/// </summary>
		protected IList<IQuestion> GetQuestionChildren(IQuestion question, IList<IQuestion> questionsFilles)
		{
			foreach (IPage page in this.Pages)
			{
				foreach (IQuestion q in page.ListeQuestions)
				{
					if (!string.IsNullOrEmpty(q.Display))
					{
						var displayParsed = JsonConvert.DeserializeObject<ObservableCollection<List<ConditionObject>>>(q.Display);
						foreach (var conditionArray in displayParsed)
						{
							foreach (var condition in conditionArray)
							{
								if (condition.Question == int.Parse(question.IDBdPorc))
								{
									questionsFilles.Add(q);
									GetQuestionChildren(q, questionsFilles);
								}
							}
						}
					}
				}
			}

			return questionsFilles;
		}

		/// <summary>
		/// Returns the questions that have at least one answer whose IsSelected JSON names
		/// currentQuestion, whichever answer it expects. A question is added once for each matching
		/// condition, so it can appear more than once.
		/// </summary>
		protected IList<IQuestion> GetQuestionWithSelectCondition(IList<IPage> pages, IQuestion currentQuestion, int currentReponse)
		{
			IList<IQuestion> questionsWithSelectCondition = new List<IQuestion>();
			foreach (var page in pages)
			{
				foreach (var question in page.ListeQuestions)
				{
					foreach (IReponse reponse in question.ListeReponses)
					{
						if (!string.IsNullOrEmpty(reponse.IsSelected))
						{
							var displayParsed = JsonConvert.DeserializeObject<ObservableCollection<List<ConditionObject>>>(reponse.IsSelected);
							foreach (var conditionArray in displayParsed)
							{
								foreach (var condition in conditionArray)
								{
									if (condition.Question == int.Parse(currentQuestion.IDBdPorc))
									{
										questionsWithSelectCondition.Add(question);
									}
								}
							}
						}
					}
				}
			}

			return questionsWithSelectCondition;
		}

		/// <summary>
		/// Builds new answer rows for the answers whose IsSelected has a condition on exactly this
		/// question and answer. Each row is locked with BloqueEnContreVisite 1 and placed on the
		/// first questionnaire page that contains the question. A question listed twice in the
		/// input produces its rows twice, which UpsertReponse receives one by one.
		/// </summary>
		protected IList<IUtilisateurReponse> GetReponseToQuestionWithSelectCondition(IList<IQuestion> questions, IQuestion currentQuestion, int currentReponse)
		{
			IList<IUtilisateurReponse> listUrep = new List<IUtilisateurReponse>();
			foreach (var q in questions)
			{
				foreach (IReponse reponse in q.ListeReponses)
				{
					if (!string.IsNullOrEmpty(reponse.IsSelected))
					{
						var displayParsed = JsonConvert.DeserializeObject<ObservableCollection<List<ConditionObject>>>(reponse.IsSelected);
						foreach (var conditionArray in displayParsed)
						{
							foreach (var condition in conditionArray)
							{
								if (condition.Question == int.Parse(currentQuestion.IDBdPorc) && condition.Reponse == currentReponse)
								{
									var page = this.Audit.Questionnaire.ListePages.FirstOrDefault(p => p.ListeQuestions.Any(quest => quest.IDBdPorc == q.IDBdPorc));
									var urep = new UtilisateurReponse()
									{
										AuditId = this.Audit.ID,
										QuestionId = int.Parse(q.IDBdPorc),
										PageId = int.Parse(page.IDBdPorc),
										BloqueEnContreVisite = 1,
										ReponseId = int.Parse(reponse.IDBdPorc),
										QuestionnaireId = this.Audit.IdQuestionnaire
									};
									listUrep.Add(urep);
								}
							}
						}
					}
				}
			}

			return listUrep;
		}

        #endregion Private methods

		/// <summary>
		/// Finds the question by ID among visible questions and sets page, question and Etape (its
		/// 1-based position among visible questions of its page). When not found, it opens on the
		/// first page.
		/// </summary>
		private async Task InitializeByQuestionAsync(int idQuestion)
		{
			this.ViewVisible = false;
			var _pages = Pages;

			foreach (IPage page in _pages)
			{
				// The counter restarts on every page and counts only visible questions, so it
				// matches the Etape that navigation would reach.
				int etape = 1;
				foreach (IQuestion question in page.ListeQuestions)
				{
					if (question.Affichee)
					{
						// Compares with question.ID. Questions on addon pages are not in Pages, so
						// they cannot be found here.
						if (question.ID == idQuestion)
						{
							CurrentPage = Pages.Find(page);
                            Questions = new LinkedList<IQuestion>(CurrentPage.Value.ListeQuestions);
                            CurrentQuestion = Questions.Find(question);
							Etape = etape;
							// Recomputes NbEtape for the page just found.
							await UpdateListQuestionAsync();
							// Reset here; OnViewOpened calls InitializeQuestionParameter
							// afterwards, which sets it from the stored answers.
							this.HasAlreadyAnswer = false;
							return;
						}

						etape++;
					}
				}
			}

			// Fallback when the question is not found among visible questions: the first node of
			// the first page at step 1.
			CurrentPage = Pages.First;
			Questions = new LinkedList<IQuestion>(CurrentPage.Value.ListeQuestions);
			CurrentQuestion = Questions.First;
			Etape = 1;
			await UpdateListQuestionAsync();
		}

		#endregion
    }
}
