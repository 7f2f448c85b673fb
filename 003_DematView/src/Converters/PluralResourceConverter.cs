using System;
using System.Linq;
using Xamarin.Forms;
using System.Globalization;

namespace Demat.View.Converters
{
    /// <summary>
    /// Converter permettant convertir 2 string en 1
    /// exemple: [Ligne][s]  -> en une string.
    /// </summary>
    public class PluralResourceConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws when the bound value is not a string, for example an int count.
            string number = (string)value;
            string resource = (string)parameter;
            //Il y a plusieurs parties la string 
            string[] parts = resource.Split(new string[] { "$s" }, 2, StringSplitOptions.None);
            try
            {
                // With parameter "Ligne$s", "1" gives "Ligne" and any other count gives "Lignes".
                if (number == "1")
                {
                    //cas de resource = Ligne$s
                    return string.Concat(parts[0], parts[1]);//Doit renvoyer Ligne
                }

                // A parameter without "$s" leaves a single part, so parts[1] throws above; for
                // counts other than "1" the single part is returned unchanged.
                return string.Join("s", parts);
            }
            catch (Exception)
            {
                // We get here if no "two parts" format is used. Could be a normal string.
                // In case of exception we return an empty string.
                return string.Empty;
            }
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
