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
            // The bound count may be an int or a string.
            string number = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            string resource = (string)parameter;
            //Il y a plusieurs parties la string 
            string[] parts = resource.Split(new string[] { "$s" }, StringSplitOptions.None);
            try
            {
                // With parameter "Ligne$s", "1" gives "Ligne" and any other count gives "Lignes".
                if (number == "1")
                {
                    //cas de resource = Ligne$s
                    return Traduire(string.Concat(parts));//Doit renvoyer Ligne
                }

                // A parameter without "$s" leaves a single part, returned unchanged whatever the
                // count.
                return Traduire(string.Join("s", parts));
            }
            catch (Exception)
            {
                // We get here if no "two parts" format is used. Could be a normal string.
                // In case of exception we return an empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Le texte obtenu est le nom d'une ressource (ex. Bon$sEnvoye$s : BonEnvoye / BonsEnvoyes) : son libellé est donné, sinon le texte.
        /// </summary>
        private static string Traduire(string texte)
        {
            return Properties.AppResources.ResourceManager.GetString(texte, Properties.AppResources.Culture) ?? texte;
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
