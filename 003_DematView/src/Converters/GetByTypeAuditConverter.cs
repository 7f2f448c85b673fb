using Valderel.Core.Common.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Demat.View.Converters
{
    /// <summary>
    /// Convertit un objet en fonction de son type.
    /// </summary>
    public class GetByTypeAuditConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null for a null value or parameter, and for any value that is not exactly a
            // List<object>.
            if (value == null || parameter == null)
                return null;

            if (value is List<object>)
            {
                List<object> list = value as List<object>;

                // The parameter selects the type: "Tag" and "Bool" return only the first match (or
                // null), the other keys return a new filtered list, possibly empty.
                if (parameter.ToString() == "Tag")
                {
                    return list.FirstOrDefault(x => x is Tag);
                }
                else if (parameter.ToString() == "Bool")
                {
                    return list.FirstOrDefault(x => x is bool);
                }
                else if (parameter.ToString() == "Ligne")
                {
                    return list.Where(x => x is Ligne).ToList();
                }
                else if (parameter.ToString() == "Parameter")
                {
                    // Parametre here resolves through the usings of this file, so it may be a
                    // different type from the Parametre used elsewhere in the app.
                    return list.Where(x => x is Parametre).ToList();
                }
                else if (parameter.ToString() == "Audit")
                {
                    return list.Where(x => x is Demat.Common.DomainOjects.AuditQPC).ToList();
                }
            }

            // Unknown parameter strings also end here and give null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
