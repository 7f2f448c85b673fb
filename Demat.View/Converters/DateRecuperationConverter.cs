using System;
using System.Globalization;
using Xamarin.Forms;

namespace Demat.View.Converters
{
    /// <summary>
    /// Texte de la date de récupération d'un audit (vide si l'audit n'a pas été récupéré).
    /// </summary>
    public class DateRecuperationConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime date ? "Récupéré le " + date.ToString("dd/MM/yyyy") : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
