/*
 * Edits the food-chain (ICA) information of a pick-up slip and writes it back onto the slip before
 * saving. When the view opens, the flags are seeded from the slip or the loading site, the two
 * total fields are created, and the saved answers and the question categories for the slip type
 * are loaded asynchronously. Every later change to a flag, a total or an answer sets _modifie and
 * reruns ControlerValiditeSaisie, which compares the entered totals with the per-category sums and
 * drives SaisieValide. AvantEnregistrementBonEnlevement copies the flags and totals onto the slip
 * and rebuilds its answer list from the displayed questions, reusing the saved answers loaded at
 * opening.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Interfaces;
using Demat.ViewModel.Objects;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ValidationSaisie;
using Valderel.Core.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Demat.Business.BusinessService.BusinessServices;

namespace Demat.ViewModel.ViewModels.Eleveur
{
    /// <summary>
    /// Saisie de l'ICA (informations sur la chaîne alimentaire) du bon d'enlèvement : informations à
    /// transmettre ou non, statut trichine, plein air, totaux de porcs et de réformes, et réponses
    /// aux questions par catégorie.
    /// </summary>
    public class ICAViewModel : DematEleveurViewModelBase, ISaisieEtapeBonEnlevementViewModel
    {
        #region Fields

        private bool _estBEAbattoir;
        private bool? _icaATransmettre;
        private bool _estIndemneTrichine;
        private bool _pleinAir;
        private string _totalPorcsICALibelle;
        private ValidationSaisieEntier _totalPorcs;
        private ValidationSaisieEntier _totalReformes;
        private IList<CategorieICA> _categoriesICA;
        private bool _icaARenseigner;
        private string _messageErreurICAARenseigner;
        private IList<IReponseQuestionICA> _reponses;

        #endregion

        #region Properties

        public int NumeroEtapeBEAbattoir { get; } = 6;

        public int NumeroEtapeBETransfert { get; } = 5;

        public bool EstBEAbattoir
        {
            get { return _estBEAbattoir; }
            set { Set(ref _estBEAbattoir, value); }
        }

        /// <summary>
        /// Des informations ICA sont à transmettre (null tant que l'éleveur n'a pas choisi).
        /// </summary>
        public bool? ICAATransmettre
        {
            get { return _icaATransmettre; }
            // Validity depends on this choice, so a real change both marks the screen modified and
            // rechecks the entry.
            set { if (Set(ref _icaATransmettre, value)) { _modifie = true; ControlerValiditeSaisie(); } }
        }

        public bool EstIndemneTrichine
        {
            get { return _estIndemneTrichine; }
            // Validation does not read this flag, so a change only marks the screen modified.
            set { if (Set(ref _estIndemneTrichine, value)) _modifie = true; }
        }

        /// <summary>
        /// Des animaux élevés en plein air ne sont pas indemnes de trichine.
        /// </summary>
        public bool PleinAir
        {
            get { return _pleinAir; }
            set
            {
                if (Set(ref _pleinAir, value))
                {
                    _modifie = true;
                    if (value)
                    {
                        // Goes through the property, so the view is notified; turning PleinAir off
                        // later does not restore the previous trichina status.
                        EstIndemneTrichine = false;
                    }
                }
            }
        }

        public string TotalPorcsICALibelle
        {
            get { return _totalPorcsICALibelle; }
            set { Set(ref _totalPorcsICALibelle, value); }
        }

        public ValidationSaisieEntier TotalPorcs
        {
            get { return _totalPorcs; }
            set { Set(ref _totalPorcs, value); }
        }

        public ValidationSaisieEntier TotalReformes
        {
            get { return _totalReformes; }
            set { Set(ref _totalReformes, value); }
        }

        public IList<CategorieICA> CategoriesICA
        {
            get { return _categoriesICA; }
            set { Set(ref _categoriesICA, value); }
        }

        /// <summary>
        /// Les catégories ne détaillent pas les totaux saisis.
        /// </summary>
        public bool IcaARenseigner
        {
            get { return _icaARenseigner; }
            set { Set(ref _icaARenseigner, value); }
        }

        public string MessageErreurICAARenseigner
        {
            get { return _messageErreurICAARenseigner; }
            set { Set(ref _messageErreurICAARenseigner, value); }
        }

        #endregion

        #region Methods

        public override async void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            // Keeps Next disabled while the data below is being loaded.
            SaisieValide = false;

            EstBEAbattoir = BonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Abattoir;
            TotalPorcsICALibelle = EstBEAbattoir ? Resources.TotalPorcsICA : Resources.TotalAnimauxICA;

            // Backing fields are set directly, followed by a manual notification, so that seeding
            // does not run the setters, which would mark the screen modified and revalidate before
            // the totals exist.
            _icaATransmettre = BonEnlevement.ICAATransmettre;
            RaisePropertyChanged(nameof(ICAATransmettre));
            // The slip's own value wins, and the loading site's value is used only when the slip
            // has none.
            _pleinAir = BonEnlevement.PleinAir ?? SiteChargement.PleinAir;
            RaisePropertyChanged(nameof(PleinAir));
            _estIndemneTrichine = BonEnlevement.EstIndemneTrichine ?? SiteChargement.EstIndemneTrichine;
            RaisePropertyChanged(nameof(EstIndemneTrichine));

            TotalPorcs = CreerTotal(BonEnlevement.TotalPorcsICA);
            TotalReformes = CreerTotal(BonEnlevement.TotalReformesICA);

            // Saved answers are kept so that saving can update them instead of creating
            // duplicates.
            _reponses = await ReponseQuestionICAService.FindReponseByIDBonEnlevementAsync(BonEnlevement.ID);
            var categoriesQuestions = await ParametrageService.GetQuestionsICAAsync(BonEnlevement.TypeBonEnlevement);
            var categories = CategorieICA.CreerQuestionsReponsesParCategorie(categoriesQuestions, _reponses, EstBEAbattoir);
            foreach (var categorie in categories)
            {
                // Any answer change in a category marks the screen modified and rechecks the
                // totals.
                categorie.ParameterValueChanged += (s, e) => { _modifie = true; ControlerValiditeSaisie(); };
            }
            CategoriesICA = categories;

            // First full check, run once the totals and the categories both exist; earlier calls
            // return at the guard.
            ControlerValiditeSaisie();

            // Ouvrir l'étape ne compte pas comme une modification.
            _modifie = false;
        }

        private ValidationSaisieEntier CreerTotal(int valeur)
        {
            var total = new ValidationSaisieEntier { ValeurMin = 0, ValeurSaisie = valeur };
            // Each total revalidates on change, because validity compares it with the category
            // sums.
            total.FieldValueChanged += (s, e) => { _modifie = true; ControlerValiditeSaisie(); };
            return total;
        }

        /// <summary>
        /// La saisie est valide quand le choix est fait et, s'il y a des informations à transmettre,
        /// quand les totaux sont valides et égaux aux nombres détaillés par catégorie.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            // Calls made during loading, before the totals or the categories exist, are ignored.
            if (TotalPorcs == null || CategoriesICA == null)
            {
                return;
            }

            IcaARenseigner = false;
            MessageErreurICAARenseigner = null;

            // Totals are compared only when information is to be transmitted; false or a null
            // choice skips the comparison.
            if (ICAATransmettre == true)
            {
                // For example, categories detailing 40 and 60 pigs match an entered total of 100,
                // while an entered 90 raises the message. Reforms are checked only for
                // slaughterhouse slips and only after the pigs match, so at most one message
                // shows.
                if (CategoriesICA.Sum(c => c.TotalPorcs) != (int)TotalPorcs.ObtenirValeur())
                {
                    MessageErreurICAARenseigner = EstBEAbattoir ? Resources.ICAPorcsARenseigner : Resources.ICAAnimauxARenseigner;
                    IcaARenseigner = true;
                }
                else if (EstBEAbattoir && CategoriesICA.Sum(c => c.TotalReformes) != (int)TotalReformes.ObtenirValeur())
                {
                    MessageErreurICAARenseigner = Resources.ICAReformesARenseigner;
                    IcaARenseigner = true;
                }
            }

            // A null choice keeps the entry invalid. An invalid reforms value also blocks the
            // entry on transfer slips.
            SaisieValide = ICAATransmettre.HasValue
                && !TotalPorcs.ValeurInvalide && !TotalReformes.ValeurInvalide
                && !IcaARenseigner && !CategoriesICA.Any(c => c.AErreur);
        }

        protected override void AvantEnregistrementBonEnlevement()
        {
            BonEnlevement.ICAATransmettre = ICAATransmettre;
            BonEnlevement.EstIndemneTrichine = EstIndemneTrichine;
            BonEnlevement.PleinAir = PleinAir;
            BonEnlevement.TotalPorcsICA = (int)TotalPorcs.ObtenirValeur();
            // Transfer slips always store zero reforms, whatever is in the field.
            BonEnlevement.TotalReformesICA = EstBEAbattoir ? (int)TotalReformes.ObtenirValeur() : 0;

            // Les réponses existantes sont mises à jour, les nouvelles créées.
            var reponses = new List<IReponseQuestionICA>();
            // Categories without questions are skipped, so every answer comes from a displayed
            // question.
            foreach (var questionReponse in CategoriesICA.Where(c => c.QuestionsReponses != null).SelectMany(c => c.QuestionsReponses))
            {
                var valeur = questionReponse.ObtenirValeurReponse();
                // Saved answers are matched by question name, and the first match is reused.
                var reponse = _reponses.FirstOrDefault(r => r.NomQuestion == questionReponse.Question.Nom);
                if (reponse == null)
                {
                    // No answer is created for an empty new entry, but an existing answer is kept
                    // with its value set to null.
                    if (valeur == null)
                    {
                        continue;
                    }
                    reponse = ReponseQuestionICAService.CreateObject();
                    reponse.NomQuestion = questionReponse.Question.Nom;
                }
                reponse.ValeurReponse = valeur;
                reponses.Add(reponse);
            }
            // The slip's answer list is replaced, so saved answers whose question is not displayed
            // are not in it.
            BonEnlevement.ReponsesQuestionsICA = reponses;
        }

        protected override void AllerPagePrecedente()
        {
            // Goes back to the animal-count step with the same site and slip.
            NavigationService.Navigate(typeof(INombreAnimauxView), false, SiteChargement, BonEnlevement);
        }

        protected override void AllerPageSuivanteAsync()
        {
            // Goes on to the quality-approach step with the same site and slip.
            NavigationService.Navigate(typeof(IDemarcheQualiteView), false, SiteChargement, BonEnlevement);
        }

        #endregion
    }
}
