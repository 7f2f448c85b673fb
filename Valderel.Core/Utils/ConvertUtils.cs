/*
 * Converts between strings and bools, durations, dates, integers and decimals in both directions.
 * The formatting methods turn null into "", and also turn a zero duration or a midnight time into
 * "". The Convert* parsers return null for blank text and throw BusinessException with a resource
 * message when text is present but rejected. Their Try* twins return false instead, and treat
 * blank text as a success with a null result. Date parsing accepts only a fixed list of exact
 * patterns and limits results to a window of 100 years either side of today.
 */
using System;
using System.Globalization;
using System.Text;
using Valderel.Core.Exceptions;
using Valderel.Core.Properties;

namespace Valderel.Core.Utils {
    public static class ConvertUtils {
        #region CultureInfo

        private static CultureInfo _valderelInvariantCulture;

        /// <summary>
        /// A writable clone of the invariant culture, created on first read. It has no group
        /// separators, so "n2" gives "1234.50", not "1,234.50". Its ISO short date pattern is what
        /// ConvertToString(DateTime, culture) picks up.
        /// </summary>
        public static CultureInfo ValderelInvariantCulture {
            get {
                if (_valderelInvariantCulture == null) {
                    _valderelInvariantCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
                    _valderelInvariantCulture.NumberFormat.CurrencyGroupSeparator = "";
                    _valderelInvariantCulture.NumberFormat.NumberGroupSeparator = "";
                    _valderelInvariantCulture.NumberFormat.PercentGroupSeparator = "";
                    _valderelInvariantCulture.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
                }

                return _valderelInvariantCulture;
            }
        }
        #endregion

        #region Bool?
        /// <summary>
        /// Matching ignores case, so "TRUE" and "0" are recognised. Null or whitespace gives null;
        /// anything else, such as "yes", throws InvalidCastException.
        /// </summary>
        public static Boolean? ConvertToBool(this string text) {
            if (StringUtils.Equals(text, "true") || StringUtils.Equals(text, "1")) {
                return true;
            }

            if (StringUtils.Equals(text, "false") || StringUtils.Equals(text, "0")) {
                return false;
            }

            if (string.IsNullOrWhiteSpace(text)) {
                return null;
            }

            throw new InvalidCastException(text);
        }
        #endregion

        #region TimeSpan?
        public static string ConvertToString(TimeSpan? timeSpan) {
            return timeSpan.HasValue ? ConvertToString(timeSpan.Value) : "";
        }

        /// <summary>
        /// "hh" is the hours part only, so a span of one day and two and a half hours prints as
        /// "02:30".
        /// </summary>
        public static string ConvertToString(TimeSpan timeSpan) {
            return timeSpan != TimeSpan.Zero ? timeSpan.ToString("hh\\:mm") : "";
        }

        /// <summary>
        /// Floors TotalHours so days fold into hours: 26h30m gives "26 " + Resources.Hours + " 30 "
        /// + Resources.Minutes. The singular resource is used at exactly 1. Seconds are ignored, so
        /// null or anything under one minute gives "".
        /// </summary>
        public static string ConvertToLongString(TimeSpan? timeSpan) {
            var result = new StringBuilder();
            if (timeSpan.HasValue) {
                var heures = Convert.ToInt32(Math.Floor(timeSpan.Value.TotalHours));
                if (heures > 0) {
                    result.Append(heures);
                    result.Append(" ");
                    result.Append((heures == 1 ? Resources.Hour : Resources.Hours));
                }

                if (timeSpan.Value.Minutes > 0) {
                    if (result.Length > 0)
                        result.Append(" ");
                    result.Append(timeSpan.Value.Minutes);
                    result.Append(" ");
                    result.Append((timeSpan.Value.Minutes == 1 ? Resources.Minute : Resources.Minutes));
                }
            }

            return result.ToString();
        }
        #endregion

        #region DateTime?
        /// <summary>
        /// culture must be a CultureInfo, because only its short date pattern is read. The '/' in
        /// the default pattern becomes the current culture's date separator, since ToString gets no
        /// provider.
        /// </summary>
        public static string ConvertToString(DateTime date, IFormatProvider culture = null) {
            var format = "dd/MM/yyyy";
            if (culture != null)
                format = ((CultureInfo)culture).DateTimeFormat.ShortDatePattern;

            return date.ToString(format);
        }

        public static string ConvertToString(DateTime? date, IFormatProvider culture = null) {
            return date.HasValue ? ConvertToString(date.Value, culture) : "";
        }

        public static string ConvertTimeToString(DateTime date) {
            // A time of exactly 00:00:00.000 counts as "no time" and gives "".
            return date.TimeOfDay.TotalMilliseconds > 0 ? date.ToString("HH:mm") : "";
        }

        public static string ConvertTimeToString(DateTime? date) {
            return date.HasValue ? ConvertTimeToString(date.Value) : "";
        }

        public static string ConvertToLongDateString(DateTime date) {
            // Day and month abbreviations come from the current culture.
            return date.ToString("ddd dd MMM yyyy");
        }

        public static string ConvertToLongDateString(DateTime? date) {
            return date.HasValue ? ConvertToLongDateString(date.Value) : "";
        }
        #endregion

        #region Int?
        public static string ConvertToString(int entier, IFormatProvider culture = null) {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            // "n0" adds the culture's group separators: 1234567 gives "1,234,567" with the
            // invariant culture and "1234567" with ValderelInvariantCulture.
            return entier.ToString("n0", culture);
        }

