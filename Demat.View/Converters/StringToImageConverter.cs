/*
 * One-way binding converter that turns a file name string into an image source.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace Demat.View.Converters
{
    /// <summary>
    /// Convertit une string en image
    /// </summary>
    public class StringToImageConverter : IValueConverter
    {

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is a non-string object.
            string source = (string)value;
            ImageSource imageSource = null;

            // A null or empty string gives a null source rather than asking to load an empty file
            // name.
            if (!String.IsNullOrEmpty(source))
            {
                imageSource = ImageSource.FromFile(source);
            }

            return imageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the string-to-image direction is supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
