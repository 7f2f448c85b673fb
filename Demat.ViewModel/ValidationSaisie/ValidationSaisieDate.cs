/*
 * Validates a date field by parsing its text with the current culture, then stores an accepted
 * value as day/month/year text without the time of day.
 */
using Demat.ViewModel.Properties;
using System;

namespace Demat.ViewModel.ValidationSaisie
{
    public class ValidationSaisieDate : ValidationSaisieBase
    {
        public override bool ValiderValeurSaisie()
        {
            if (!base.ValiderValeurSaisie())
                return false;

            if (ChampRenseigne())
            {
                if (!DateTime.TryParse(ValeurSaisie.ToString(), out DateTime date))
                {
                    MessageErreur = _messagesErreur["Invalide"];
                    ValeurInvalide = true;
                    return false;
                }

                // Replacing the value re-enters the setter, which validates again and raises an
                // extra FieldValueChanged.
                ValeurSaisie = date.Date.ToString("dd/MM/yyyy");
            }

            MessageErreur = string.Empty;
            ValeurInvalide = false;
            return true;
        }

        public override object ObtenirValeur()
        {
            if (ValeurSaisie != null && DateTime.TryParse(ValeurSaisie.ToString(), out DateTime date))
                return date;

            // Null or unparseable text yields DateTime.MinValue.
            return default(DateTime);
        }
    }
}
