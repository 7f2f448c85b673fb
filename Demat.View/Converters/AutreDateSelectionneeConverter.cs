/*
 * Turns a bound nullable date into the other-date label, adding the date only when it is neither
 * today nor yesterday; converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.View.Properties;

namespace Demat.View.Converters
{
    public class AutreDateSelectionneeConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A date other than today or yesterday is shown after its label; otherwise the plain label.
            DateTime? date = value as DateTime?;
            // Only calendar days are compared, so the time of day is ignored; a value that is not
            // a DateTime also becomes null and gives the plain label.
            if (date == null || date.Value.Date == DateTime.Today || date.Value.Date == DateTime.Today.AddDays(-1))
                return AppResources.AutreDate;
            // The label gets no separator before the date, and "/" in this format takes the
            // current culture's date separator.
            return AppResources.AutreDateSelectionnee + date.Value.ToString("dd/MM/yyyy");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