        public static string ConvertToString(int? entier, IFormatProvider culture = null) {
            return entier.HasValue ? ConvertToString(entier.Value, culture) : "";
        }
        #endregion

        #region Decimal?
        public static string ConvertToString(decimal numerique, int decimalPlaces, IFormatProvider culture = null) {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            // Zero or negative places switch to "G", which adds no grouping: 1234.5m gives
            // "1234.5", while 2 places give "1,234.50" with the invariant culture.
            if (decimalPlaces <= 0) {
                return numerique.ToString("G", culture);
            }

            return numerique.ToString("n" + decimalPlaces, culture);
        }

        public static string ConvertToString(decimal? numerique, int decimalPlaces, IFormatProvider culture = null) {
            return numerique.HasValue ? ConvertToString(numerique.Value, decimalPlaces, culture) : "";
        }
        #endregion

        #region DateTime
        public static DateTime? ConvertToDateTime(string text) {
            if (!string.IsNullOrWhiteSpace(text)) {
                var result = ConvertNotNullStringToDateTime(text);

                if (result.HasValue) {
                    return result.Value;
                }

                // Reached both for unreadable text and for a date outside the 100-year window.
                throw new BusinessException(Resources.DateInvalide);
            }

            return null;
        }

        /// <summary>
        /// Returns false only when non-blank text is rejected; blank text is a valid empty entry.
        /// </summary>
        public static bool TryConvertToDateTime(string text, out DateTime? nullableDate) {
            if (!string.IsNullOrWhiteSpace(text)) {
                nullableDate = ConvertNotNullStringToDateTime(text);
                return nullableDate.HasValue;
            }

            nullableDate = null;
            return true;
        }

        private static DateTime? ConvertNotNullStringToDateTime(string text) {
            // The patterns are tried exactly with the invariant culture and surrounding whitespace
            // allowed. "010190" matches "ddMMyy"; "HH:mm" alone gives that time on today's date.
            // Both bounds are exclusive.
            var format = new[] { "yyyy-MM-dd", "dd/MM/yy", "dd/MM/yyyy", "dd", "dd/MM", "ddMM", "ddMMyy", "ddMMyyyy", "HH:mm" };
            DateTime theDate;
            if (DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out theDate)) {
                // only accept dates within 100 years of today
                if (theDate > DateTime.Today.AddYears(-100) && theDate < DateTime.Today.AddYears(100)) {
                    return theDate;
                }
            }

            return null;
        }
        #endregion

        #region TimeSpan
        public static TimeSpan? ConvertToTimeSpan(string text) {
            if (!string.IsNullOrWhiteSpace(text)) {
                var result = ConvertNotNullStringToTimeSpan(text);

                if (result.HasValue) {
                    return result.Value;
                }

                throw new BusinessException(Resources.DureeInvalide);
            }

            return null;
        }

        public static bool TryConvertToTimeSpan(string text, out TimeSpan? nullableTimeSpan) {
            if (!string.IsNullOrWhiteSpace(text)) {
                nullableTimeSpan = ConvertNotNullStringToTimeSpan(text);
                return nullableTimeSpan.HasValue;
            }

            nullableTimeSpan = null;
            return true;
        }

        private static TimeSpan? ConvertNotNullStringToTimeSpan(string text) {
            // "%h" takes a bare hour, so "7" is seven hours and "7:30" matches the other pattern.
            // Hours run from 0 to 23.
            var format = new[] { @"%h\:mm", "%h" };
            TimeSpan theTimeSpan;
            if (TimeSpan.TryParseExact(text, format, CultureInfo.InvariantCulture, out theTimeSpan)) {
                return theTimeSpan;
            }

            return null;
        }
        #endregion

        #region Int conversation

        public static int? ConvertToInt(string text) {
            if (!string.IsNullOrWhiteSpace(text)) {
                int i;
                // Unlike TryConvertToInt, this omits AllowThousands, so "1,000" (en-US) throws
                // here but parses there.
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out i))
                    return i;

                throw new BusinessException(Resources.EntierInvalide);
            }

            return null;
        }

        public static bool TryConvertToInt(string text, out int? entierNullable) {
            if (!string.IsNullOrWhiteSpace(text)) {
                int i;
                if (int.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out i)) {
                    entierNullable = i;
                    return true;
                }

                entierNullable = null;
                return false;
            }

            entierNullable = null;
            return true;
        }
        #endregion

        #region Decimal conversation
        public static decimal? ConvertToDecimal(string text, IFormatProvider culture = null) {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            if (!string.IsNullOrWhiteSpace(text)) {
                decimal d;
                // NumberStyles.Number allows sign, group separators and decimal point in the given
                // culture, so "1,234.5" (en-US) gives 1234.5.
                if (decimal.TryParse(text, NumberStyles.Number, culture, out d))
                    return d;

                // Fails with the same resource message as ConvertToInt.
                throw new BusinessException(Resources.EntierInvalide);
            }

            return null;
        }

        /// <summary>
        /// Same blank and failure rules as TryConvertToInt, with the culture defaulting to the
        /// current one.
        /// </summary>
        public static bool TryConvertToDecimal(string text, out decimal? numeriqueNullable, IFormatProvider culture = null) {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            if (!string.IsNullOrWhiteSpace(text)) {
                decimal d;
                if (decimal.TryParse(text, NumberStyles.Number, culture, out d)) {
                    numeriqueNullable = d;
                    return true;
                }

                numeriqueNullable = null;
                return false;
            }

            numeriqueNullable = null;
            return true;
        }
        #endregion
    }
}
