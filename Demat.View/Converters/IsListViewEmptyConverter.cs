/*
 * Reports whether a bound collection has no items, treating null and non-enumerable values as
 * empty.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Collections;

namespace Demat.View.Converters
{
    /// <summary>
    /// Vrai si la liste est vide ou absente.
    /// </summary>
    public class IsListViewEmptyConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the first element is probed: one item makes MoveNext true, giving false; null
            // falls to false via ??, giving true.
            return !((value as IEnumerable)?.GetEnumerator().MoveNext() ?? false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
