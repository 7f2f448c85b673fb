using System;
using System.Globalization;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Converters
{
    /// <summary>
    /// Convertit une couleur ARGB entière (0xAARRGGBB) en <see cref="Color"/> ; 0 donne la couleur par défaut
    /// donnée au constructeur.
    /// </summary>
    public sealed class IntegerToColorConverter : IValueConverter
    {
        private readonly Color _defaultColor;

        public IntegerToColorConverter(Color defaultColor)
        {
            _defaultColor = defaultColor;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int argb = value is int i ? i : 0;
            if (argb == 0)
            {
                return _defaultColor;
            }

            return Color.FromRgba((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
