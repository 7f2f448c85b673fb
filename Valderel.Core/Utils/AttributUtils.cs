/*
 * Reads values from a semicolon-separated "name=value" attribute string. The boolean and integer
 * readers build on GetValue and return the caller's default when the string is blank or the name
 * is absent.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Valderel.Core.Utils {
    public static class AttributUtils {
        private static Regex _booleanRegex;

        /// <summary>
        /// Built on first use; the pattern is anchored and case-insensitive, so "Oui" and "TRUE"
        /// match but "yes please" does not.
        /// </summary>
        public static Regex BooleanRegex => _booleanRegex ?? (_booleanRegex = new Regex("^(y|yes|1|o|oui|true|vrai)$", RegexOptions.IgnoreCase));

        public static string GetValue(string attributs, string propertyName, string defaultValue) {
            if (string.IsNullOrWhiteSpace(attributs)) return defaultValue;
            // propertyName goes into the pattern as is, and the name must open the string or
            // follow a ';'. With "ab=1;b=yes", asking for "b" skips "ab=1" and returns "yes"; the
            // value stops at the next ';' or '$'.
            var r = new Regex($"(?:^|;)(?:{propertyName}=)(?<Value>[^$;]*)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            var m = r.Match(attributs);
            if (m == null || m.Success == false) return defaultValue;

            return m.Groups["Value"].Value;
        }

        public static bool GetBooleanValue(string attributs, string propertyName, bool defaultValue) {
            var value = GetValue(attributs, propertyName, null);
            if (value == null) return defaultValue;

            // A present value that is not in the accepted list, including an empty one, gives
            // false rather than the default.
            return BooleanRegex.IsMatch(value);
        }

        public static int GetIntegerValue(string attributs, string propertyName, int defaultValue) {
            var value = GetValue(attributs, propertyName, null);
            if (value == null) return defaultValue;

            // A present but non-numeric value such as "n=" makes int.Parse throw instead of
            // returning the default.
            return int.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
