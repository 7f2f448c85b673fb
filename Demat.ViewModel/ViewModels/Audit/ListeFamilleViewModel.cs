/*
 * Loads an audit's questionnaire pages for display and, when OnlyNonConformite is set, sorts the
 * user's answers whose attribute reads as non-conformant into three lists and counters by answer
 * weight. A caller sets Audit and OnlyNonConformite, then awaits InitAsync. InitAsync resets the
 * counters and lists, builds the displayed pages, and looks up each recorded answer through
 * UtilisateurReponseService and ReponseService. It maps each matching answer to its displayed
 * question with GetQuestionAfficheeByReponse. IsViewVisible hides the view while this runs and
 * shows it at the end.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface.Audit;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.ViewModel.Objects;
using GalaSoft.MvvmLight.Command;

namespace Demat.ViewModel.ViewModels.Audit
{
    public class ListeFamilleViewModel : DematViewModelBase
        {

            /// <summary>
            /// Backing field for BackCommand, whose setter assigns it directly and raises no change
            /// notification.
            /// </summary>
            ICommand backCommand;


            /// <summary>
            /// Read by InitAsync; if it is null, or has no questionnaire or page list, no pages or
            /// answers are loaded.
            /// </summary>
            private IAudit _audit;

            public IAudit Audit
            {
                get { return _audit; }
                set { Set(ref _audit, value); }
            }



            private ObservableCollection<IPage> _pages;

            public ObservableCollection<IPage> Pages
            {
                get { return _pages; }
                set { Set(ref _pages, value); }
            }

            // Pour l'affichage des pages après récupération.
            private ObservableCollection<PageAffichee> _pagesAffichees;

            public ObservableCollection<PageAffichee> PagesAffichees
            {
                get { return _pagesAffichees; }
                set { Set(ref _pagesAffichees, value); }
            }

            // Pour l'affichage de la liste des NC.
            private ObservableCollection<QuestionAffichee> _nonConformites1;

            public ObservableCollection<QuestionAffichee> NonConformites1
            {
                get { return _nonConformites1; }
                set { Set(ref _nonConformites1, value); }
            }

            private ObservableCollection<QuestionAffichee> _nonConformites2;

            public ObservableCollection<QuestionAffichee> NonConformites2
            {
                get { return _nonConformites2; }
                set { Set(ref _nonConformites2, value); }
            }

            private ObservableCollection<QuestionAffichee> _nonConformites3;

            public ObservableCollection<QuestionAffichee> NonConformites3
            {
                get { return _nonConformites3; }
                set { Set(ref _nonConformites3, value); }
            }

            // Les réponses données pour la question.
            private string _reponse;
            public string Reponse
            {
                get { return _reponse; }
                set { Set(ref _reponse, value); }
            }


            // On affiche toutes les lignes
            private bool _onlyNonConformite;
            /// <summary>
            /// When true, InitAsync fetches the audit's answers and fills the three NC lists; when
            /// false, those lists stay empty and the counts stay at zero.
            /// </summary>
            public bool OnlyNonConformite
            {
                get { return _onlyNonConformite; }
                set { Set(ref _onlyNonConformite, value); }
            }

            int _nC1;
            /// <summary>
            /// NC1 counts non-conformant answers of weight exactly 1, NC2 those of weight exactly
            /// 2, and NC3 those of weight 3 or more.
            /// </summary>
            public int NC1
            {
                get { return _nC1; }
                set { Set(ref _nC1, value); }
            }

            int _nC2;
            public int NC2
            {
                get { return _nC2; }
                set { Set(ref _nC2, value); }
            }

            int _nC3;
            public int NC3
            {
                get { return _nC3; }
                set { Set(ref _nC3, value); }
            }

            bool _hasNc;
            /// <summary>
            /// Set at the end of InitAsync, true only when NC1 + NC2 + NC3 is greater than zero.
            /// </summary>
            public bool HasNc
            {
                get { return _hasNc; }
                set { Set(ref _hasNc, value); }
            }


        // Pour savoir si j'affiche la vue
        private bool _isViewVisible;
        /// <summary>
        /// InitAsync sets this to false on entry and to true on exit, even when Audit is null and
        /// nothing is loaded.
        /// </summary>
        public bool IsViewVisible
        {
            get { return _isViewVisible; }
            set { Set(ref _isViewVisible, value); }
        }


        public ListeFamilleViewModel()
            {
                // Both commands call NavigationService.GoBack, so they lead to the same place.
                this.BackCommand = new RelayCommand(() => NavigationService.GoBack());
                this.AccueilCommand = new RelayCommand(() => NavigationService.GoBack());
                this.OnlyNonConformite = false;
                this.NC1 = 0;
                this.NC2 = 0;
                this.NC3 = 0;
                this.NonConformites1 = new ObservableCollection<QuestionAffichee>();
                this.NonConformites2 = new ObservableCollection<QuestionAffichee>();
                this.NonConformites3 = new ObservableCollection<QuestionAffichee>();
                this.HasNc = false;
            }


            public ICommand BackCommand
            {
                get
                {
                    return backCommand;
                }

                set
                {
                    backCommand = value;
                }
            }

            /// <summary>
            /// The order matters: the counters and lists are reset first, the displayed pages are
            /// built next, and the answers are classified last. HasNc and visibility are set
            /// whether or not loading happened.
            /// </summary>
            public async Task InitAsync()
            {
                IsViewVisible = false;

                this.NC1 = 0;
                this.NC2 = 0;
                this.NC3 = 0;
                // New collection instances replace the old ones through Set, so a repeated call
                // does not add entries to the previous results.
                this.NonConformites1 = new ObservableCollection<QuestionAffichee>();
                this.NonConformites2 = new ObservableCollection<QuestionAffichee>();
                this.NonConformites3 = new ObservableCollection<QuestionAffichee>();
                ListePageAffichee da = null;
                this.HasNc = false;

                if (this.Audit != null && this.Audit.Questionnaire != null && Audit.Questionnaire.ListePages != null)
                {
                    // da.Init must finish before ListePage is read, which is why it is awaited.
                    da = new ListePageAffichee(this.Audit, null);

                    await da.Init();

                    // PagesAffichees has to be filled before the answer loop, because
                    // GetQuestionAfficheeByReponse searches it.
                    this.PagesAffichees = new ObservableCollection<PageAffichee>(da.ListePage);
                    this.Pages = new ObservableCollection<IPage>(this.Audit.Questionnaire.ListePages);

                    if (OnlyNonConformite)
                    {
                        // Each user answer leads to one ReponseService.FindByID call, and these
                        // calls are awaited one after another.
                        var listeReponse = await UtilisateurReponseService.FindByAudit(this.Audit.ID);

                        foreach (var reponse in listeReponse)
                        {
                            var repVrai = await ReponseService.FindByID(reponse.ReponseId);

                            // The match ignores case through ToUpper and also accepts longer
                            // attributes that contain the phrase. A weight of zero or below is
                            // skipped. For example, Attribut "Non conforme" with Poids 2 passes
                            // and goes to NC2.
                            if (repVrai != null && !string.IsNullOrEmpty(repVrai.Attribut) && repVrai.Attribut.ToUpper().Contains("NON CONFORME") && repVrai.Poids> 0)
                            {
                                if (repVrai.Poids == 1)
                                { 
                                    this.NC1++;
                                    // GetQuestionAfficheeByReponse returns null when no displayed
                                    // question has that ID, and the counter still increments.
                                    this.NonConformites1.Add(GetQuestionAfficheeByReponse(this.PagesAffichees,repVrai.QuestionId));

                                }
                                if (repVrai.Poids == 2)
                                {
                                    this.NC2++;
                                    this.NonConformites2.Add(GetQuestionAfficheeByReponse(this.PagesAffichees, repVrai.QuestionId));

                                }
                                    
                                // Weights 3, 4 and higher all land in the third list.
                                if (repVrai.Poids > 2)
                                {
                                    this.NC3++;
                                    this.NonConformites3.Add(GetQuestionAfficheeByReponse(this.PagesAffichees, repVrai.QuestionId));

                                }
                                    
                            }
                        }

                       
                    }
                }

                
                // This is evaluated outside the loading branch, so a null Audit or a false
                // OnlyNonConformite gives HasNc false.
                if (this.NC1 + this.NC2 + this.NC3 > 0)
                    this.HasNc = true;
                else this.HasNc = false;

                IsViewVisible = true;
            }

        /// <summary>
        /// Scans the pages in order and returns the first question whose IdQuestion matches, or
        /// null if none matches or the collection is empty.
        /// </summary>
        private QuestionAffichee GetQuestionAfficheeByReponse(ObservableCollection<PageAffichee> affichees, int idQuestion)
        {
            foreach (PageAffichee page in affichees)
            {
                foreach (QuestionAffichee item in page.ListeQuestion)
                {
                    if (item.IdQuestion == idQuestion)
                        return item;
                }
            }
            return null;
        }
    }
}
