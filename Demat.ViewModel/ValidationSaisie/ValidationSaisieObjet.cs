/*
 * Accepts any value: only the base required check applies, after which errors are cleared, and the
 * raw value is returned unchanged.
 */
namespace Demat.ViewModel.ValidationSaisie
{
    public class ValidationSaisieObjet : ValidationSaisieBase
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
            return ValeurSaisie;
        }
    }
}
