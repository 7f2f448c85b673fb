/*
 * Validates a boolean entry by adding nothing to the base checks except clearing the error once
 * they pass. Converts the entry to a bool, with false for anything else.
 */
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.ValidationSaisie
{
    public class ValidationSaisieBooleen : ValidationSaisieBase
    {
        public override bool ValiderValeurSaisie()
        {
            if (!base.ValiderValeurSaisie())
                return false;

            MessageErreur = string.Empty;
            ValeurInvalide = false;
            return true;
		}

        public override object ObtenirValeur()
        {
            if (ValeurSaisie is bool)
            {
                return (bool)ValeurSaisie;
            }

            return false;
        }

        public override bool ChampRenseigne()
        {
            if (ValeurSaisie is bool)
            {
                // A bool counts as filled only when it differs from the default.
                return !EstValeurParDefaut();
            }
            return ValeurSaisie != null;
        }
    }
}
