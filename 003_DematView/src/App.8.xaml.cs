using Xamarin.Forms;

namespace Demat.View
{
	public partial class App : Valderel.Core.Forms.ValderelApplication
	{
		private sealed class ChargementTemplate
		{
			internal object LoadDataTemplate()
			{
				var siteLabel = new Label {
					TextColor  = Color.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					Margin = new Thickness(0, 0, 5, 0)
				};
				siteLabel.SetBinding(Label.TextProperty, "IDMSiteChargement");

				var siteStack = new StackLayout {
					Children = {
						new Image {
							Source = ImageSource.FromFile ("lieu_white.png"),
							HeightRequest = 30
						},
						siteLabel
					},
					VerticalOptions = LayoutOptions.Center
				};

				var groupementImage = new Image {
					Source = ImageSource.FromFile ("groupement_white.png"),
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 30
				};
				// The icon and label share GroupementAffiche so they hide and show together. The
				// same applies to DateAffichee for the date.
				groupementImage.SetBinding(VisualElement.IsVisibleProperty, "GroupementAffiche");

				var groupementLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Center,
				};
				groupementLabel.SetBinding(Label.TextProperty, "Groupement");
				groupementLabel.SetBinding(VisualElement.IsVisibleProperty, "GroupementAffiche");

				var destinationLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Center,
				};
				destinationLabel.SetBinding(Label.TextProperty, "Destination");

				var lotsLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lotsLabel.SetBinding(Label.TextProperty, "Lots");

				var dateImage = new Image {
					Source = ImageSource.FromFile("crayon_white.png"),
					VerticalOptions = LayoutOptions.Start,
					HeightRequest = 20
				};
				dateImage.SetBinding(VisualElement.IsVisibleProperty, "DateAffichee");

				var dateLabel = new Label {
					TextColor = Color.White,
					VerticalTextAlignment = TextAlignment.Start,
				};
				dateLabel.SetBinding(Label.TextProperty, "Date");
				dateLabel.SetBinding(VisualElement.IsVisibleProperty, "DateAffichee");

				// DematBlue and DematPink must exist in the application resources before this
				// template is built, or the lookup fails.
				var grid = new Grid() {
					BackgroundColor = (Color)App.Current.Resources["DematBlue"],
					Padding = new Thickness(10),
					Margin = new Thickness(5),
					VerticalOptions = LayoutOptions.FillAndExpand,
					RowDefinitions = { 
						new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto)},
						new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto)},
						new RowDefinition{ Height = new GridLength (0, GridUnitType.Auto)},
						new RowDefinition{ Height = new GridLength (1, GridUnitType.Star) },
					},
					ColumnDefinitions = { 
						new ColumnDefinition { Width = new GridLength (60) },
						new ColumnDefinition { Width = new GridLength (1) },
						new ColumnDefinition { Width = new GridLength (25) },
						new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
					},
					Children = { 
						{ siteStack, 0, 1, 0, 4 },
						{ new BoxView {
							// Column 1 is 1 unit wide, so this white box draws a vertical divider
							// between the site and the details.
							Color = Color.White
						}, 1, 2, 0, 4 },
						{ groupementImage, 2, 0 },
						{ groupementLabel, 3, 0 },
						{ new Image {
							Source = ImageSource.FromFile ("destination_white.png"), 
							VerticalOptions = LayoutOptions.Center,
							HeightRequest = 30
						}, 2, 1 },
						{ destinationLabel, 3, 1 },
						{ new Image {
							Source = ImageSource.FromFile("animaux_white.png"), 
							VerticalOptions = LayoutOptions.Center,
							HeightRequest = 30
						}, 2, 2 },
						{ lotsLabel, 3, 2 },
						{ dateImage, 2, 3 },
						{ dateLabel, 3, 3 }
					}
				};

				// The outer StackLayout carries the selection colour. Its pink shows only in the
				// 5-unit margin around the grid, because the grid keeps its own blue background,
				// so a selected card gets a pink frame.
				return new StackLayout()
				{
					Children = { grid },
					Triggers = { 
						new DataTrigger(typeof(StackLayout))
						{
							// The pink applies only while EstSelectionne matches "true". Otherwise
							// the StackLayout reverts to its default background.
							Binding = new Binding("EstSelectionne"), Value = "true", Setters = { new Setter() { Property = StackLayout.BackgroundColorProperty, Value = App.Current.Resources["DematPink"] } }
						}
					}
				};
			}
		}
	}
}
