/*
 * Binding converter that turns any bound value into display text via the LocalizeValue extension,
 * meant for enum values shown in the UI; converting back is not supported.
 */
using Valderel.Core.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Converters
{
    public sealed class EnumToStringConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.LocalizeValue();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
