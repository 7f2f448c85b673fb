/*
 * Validates decimal input: non-empty text must parse as a double under the current culture and be
 * at least the optional ValeurMin. Messages come straight from Resources, so ModifierMessageErreur
 * does not change them.
 */
using Demat.ViewModel.Properties;
using System.Globalization;

namespace Demat.ViewModel.ValidationSaisie
{
    public class ValidationSaisieNumerique : ValidationSaisieBase
    {
        public double? ValeurMin { get; set; }


        public override bool ValiderValeurSaisie()
        {
            if (!base.ValiderValeurSaisie())
                return false;

            if (ValeurSaisie != null && !string.IsNullOrEmpty(ValeurSaisie.ToString()))
            {
                if (!double.TryParse(ValeurSaisie.ToString(), out double valeur))
                {
                    MessageErreur = Resources.ChampInvalide;
                    ValeurInvalide = true;
                    return false;
                }

                // correction sur le caractère séparateur dans la culture .Net
                if(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    ValeurSaisie = ValeurSaisie.ToString().Replace('.', ',');

                // `valeur` was parsed before the separator rewrite above. That rewrite re-enters
                // the setter, which validates and announces the rewritten text in a nested call.
                if (!ControlerValeurMin(valeur))
                {
                    MessageErreur = string.Format(Resources.ErreurValeurMin, ValeurMin);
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
            if (ValeurSaisie != null && double.TryParse(ValeurSaisie.ToString(), out double valeur))
                return valeur;

            // Null or unparseable text yields 0.
            return 0d;
        }

        private bool ControlerValeurMin(double valeur)
        {
            // The check is inclusive: with ValeurMin 0, input 0 passes and -1 fails. A null
            // ValeurMin accepts every value.
            if (ValeurMin.HasValue)
                return valeur >= ValeurMin.Value;
            return true;
        }
    }
}
