using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.Business;
using Valderel.Core.Forms;
using Demat.View.Properties;

namespace Demat.View.Converters
{
    /// <summary>
    /// Converter donnant le libellé d'un choix ICA (paramètre negatif ou positif) selon que le bon
    /// d'enlèvement va à l'abattoir (valeur vraie) ou à l'élevage
    /// </summary>
    public class ICATextConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // negatif : pas d'informations à transmettre ; positif : informations à transmettre.
            bool abattoir = value as bool? == true;
            if ((string)parameter == "positif")
            {
                return abattoir ? AppResources.InformationATransmettreAbattoir : AppResources.InformationATransmettre;
            }
            return abattoir ? AppResources.PasInformationATransmettreAbattoir : AppResources.PasInformationATransmettre;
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
