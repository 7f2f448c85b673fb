using System;
using Xamarin.Forms;
using System.Globalization;

namespace Demat.View.Converters
{
    /// <summary>
    /// Permet de transformer l'indicateur d'entête (ligne d'étape ou de détail) en couleur de fond.
    /// </summary>
    class EnteteToColorConverter : IValueConverter
    {

        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An entête row gets the dark blue, a detail row the blue; both carry white text.
            return (bool)value ? Application.Current.Resources["DematDarkBlue"] : Application.Current.Resources["DematBlue"];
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
