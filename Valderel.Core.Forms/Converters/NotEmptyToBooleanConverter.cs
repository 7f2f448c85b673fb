using System;
using System.Globalization;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Converters
{
    /// <summary>
    /// Vrai quand la valeur, lue comme texte, n'est ni nulle ni vide.
    /// </summary>
    public sealed class NotEmptyToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
