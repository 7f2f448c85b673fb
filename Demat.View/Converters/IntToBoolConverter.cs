using System;
using Xamarin.Forms;
using System.Globalization;

namespace Demat.View.Converters
{
    /// <summary>
    /// Permet de transformer un nombre supérieur à 0 en Vrai, sinon Faux.
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws if the value is null or is not a boxed int; a count above 0 gives true.
            return (int)value > 0;
        }

        #endregion

        #region Overrides of IValueConverter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
