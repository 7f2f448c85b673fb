using System;
using Xamarin.Forms;
using System.Globalization;
using Demat.Common.Enums;
using Valderel.Core.Forms;
using Valderel.Core.Forms.DependencyServices.InterfaceDependency;

namespace Demat.View.Converters
{   
    public class NullableBooleanConverter : IValueConverter
    {


        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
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
            throw new NotSupportedException();
        }

        #endregion
    }
}
