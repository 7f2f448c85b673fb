/*
 * Validates whole-number input. After the required check, non-empty text must parse as an int and
 * fall within the optional inclusive ValeurMin and ValeurMax bounds, and each failure gives its
 * own message.
 */
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.ValidationSaisie
{
    public class ValidationSaisieEntier : ValidationSaisieBase
    {
        public int? ValeurMin { get; set; }

        public int? ValeurMax { get; set; }

        public ValidationSaisieEntier()
        {
            // These keys let ModifierMessageErreur reword the bound messages. Their {0}
            // placeholder receives the bound.
            _messagesErreur.Add(nameof(ValeurMin), Resources.ErreurValeurMin);
            _messagesErreur.Add(nameof(ValeurMax), Resources.ErreurValeurMax);
        }

        public override bool ValiderValeurSaisie()
        {
            if (!base.ValiderValeurSaisie())
                return false;

            // Empty text skips the remaining checks, so an empty optional field is valid.
            if (ValeurSaisie != null && !string.IsNullOrEmpty(ValeurSaisie.ToString()))
            {
                if (!int.TryParse(ValeurSaisie.ToString(), out int valeur))
                {
                    MessageErreur = _messagesErreur["Invalide"];
                    ValeurInvalide = true;
                    return false;
                }
                // The minimum is checked first. With ValeurMin 1 and ValeurMax 10, input "0" fails
                // on the minimum and "11" fails on the maximum.
                if (!ControlerValeurMin(valeur))
                {
                    MessageErreur = string.Format(_messagesErreur[nameof(ValeurMin)], ValeurMin);
                    ValeurInvalide = true;
                    return false;
                }
                if (!ControlerValeurMax(valeur))
                {
                    MessageErreur = string.Format(_messagesErreur[nameof(ValeurMax)], ValeurMax);
                    ValeurInvalide = true;
                    return false;
                }
            }            

            MessageErreur = string.Empty;
            ValeurInvalide = false;
            return true;
        }

        public override object ObtenirValeur()
        {
            if (ValeurSaisie != null && int.TryParse(ValeurSaisie.ToString(), out int valeur))
                return valeur;

            // Null or unparseable text yields 0.
            return 0;
        }

        private bool ControlerValeurMin(int valeur)
        {
            // A null bound disables that check.
            if (ValeurMin.HasValue)
                return valeur >= ValeurMin.Value;
            return true;
        }

        private bool ControlerValeurMax(int valeur)
        {
            if (ValeurMax.HasValue)
                return valeur <= ValeurMax.Value;
            return true;
        }
    }
}
