using System;
using System.Globalization;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Converters
{
    /// <summary>
    /// Donne la négation d'un booléen, dans les deux sens.
    /// </summary>
    public sealed class BooleanNegationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
