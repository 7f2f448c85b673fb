/*
 * Small string helpers: case-insensitive equality, phone and file-size formatting, and word-based
 * search matching. Search matching runs both sides through RemoveDiacriticsAndUpperChar, so it
 * ignores accents and case. The rest cover Base64 conversion, member-name extraction from lambdas,
 * identifier cleanup and quote stripping.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using UnicodeNormalization;

namespace Valderel.Core.Utils {
    public static class StringUtils {
        /// <summary>
        /// Ordinal and case-insensitive; two nulls are equal.
        /// </summary>
        public static bool Equals(string a, string b) {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null a acts as a wildcard that matches any b.
        /// </summary>
        public static bool EqualsOrNull(string a, string b) {
            if (a == null)
                return true;

            return Equals(a, b);
        }

        public static bool EqualsOrNullOrEmpty(string a, string b) {
            if (string.IsNullOrEmpty(a))
                return true;

            return Equals(a, b);
        }

        /// <summary>
        /// Only dashes are removed. Exactly 10 characters become five pairs, "0123456789" giving
        /// "01 23 45 67 89"; other lengths come back dash-free. Null input throws
        /// NullReferenceException.
        /// </summary>
        public static string FormatPhoneNumber(string phoneNumber) {
            phoneNumber = phoneNumber.Replace("-", "");
            if (phoneNumber.Length == 10) {
                phoneNumber = phoneNumber.Substring(0, 2) + " " +
                              phoneNumber.Substring(2, 2) + " " +
                              phoneNumber.Substring(4, 2) + " " +
                              phoneNumber.Substring(6, 2) + " " +
                              phoneNumber.Substring(8, 2);
            }

            return phoneNumber;
        }

        /// <summary>
        /// Empty entries are dropped before trimming, so "a; ;b" split on ';' yields "a", "" and
        /// "b".
        /// </summary>
        public static string[] Split(string str, char separator) {
            if (!string.IsNullOrEmpty(str))
                return str.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(
                        s => s.Trim()).ToArray();

            return new string[] { };
        }

        /// <summary>
        /// Divides by 1024 until the value is under 1024 or the unit is GB: 1536 gives "1.5 KB",
        /// and 5 TB shows as "5120 GB".
        /// </summary>
        public static string FormatFileSize(long fileSizeInBytes) {
            string[] sizes = { "B", "KB", "MB", "GB" };
            double len = fileSizeInBytes;
            var order = 0;
            while (len >= 1024 && order + 1 < sizes.Length) {
                order++;
                len = len / 1024;
            }

            // Adjust the format string to your preferences. For example "{0:0.#}{1}" would
            // show a single decimal place, and no space.
            return String.Format("{0:0.##} {1}", len, sizes[order]);
        }

        /// <summary>
        /// Every filter word must appear inside some word of text. For example, "jo dup" matches
        /// "Jöhn Dupont". An empty filter always matches.
        /// </summary>
        public static bool IsMatch(string filter, string text) {
            var filters = RemoveDiacriticsAndUpperChar(filter).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var texts = RemoveDiacriticsAndUpperChar(text).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var f in filters) {
                var found = false;

                foreach (var t in texts) {
                    if (t.Contains(f)) {
                        found = true;
                        break;
                    }
                }

                if (found == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Same rule, but a filter word may be found in any of the texts.
        /// </summary>
        public static bool IsMatch(string filter, params string[] texts) {
            var filters = RemoveDiacriticsAndUpperChar(filter).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var textsSplited = new string[texts.Length][];
            for (var i = 0; i < texts.Length; i++) {
                textsSplited[i] = RemoveDiacriticsAndUpperChar(texts[i]).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }

            foreach (var f in filters) {
                var found = false;

                foreach (var t in textsSplited) {
                    foreach (var s in t) {
                        if (s.Contains(f)) {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                        break;
                }

                if (found == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Produces Base64, not hex; null or empty input gives "".
        /// </summary>
        public static string ByteArrayToHexString(byte[] data) {
            if (data == null || data.Length == 0)
                return "";

            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Null or empty gives null; text that is not Base64 makes Convert.FromBase64String throw
        /// FormatException.
        /// </summary>
        public static byte[] HexStringToByteArray(string hexString) {
            if (string.IsNullOrEmpty(hexString))
                return null;

            return Convert.FromBase64String(hexString);
        }

        public static string RemoveDiacritics(string inputString) {
            // FormD splits accented letters into a base letter plus combining marks. An unchanged
            // length means nothing was split, so the input is returned. Otherwise the marks are
            // dropped, turning "é" into "e".
            var normalizedString = UNorm.Normalize(inputString, UnicodeNormalization.NormalizationForm.FormD);

            if (normalizedString.Length == inputString.Length)
                return inputString;

            var stringBuilder = new StringBuilder();

            for (var i = 0; i < normalizedString.Length; i++) {
                var c = normalizedString[i];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            return stringBuilder.ToString();
        }

        public static string RemoveDiacriticsAndUpperChar(string inputString) {
            var normalizedString = UNorm.Normalize(inputString, UnicodeNormalization.NormalizationForm.FormD);

            // Lowercases with the current culture in both branches.
            if (normalizedString.Length == inputString.Length)
                return inputString.ToLower();

            var stringBuilder = new StringBuilder();

            for (var i = 0; i < normalizedString.Length; i++) {
                var c = normalizedString[i];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(char.ToLower(c));
            }

            return stringBuilder.ToString();
        }

        public static string ExtractPropertyNameFromExpression(Expression<Func<object>> expression) {
            if (expression.NodeType != ExpressionType.Lambda) {
                throw new ArgumentException("Value must be a lamda expression", nameof(expression));
            }

            // A value-type member such as () => list.Count is wrapped in a Convert node to reach
            // object, so that node is unwrapped first; the result would be "Count".
            var memberExpression = expression.Body.NodeType == ExpressionType.Convert ? ((UnaryExpression)expression.Body).Operand as MemberExpression : expression.Body as MemberExpression;

            if (memberExpression == null) {
                throw new ArgumentException("‘x’ should be a member expression");
            }

            return memberExpression.Member.Name;
        }

        public static string BuildName(string caption) {
            // Drops every character outside ASCII letters, digits and '_': "Total (€)" gives
            // "Total".
            return caption == null ? null : Regex.Replace(caption, "[^a-zA-Z0-9_]", string.Empty);
        }

        public static string ExtractQuotedString(string quotedString) {
            if (quotedString == null)
                return null;

            // Strips one matching pair of quotes: "'abc'" gives abc. A mixed pair or a lone quote
            // character is returned unchanged.
            if ((quotedString.Length >= 2
                && ((quotedString.StartsWith("\'") && quotedString.EndsWith("\'"))
                  || (quotedString.StartsWith("\"") && quotedString.EndsWith("\""))))) {
                return quotedString.Substring(1, quotedString.Length - 2);
            }

            return quotedString;
        }
    }
}
