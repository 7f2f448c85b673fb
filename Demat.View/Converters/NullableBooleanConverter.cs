using System;
using Xamarin.Forms;
using System.Globalization;
using Valderel.Core.Forms;

namespace Demat.View.Converters
{   
    public class NullableBooleanConverter : IValueConverter
    {


        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bound to a bool property (IsVisible, Checked), the value itself is given, null as false.
            if (targetType == typeof(bool))
            {
                return (value as bool?) == true;
            }
            // Null is shown as "Non", the same as false.
            if (value == null || (value as bool?) == false)
            {
                return "Non";
            }
            else if ((value as bool?) == true)
            {
                return "Oui";
            }
            // Reached only for a non-null value that is not a bool.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bound both ways (radio button Checked), the value is given back; a text gives null.
            return value is bool b ? (bool?)b : null;
        }

        #endregion
    }
}
