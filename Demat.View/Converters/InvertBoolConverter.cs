/*
 * Negates a bool value for one-way bindings; binding back throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Demat.View.Converters
{
    /// <summary>
    /// Retourne la négation d'un booléen.
    /// </summary>
    public class InvertBoolConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing requires a bool: null throws NullReferenceException and any other type
            // InvalidCastException.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
