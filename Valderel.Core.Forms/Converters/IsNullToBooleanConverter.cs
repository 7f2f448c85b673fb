using System;
using System.Globalization;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Converters
{
    /// <summary>
    /// Vrai quand la valeur est nulle.
    /// </summary>
    public sealed class IsNullToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns a boxed bool. The parameter and culture are ignored.
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a two-way binding throws here when the target value changes.
            throw new NotSupportedException();
        }
    }
}
