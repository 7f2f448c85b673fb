using System;
using System.Globalization;
using Valderel.Core.Utils;

namespace Valderel.Core.Forms.Behaviors
{
    /// <summary>
    /// Texts of dates, times and durations shown in property lists.
    /// </summary>
    public static class FormatExtensions
    {
        /// <summary>
        /// Whole days from now, signed (e.g. "+3 j", "-1 j").
        /// </summary>
        public static string FormatRelativeDate(this TimeSpan timeSpan)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0:+0;-0;0} j", Math.Round(timeSpan.TotalDays));
        }

        public static string FormatDate(this DateTime date)
        {
            return ConvertUtils.ConvertToString(date);
        }

        public static string FormatDateTime(this DateTime date)
        {
            return ConvertUtils.ConvertToString(date) + " " + date.ToString("HH:mm");
        }

        /// <summary>
        /// Duration in hours and minutes (e.g. "2 heures 5 minutes").
        /// </summary>
        public static string FormatFriendlyHours(this TimeSpan timeSpan)
        {
            return ConvertUtils.ConvertToLongString(timeSpan.Duration());
        }

        /// <summary>
        /// Signed hours and minutes from now (e.g. "+01:30").
        /// </summary>
        public static string FormatRelativeHour(this TimeSpan timeSpan)
        {
            return (timeSpan < TimeSpan.Zero ? "-" : "+") + timeSpan.Duration().ToString("hh\\:mm");
        }
    }
}
