/*
 * Binding converter that treats the bound value as a key into the application's resource
 * dictionary and returns the matching resource, such as a style or color.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Converters
{
    public sealed class ResourceNameToResourceConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string resourceName = value as string;
            // A non-string value or a key that is not in the resources gives null rather than an
            // exception.
            if (resourceName != null && Application.Current.Resources.TryGetValue(resourceName, out object result))
                return result;
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
