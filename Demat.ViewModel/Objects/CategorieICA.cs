/*
 * Builds view-model categories for a questionnaire by pairing each question definition with its
 * saved answer, then keeps per-category totals, filled state, required flags and error state up to
 * date. The static factory creates every category, attaches answers by question name and runs one
 * initial recomputation through OnQuestionReponseChanged. That method is the single recomputation
 * path, and the _modifie flag set by the tracked setters decides whether ParameterValueChanged is
 * raised. ReinitialiserReponses puts answers back to their defaults and raises OnReset.
 */
using System.Collections.Generic;
using System.Linq;
using Demat.Business.BusinessObject.Interface;
using GalaSoft.MvvmLight;
using Valderel.Core.Expressions.Provider;
using System;
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.Objects
{
    public class CategorieICA : ObservableObject
    {
        /// <summary>
        /// Set to true by the EstRenseigne, Total and AErreur setters only when Set reports a real
        /// change, and cleared at the end of OnQuestionReponseChanged.
        /// </summary>
        bool _modifie;
        bool _estRenseigne;
        bool _totalVisible;
        int? _total;
        int _totalPorcs;
        int _totalReformes;
        bool _aErreur;
        public bool _aPlusieursBooleens;

        public event EventHandler OnReset;
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        public string NomCategorie { get; private set; }
        public string LibelleCategorie { get; private set; }
        public bool EstRenseigne { get { return _estRenseigne; } private set { if (Set(ref _estRenseigne, value)) { _modifie = true; } } }
        public bool TotalVisible { get { return _totalVisible; } private set { Set(ref _totalVisible, value); } }
        public int? Total { get { return _total; } private set { if (Set(ref _total, value)) { _modifie = true; } } }
        public int TotalPorcs { get { return _totalPorcs; } private set { Set(ref _totalPorcs, value); } }
        public int TotalReformes { get { return _totalReformes; } private set { Set(ref _totalReformes, value); } }
        public bool AErreur { get { return _aErreur; } private set { if (Set(ref _aErreur, value)) { _modifie = true; } } }

        public IList<QuestionReponse> QuestionsReponses { get; private set; }

        public bool APlusieursBooleens
        {
            get { return _aPlusieursBooleens; }
            // Unlike the other setters this one raises no property-changed notification; when true
            // it rewrites the required-field message on every boolean answer, so QuestionsReponses
            // must already be assigned.
            private set
            {
                _aPlusieursBooleens = value;
                if (_aPlusieursBooleens)
                {
                    ChangerMessageErreurBooleens();
                }
            }
        }


        public static IList<CategorieICA> CreerQuestionsReponsesParCategorie(IList<ICategorieQuestion> categoriesQuestions, IList<IReponseQuestionICA> reponses, bool estBEAbattoir)
        {
            IList<CategorieICA> categoriesICA = new List<CategorieICA>();

            foreach (var categorieQuestion in categoriesQuestions)
            {
                // Total starts at 0 for categories with a total and null otherwise; HasValue later
                // decides whether CalculerTotaux runs at all.
                var categorieICA = new CategorieICA { NomCategorie = categorieQuestion.Nom, LibelleCategorie = categorieQuestion.Libelle, Total = categorieQuestion.ATotal ? 0 : (int?)null };
                categorieICA.QuestionsReponses = CreerQuestionsReponses(categorieQuestion.Questions, reponses, categorieICA, estBEAbattoir);
                // More than one boolean question switches the category to the rule that at least
                // one boolean must be ticked, see ControlerValiditeQuestions.
                categorieICA.APlusieursBooleens = categorieICA.QuestionsReponses.Count(q => q.Question.Type == TypeQuestion.Booleen) > 1;
                // No handler can be attached yet, so this first pass sets up derived state and
                // clears _modifie without notifying anyone.
                categorieICA.OnQuestionReponseChanged();
                categoriesICA.Add(categorieICA);
            }

            return categoriesICA;
        }

        private static IList<QuestionReponse> CreerQuestionsReponses(IList<IQuestion> questions, IList<IReponseQuestionICA> reponses, CategorieICA categorieParent, bool estBEAbattoir)
        {
            if (questions == null)
            {
                return null;
            }

            IList<QuestionReponse> questionsReponses = new List<QuestionReponse>();

            foreach (var question in questions)
            {
                // Takes the first answer whose name matches; when none matches, a null answer is
                // passed on and later passes skip that question.
                var reponse = reponses.Where(r => r.NomQuestion == question.Nom).FirstOrDefault();
                var questionReponse = new QuestionReponse(question, reponse, categorieParent, estBEAbattoir);
                questionsReponses.Add(questionReponse);
            }

            return questionsReponses;
        }

        /// <summary>
        /// Order matters: totals first because the later steps read Total, EstRenseigne before
        /// validation because the integer rule reads it, and validation before AErreur so the error
        /// check sees revalidated answers.
        /// </summary>
        public void OnQuestionReponseChanged()
        {
            if (Total.HasValue)
            {
                CalculerTotaux();
            }

            EstRenseigne = MajEstRenseigne();

            ControlerValiditeQuestions();

            AErreur = MajAErreur(QuestionsReponses);

            // Raised once per pass, and only if filled state, total or error state actually
            // changed.
            if (_modifie)
            {
                ParameterValueChanged?.Invoke(this, new ParameterValueChangedEventArgs(NomCategorie));
            }

            _modifie = false;
        }

        public bool TryGetQuestionReponse(string questionName, out QuestionReponse questionReponse)
        {
            var qr = GetQuestionReponse(questionName, QuestionsReponses);

            if (qr != null)
            {
                questionReponse = qr;
                return true;
            }

            questionReponse = null;
            return false;
        }

        public void ReinitialiserReponses()
        {
            // Only answers that differ from their default are reset; OnReset is raised even when
            // nothing was changed.
            var questionsReponsesSaisies = QuestionsReponses.Where(qr => qr.Reponse != null && qr.Reponse.ValeurSaisie != qr.Reponse.ValeurParDefaut);

            foreach (var questionReponse in questionsReponsesSaisies)
            {
                questionReponse.Reponse.ValeurSaisie = questionReponse.Reponse.ValeurParDefaut;
            }

            OnReset?.Invoke(this, new EventArgs());
        }

        private void CalculerTotaux()
        {
            int totalPorcs = 0;
            int totalReformes = 0;

            foreach (var qr in QuestionsReponses)
            {
                int intReponse;
                // Only valid integer answers that parse count. Example: 3 for a question named
                // with "Reforme" plus 5 and 2 for others gives TotalReformes 3, TotalPorcs 7,
                // Total 10 and TotalVisible true.
                if (qr.Question.Type == TypeQuestion.Entier && !qr.Reponse.ValeurInvalide && int.TryParse(qr.Reponse.ValeurSaisie.ToString(), out intReponse))
                {
                    // Case-sensitive substring test on the question name decides which of the two
                    // totals receives the value.
                    if (qr.Question.Nom.Contains("Reforme"))
                    {
                        totalReformes += intReponse;
                    }
                    else { totalPorcs += intReponse; }
                }
            }

            TotalPorcs = totalPorcs;
            TotalReformes = totalReformes;
            Total = TotalPorcs + TotalReformes;
            TotalVisible = Total != 0;
        }

        private bool MajEstRenseigne()
        {
            var questionsRenseignees = false;
            foreach (var qr in QuestionsReponses)
            {
                // A category counts as filled as soon as one answer is filled and differs from its
                // default.
                if (qr.Reponse != null && qr.Reponse.ChampRenseigne() && !qr.Reponse.EstValeurParDefaut())
                {
                    questionsRenseignees = true;
                    break;
                }
            }

            return questionsRenseignees;
        }

        private bool MajAErreur(IList<QuestionReponse> questionsReponses)
        {
            bool aErreur = false;

            foreach (var questionReponse in questionsReponses)
            {
                // Any single invalid answer marks the whole category in error.
                if (questionReponse.Reponse != null && questionReponse.Reponse.ValeurInvalide)
                {
                    aErreur = true;
                    break;
                }
            }

            return aErreur;
        }

        private QuestionReponse GetQuestionReponse(string questionName, IList<QuestionReponse> questionsReponses)
        {
            foreach (var qr in questionsReponses)
            {
                if (qr.Question.Nom == questionName)
                {
                    return qr;
                }
            }

            return null;
        }

        private void ChangerMessageErreurBooleens()
        {
            foreach (var qr in QuestionsReponses)
            {
                if (qr.Question.Type == TypeQuestion.Booleen && qr.Reponse != null)
                {
                    qr.Reponse.ModifierMessageErreur("EstObligatoire", Resources.ErreurAuMoinsUnObligatoire);
                }
            }
        }

        private void ControlerValiditeQuestions()
        {
            bool booleenOK = false;

            // reinit means several booleans exist and the total is non-zero; it is cancelled below
            // if any boolean answer parses as true. Example: Total 4 with two unticked booleans
            // keeps reinit true, so both become required; ticking one clears it for both.
            bool reinit = APlusieursBooleens && Total != null && Total != 0;

            if (reinit)
            {
                foreach (var qr in QuestionsReponses)
                {
                    if (qr.Question.Type == TypeQuestion.Booleen && qr.Reponse != null && bool.TryParse(qr.Reponse.ValeurSaisie.ToString(), out booleenOK) && booleenOK)
                    {
                        reinit = false;
                        break;
                    }
                }
            }

            foreach (var questionReponse in QuestionsReponses)
            {
                if (questionReponse.Reponse == null)
                {
                    continue;
                }

                bool estObligatoire = questionReponse.Reponse.EstObligatoire;

                if (questionReponse.Question.Type == TypeQuestion.Entier)
                {
                    // Integer questions become required only when the category is filled but sums
                    // to 0; with a null Total this is never true.
                    estObligatoire = EstRenseigne && Total == 0;
                }    
                else if (APlusieursBooleens)
                {
                    estObligatoire = reinit;
                }
                else
                {
                    // With a single boolean or any other type, the answer is required once the
                    // total is positive.
                    estObligatoire = Total != null && Total > 0;
                }

                // Revalidation runs only when the required flag flips, which refreshes
                // ValeurInvalide before MajAErreur reads it.
                if (estObligatoire != questionReponse.Reponse.EstObligatoire)
                {
                    questionReponse.Reponse.EstObligatoire = estObligatoire;
                    questionReponse.Reponse.ValiderValeurSaisie();
                }
            }
        }
    }
}
