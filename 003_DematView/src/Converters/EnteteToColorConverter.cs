using System;
using Xamarin.Forms;
using System.Globalization;
using Demat.Common.Enums;

namespace Demat.View.Converters
{
    /// <summary>
    /// Permet de transformer les valeurs de statut entête en couleur.
    /// </summary>
    class EnteteToColorConverter : IValueConverter
    {

        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws on null or on a value that is not an EnteteStatut; an unknown status
            // falls to the default branch and gives white.
            EnteteStatut status = (EnteteStatut)value;

            switch (status)
            {
                case EnteteStatut.Nouveau:
                    return Color.White;
                case EnteteStatut.Valide:
                    // Valide shows green and EnCours yellow; Nouveau and any other status stay
                    // white.
                    return Color.FromHex("#9CC56B");
                case EnteteStatut.EnCours:
                    return Color.FromHex("#FFEC02");
                default:
                    return Color.White;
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
