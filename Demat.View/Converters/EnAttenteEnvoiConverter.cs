/*
 * Turns an audit state into the label "En attente d'envoi" for EnAttenteEnvoi and an empty string
 * for anything else.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.Business.BusinessObject.Interface.Audit;

namespace Demat.View.Converters
{
    /// <summary>
    /// Texte de l'état d'un audit en attente d'envoi (vide sinon).
    /// </summary>
    public class EnAttenteEnvoiConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, other EtatAudit values and values of any other type all give the empty string.
            return value is EtatAudit etat && etat == EtatAudit.EnAttenteEnvoi ? "En attente d'envoi" : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: binding back throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
