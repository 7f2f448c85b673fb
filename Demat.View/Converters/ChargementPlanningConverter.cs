/*
 * Turns a ChargementReport into display values for the planning list, and the converter parameter
 * chooses which one: a fortnight title, a percentage text, a colour or an image file name. A
 * non-report value, or a null or unknown parameter, is returned unchanged, and converting back
 * throws.
 */
using Valderel.Core.Report;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Demat.View.Converters
{
	public class ChargementPlanningConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var chargement = value as ChargementReport;
			if(chargement == null)
				return value;

			var parametre = parameter as string;
			if (parametre != null)
			{
				if (parametre == "Titre")
				{
					var dateQuinzaine = chargement.Date;
                    // Monday and Thursday are found from DayOfWeek. For a Wednesday, Monday is two
                    // days back and Thursday one ahead, so add is 13 and the range ends on the
                    // next week's Sunday. For a Friday, add is 14 and the range ends on the Monday
                    // two weeks on.
                    var lundiQuinzaine = dateQuinzaine.AddDays(-((int)(dateQuinzaine.DayOfWeek) - 1));
                    var jeudiQuinzaine = dateQuinzaine.AddDays(-((int)(dateQuinzaine.DayOfWeek) - 4));
					var add = 0;
					if(dateQuinzaine <= jeudiQuinzaine)
					{
						add = 13;
					}
					else
					{
						add = 14;
					}

					var dateFinQuinzaine = lundiQuinzaine.AddDays(add);

					return lundiQuinzaine.ToShortDateString() + " - " + dateFinQuinzaine.ToShortDateString();

				}
				else if (parametre == "Progression")
				{
					// Progression is on a 0–100 scale, so 45 becomes 0.45 and P0 prints it as a
					// whole percentage in the current culture.
					return (System.Convert.ToDecimal(chargement.Progression) / 100).ToString("P0", CultureInfo.CurrentCulture);
				}
				else if (parametre == "Colors")
				{
					var lundi = DateTime.Today;
					lundi = lundi.AddDays(-(int)(lundi.DayOfWeek) + 1);

					var jeudi = lundi.AddDays(3);

					var date = chargement.Date.Date;

					// Dates before this week's Monday are lightened; this week's Monday or
					// Thursday gets BoxBlue; every other date gets DematBlue.
					if(date < lundi)
					{
						return LocalResources.DematLightBlue;
					}

					if (date == lundi || date == jeudi)
					{
						return LocalResources.BoxBlue;
					}

					return LocalResources.DematBlue;
				}
				else if (parametre == "Image")
				{
					var progression = chargement.Progression;

					if (chargement.Nom == "Estimation en transfert")
						return "box_plein.png";

					if (chargement.Nom == "Estimation")
						return "box_vide.png";

					return progression == 0.0 ? "box_empty.png" : (progression == 100.0 ? "box_full.png" : "box_semi_full.png");
				}
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
