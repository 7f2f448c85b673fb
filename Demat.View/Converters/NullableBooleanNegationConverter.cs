using System;
using Xamarin.Forms;
using System.Globalization;

namespace Demat.View.Converters
{
    /// <summary>
    /// Permet de retourner la négation d'un boolean, ou ValueIfNull si la valeur est vide.
    /// </summary> 
    /// 
    /// <remarks>
    /// <see cref="http://www.xamarinhelp.com/binding-visibility-in-xamarin-forms/"/>
    /// <see cref="https://stackoverflow.com/questions/11616011/binding-visibility-of-a-content-based-on-its-content"/>
    /// </remarks>
    public class NullableBooleanNegationConverter : IValueConverter
    {        
        /// <summary>
        /// Returned as-is when the bound value is null; left unset it is null.
        /// </summary>
        public bool? ValueIfNull { get; set; }

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return ValueIfNull;

            // Throws if a non-null value is not a bool.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bound both ways (radio button Checked), the negation is given back; anything else gives null.
            return value is bool b ? (bool?)!b : null;
        }

        #endregion
    }
}
