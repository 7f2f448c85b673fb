using Demat.View.Properties;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Demat.View.Converters
{
    /// <summary>
    /// Donne le texte de la ressource nommée en paramètre, pour l'audit lié.
    /// </summary>
    public class GetByTypeAuditConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null for a null parameter; an unknown key gives the key itself.
            if (parameter == null)
                return null;
            return AppResources.ResourceManager.GetString(parameter.ToString(), AppResources.Culture) ?? parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
