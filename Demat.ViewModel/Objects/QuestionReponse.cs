using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.ValidationSaisie;

namespace Demat.ViewModel.Objects
{
    /// <summary>
    /// Une question ICA et la saisie de sa réponse. Chaque changement de la saisie recalcule la
    /// catégorie parente (totaux, champs obligatoires, erreurs).
    /// </summary>
    public class QuestionReponse
    {
        public IQuestion Question { get; private set; }

        /// <summary>
        /// Saisie de la réponse ; null pour un titre ou un avertissement, qui n'attendent pas de réponse.
        /// </summary>
        public ValidationSaisieBase Reponse { get; private set; }

        /// <summary>
        /// Le questionnaire reçu est déjà celui du type du bon (abattoir ou transfert).
        /// </summary>
        public QuestionReponse(IQuestion question, IReponseQuestionICA reponse, CategorieICA categorieParent, bool estBEAbattoir)
        {
            Question = question;
            Reponse = CreerSaisie(question);

            if (Reponse != null)
            {
                // Aucune réponse n'est obligatoire d'emblée : la catégorie décide selon ses totaux.
                // La valeur par défaut n'est jamais nulle : la catégorie lit le texte de chaque saisie.
                Reponse.EstObligatoire = false;
                Reponse.ValeurParDefaut = question.Type == TypeQuestion.Booleen ? (object)false : string.Empty;
                Reponse.ValeurSaisie = reponse != null ? LireValeur(question.Type, reponse.ValeurReponse) : Reponse.ValeurParDefaut;
                Reponse.FieldValueChanged += (s, e) => categorieParent.OnQuestionReponseChanged();
            }
        }

        /// <summary>
        /// Valeur de la saisie telle qu'elle est enregistrée (texte).
        /// </summary>
        public string ObtenirValeurReponse()
        {
            if (Reponse == null || !Reponse.ChampRenseigne())
            {
                return null;
            }

            return Question.Type == TypeQuestion.Booleen ? Reponse.ObtenirValeur().ToString() : Reponse.ValeurSaisie.ToString();
        }

        private static ValidationSaisieBase CreerSaisie(IQuestion question)
        {
            switch (question.Type)
            {
                case TypeQuestion.Booleen:
                    return new ValidationSaisieBooleen();
                case TypeQuestion.Entier:
                    return new ValidationSaisieEntier { ValeurMin = 0 };
                case TypeQuestion.Date:
                    return new ValidationSaisieDate();
                case TypeQuestion.Texte:
                case TypeQuestion.Commentaire:
                    return new ValidationSaisieTexte { MaxLength = question.MaxLength };
                case TypeQuestion.Photo:
                    return new ValidationSaisieObjet();
                default:
                    return null;
            }
        }

        private static object LireValeur(TypeQuestion type, string valeur)
        {
            if (type == TypeQuestion.Booleen)
            {
                bool.TryParse(valeur, out bool booleen);
                return booleen;
            }

            return valeur ?? string.Empty;
        }
    }
}
