/*
 * Turns the device's Java locale into a .NET CultureInfo, falling back to fr-FR when .NET does not
 * recognise the name.
 */
using System.Globalization;
using Valderel.Core.Localization;
using Java.Util;

namespace Valderel.Core.Forms.Droid.Localization
{
    public class LocalizeAndroid : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            // Java writes locales as fr_FR, while .NET expects fr-FR.
            var netLanguage = Locale.Default.ToString().Replace("_", "-");
            try
            {
                return new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                return new CultureInfo("fr-FR");
            }
        }
    }
}
