using System;
using System.Globalization;
using Xamarin.Forms;

namespace Demat.View.Converters
{
    /// <summary>
    /// Texte de la note précédente d'un audit récupéré (vide s'il n'y en a pas).
    /// </summary>
    public class NOteRecuperationConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? string.Empty : " - Note : " + value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
