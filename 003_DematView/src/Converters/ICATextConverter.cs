using System;
using System.Globalization;
using Xamarin.Forms;
using Demat.Business;
using Valderel.Core.Forms;
using Demat.Common.Enums;

namespace Demat.View.Converters
{
    /// <summary>
    /// Converter permettant de transformer l'identifiant d'un ICA (se trouvant dans Chargement.Exploitant)
    /// en nom d'ICA ( bind avec cejeu de donnée)
    /// </summary>
    public class ICATextConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // int.Parse throws on a non-numeric value; only the ICA lookup below is guarded.
                int ica = int.Parse(value.ToString());
                // An ICA number of 0 means no ICA has been set, so the "not filled" text is shown.
                if (ica == 0)
                {
                    return Field.NonRenseigne;
                }
                else
                {
                    IcaManagement manag = new IcaManagement();
                    // A failed lookup or a missing ICA gives an empty string rather than an error
                    // in the binding.
                    try
                    {
                        return manag.FindByNumIca(ica).Nom;
                    }
                    catch
                    {
                        return "";
                    }
                }
            }
            return Field.NonRenseigne;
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
