using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.Common.Enums;

namespace Demat.View.Converters
{
    public class AutreDateSelectionneeConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Choix parameterChoix = Choix.Non;
            if (parameter != null)
            {
                // A parameter that is not a number leaves choix at 0; a null parameter keeps
                // Choix.Non, which is treated as "compare with Oui".
                int.TryParse((string)parameter, out int choix);
                parameterChoix = (Choix)choix;
            }
            // Null, a non-Choix value or Neutre always gives false, whatever the parameter.
            if (value == null || (!(value is Choix)) || ((Choix)value == Choix.Neutre ))
                return false;

            return (Choix)value == (parameterChoix != Choix.Non ? parameterChoix : Choix.Oui);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
