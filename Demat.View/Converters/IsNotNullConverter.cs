/*
 * Maps a bound value to true when it is not null; one-way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Demat.View.Converters
{
    /// <summary>
    /// Vrai si la valeur est renseignée.
    /// </summary>
    public class IsNotNullConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null counts as missing: an empty string or 0 still gives true.
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
