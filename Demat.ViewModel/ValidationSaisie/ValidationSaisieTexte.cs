/*
 * Validates a text entry after the base checks. A non-null value must be a string whose trimmed
 * length stays within MaxLength; otherwise it sets the matching message and flags the entry
 * invalid.
 */
using System;
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.ValidationSaisie
{
    public class ValidationSaisieTexte : ValidationSaisieBase
    {
        public int? MaxLength { get; set; }

        public ValidationSaisieTexte()
            : base()
        {
			// Registers the length-rule message, which receives MaxLength through String.Format.
			_messagesErreur.Add("MaxLength", Resources.TexteTropLong);  
        }

        public override bool ValiderValeurSaisie()
        {
		    if (!base.ValiderValeurSaisie())
				return false;

            if (ValeurSaisie != null)
            {
                var valeurString = ValeurSaisie as string;
                if (valeurString == null)
                {
                    MessageErreur = _messagesErreur["Invalide"];
                    ValeurInvalide = true;
                    return false;
                }

                // Surrounding spaces are not counted, so with MaxLength 3, "ab  " trims to length
                // 2 and passes. A null MaxLength skips the check.
                if (MaxLength.HasValue && valeurString.Trim().Length > MaxLength) {                
                    MessageErreur = String.Format(_messagesErreur["MaxLength"], MaxLength);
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
            return (string)ValeurSaisie;
        }
    }
}
