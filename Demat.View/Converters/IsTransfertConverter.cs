/*
 * One-way XAML converter that maps a bound value to a boolean, checking its transfer type.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.Business.BusinessObject.Interface;

namespace Demat.View.Converters
{
    /// <summary>
    /// Vrai si le bon d'enlèvement est un transfert vers un autre site.
    /// </summary>
    public class IsTransfertConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-IBonEnlevement value gives false, because the lifted comparison of a
            // null enum with Transfert is false.
            return (value as IBonEnlevement)?.TypeBonEnlevement == TypeBonEnlevement.Transfert;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work; a two-way binding would throw here.
            throw new NotSupportedException();
        }

        #endregion
    }
}
