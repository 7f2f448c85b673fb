/*
 * Validates a time field that must hold a TimeSpan object. Any other value type, even text that
 * looks like a time, is rejected, while null passes unless the field is required.
 */
using Demat.ViewModel.Properties;
using System;

namespace Demat.ViewModel.ValidationSaisie
{
    public class ValidationSaisieHeure : ValidationSaisieBase
    {
        public override bool ValiderValeurSaisie()
        {
            if (!base.ValiderValeurSaisie())
                return false;

            if (ValeurSaisie != null && !(ValeurSaisie is TimeSpan))
            {
                MessageErreur = _messagesErreur["Invalide"];
                ValeurInvalide = true;
                return false;
            }

            MessageErreur = string.Empty;
            ValeurInvalide = false;
            return true;
        }

        public override object ObtenirValeur()
        {
            if (ValeurSaisie != null && TimeSpan.TryParse(ValeurSaisie.ToString(), out TimeSpan valeur))
                return valeur;

            // Null or unparseable values yield a zero TimeSpan.
            return default(TimeSpan);
        }
    }
}
