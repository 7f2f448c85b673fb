/*
 * Defines a contract for reporting the current culture as a System.Globalization CultureInfo.
 */
using System.Globalization;

namespace Valderel.Core.Localization
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
