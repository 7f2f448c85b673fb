using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.Business.BusinessObject.Interface;

namespace Demat.View.Converters
{
    /// <summary>
    /// Vrai si le type de porc se vend au poids (porcelets) : le poids total est alors à saisir.
    /// </summary>
    public class IsPorceletConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as ITypePorc)?.PoidsObligatoire ?? false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
