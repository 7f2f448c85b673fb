/*
 * Boolean twin of EnAttenteEnvoiConverter: true only for the EtatAudit value EnAttenteEnvoi.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.Business.BusinessObject.Interface.Audit;

namespace Demat.View.Converters
{
    /// <summary>
    /// Vrai si l'audit est en attente d'envoi.
    /// </summary>
    public class IsEnAttenteEnvoiConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a value of another type gives false instead of throwing.
            return value is EtatAudit etat && etat == EtatAudit.EnAttenteEnvoi;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No conversion back; two-way use throws NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion
    }
}
