using System;
using Xamarin.Forms;
using System.Globalization;

namespace Demat.View.Converters
{
    /// <summary>
    /// Permet de transformer la valeur 1 en Vrai sinon Faux sur tout les autres valeurs.
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws if the value is null or is not a boxed int; 1 gives true and any other number
            // gives false.
            return (int)value == 1;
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
