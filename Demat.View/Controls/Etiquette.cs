/*
 * Renders a centered horizontal row of small white-text labels built from a JSON string. Setting
 * JsonValues fires the change callback, which clears the layout and rebuilds it from the array at
 * attributs.etiquettes. Each array entry whose couleur and texte are both non-empty becomes one
 * label, with couleur as its hex background.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using Demat.ViewModel.Utils;
using Newtonsoft.Json.Linq;
using System;

namespace Demat.View.Controls
{
	public class Etiquette : StackLayout
	{
		public static readonly BindableProperty JsonValuesProperty =
			BindableProperty.Create("JsonValues", typeof(string), typeof(AnswerOptions), null, BindingMode.Default,
				null, OnItemsSourceChanged);

		public string JsonValues
		{
			get { return (string)GetValue(JsonValuesProperty); }
			set { SetValue(JsonValuesProperty, value); }
		}

		/// <summary>
		/// The property-changed callback runs whenever the bound JSON changes, so the labels always
		/// mirror the latest value.
		/// </summary>
		static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			((Etiquette)bindable).PopulateMultiChoiceView();
		}

		private async void PopulateMultiChoiceView()
		{
			// Clearing first makes each new JSON value replace the previous labels instead of
			// appending to them.
			Children.Clear();

			Orientation = StackOrientation.Horizontal;
			
			HorizontalOptions = LayoutOptions.Center;

            // A null or empty string leaves the control empty after the clear above.
            if (!string.IsNullOrEmpty(JsonValues))
            {
                // Malformed JSON, a missing attributs or etiquettes key, or a couleur that is not
                // a valid hex color throws. The empty catch below swallows it, so labels already
                // added stay and the remaining entries are skipped.
                try
                {
                    // Get the Json Attribut "etiquettes" as a List
                    var etiquettes = JObject.Parse(JsonValues)["attributs"]["etiquettes"].ToObject<List<JObject>>();

                    // Loop for each "etiquette" object
                    foreach (var etiquette in etiquettes)
                    {
                        // Only if "couleur" and "texte" is not empty
                        if (!string.IsNullOrEmpty((string)etiquette["couleur"]) && !string.IsNullOrEmpty((string)etiquette["texte"]))
                        {
                            // Create a label to display
                            Children.Add(new Label
                            {
                                // Label Text = "texte"
                                Text = (string)etiquette["texte"],
                                BackgroundColor = Color.FromHex((string)(etiquette["couleur"])), // Label background = "couleur"
                                FontSize = 11,
                                TextColor = Color.White,
                                HorizontalTextAlignment = TextAlignment.Center
                            });
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
		}

	    public Etiquette()
	    {
	    }
	}
}
