using Xamarin.Forms;

using Valderel.Core.Forms;

using Demat.View.Controls;
using Demat.View.Converters;
using ProgressRingControl.Forms.Plugin;

namespace Demat.View {
	public partial class App : ValderelApplication {

		private sealed partial class DataTemplateLoader {

			/// <summary>
			/// Builds the card for one record: a Frame around a 4-row, 2-column grid. Column 0 (80
			/// wide) holds the progress indicator across all rows; column 1 holds the text rows.
			/// </summary>
			internal object LoadDataTemplate() {
				var iosProgress = new ProgressRing
				{
					RingThickness = 13,
					HeightRequest = 40,
					WidthRequest = 40,
					BackgroundColor = Color.FromRgb(242, 242, 242),
					ProgressColor = Color.FromRgb(142, 230, 154),
					RingBaseColor = Color.FromRgb(242, 242, 242),
					RingProgressColor = Color.FromRgb(142, 230, 154)
				};
				Grid.SetRow(iosProgress, 0);
				Grid.SetRowSpan(iosProgress, 4);
				Grid.SetColumn(iosProgress, 0);
				// The iOS ring is bound to AvancementDecimal while the Android bar is bound to
				// Avancement with Minimun 0 and Maximun 100, so the two platforms read separate
				// properties of the same record.
				iosProgress.SetBinding(ProgressRing.AnimatedProgressProperty, new Binding("AvancementDecimal"));

				var androidProgress = new CircleProgressBar
				{
					Margin = new Thickness(1),
					WidthRequest = 30,
					HeightRequest = 30,
					Maximun = 100,
					Minimun = 0,
					BackColor = Color.FromRgb(242, 242, 242),
					TextColor = Color.Black,
					BarHeight = 30,
					AnimationDuration = 800,
					TextSize = 30,
					ForeColor = Color.FromRgb(142, 230, 154)
				};
				Grid.SetRow(androidProgress, 0);
				Grid.SetRowSpan(androidProgress, 4);
				Grid.SetColumn(androidProgress, 0);
				// The binding is TwoWay, so a value the control writes back to Value lands in
				// Avancement on the record.
				androidProgress.SetBinding(CircleProgressBar.ValueProperty, new Binding("Avancement", BindingMode.TwoWay));
				androidProgress.SetBinding(CircleProgressBar.TextProperty, new Binding("AvancementPourcentage", BindingMode.TwoWay));

				// Only the view for the running platform is used as the cell's progress indicator;
				// both controls are built on every platform.
				var progress = new OnPlatform<Xamarin.Forms.View>
				{
					iOS = iosProgress,
					Android = androidProgress
				};

				var nameLabel = new Label { TextColor = Color.Black, Margin = new Thickness(10, 0, 0, 0), FontAttributes = FontAttributes.Bold, FontSize = 13 };
				nameLabel.SetBinding(Label.TextProperty, new Binding("Nom"));
				Grid.SetRow(nameLabel, 0);
				Grid.SetColumn(nameLabel, 1);

				var titleSpan = new Span();
				titleSpan.SetBinding(Span.TextProperty, new Binding("Questionnaire.Titre"));
				var versionSpan = new Span();
				versionSpan.SetBinding(Span.TextProperty, new Binding("Questionnaire.Version"));
				var questionnaireLabel = new Label { TextColor = Color.Black, Margin = new Thickness(10, 0, 0, 0), FontSize = 12,
					FormattedText = new FormattedString() { Spans = { titleSpan, new Span() { Text = " v" }, versionSpan } } };
				Grid.SetRow(questionnaireLabel, 1);
				Grid.SetColumn(questionnaireLabel, 1);

				var dateLabel = new Label { TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.Italic };
				dateLabel.SetBinding(Label.TextProperty, new Binding("DateRecuperation", converter: new DateRecuperationConverter()));
				var noteLabel = new Label { TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.Italic };
				noteLabel.SetBinding(Label.TextProperty, new Binding("AncienneNote", converter: new NOteRecuperationConverter()));
				var recuperationLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(10, 0, 0, 0),
					Children = { dateLabel, noteLabel } };
				Grid.SetRow(recuperationLayout, 2);
				Grid.SetColumn(recuperationLayout, 1);

				var warningImage = new Image { Source = "warning.png", HeightRequest = 15 };
				// This row and column are ignored, because the image is a child of attenteLayout
				// rather than of the grid, and only the layout's own position counts.
				Grid.SetRow(warningImage, 2);
				Grid.SetColumn(warningImage, 1);
				var etatLabel = new Label { TextColor = Color.Black, FontSize = 14, FontAttributes = FontAttributes.Bold };
				etatLabel.SetBinding(Label.TextProperty, new Binding("Etat", converter: new EnAttenteEnvoiConverter()));
				var attenteLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(10, 0, 0, 0),
					Children = { warningImage, etatLabel } };
				// The pending-send row is shown only when IsEnAttenteEnvoiConverter maps Etat to
				// true; otherwise the retrieval date and previous score underneath stay uncovered.
				attenteLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Etat", converter: new IsEnAttenteEnvoiConverter()));
				Grid.SetRow(attenteLayout, 2);
				Grid.SetColumn(attenteLayout, 1);

				var syncImage = new Image { Source = "sync.png", VerticalOptions = LayoutOptions.End, HeightRequest = 15, Margin = new Thickness(0, 2, 0, 0) };
				// The sync icon is hidden while DateSynchronisation is null. The label beside it
				// is not hidden, so a record that was never synced shows only the empty label.
				syncImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("DateSynchronisation", converter: new IsNotNullConverter()));
				var syncLabel = new Label { Margin = new Thickness(0), TextColor = Color.Gray, VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
					VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
					FontSize = 10, FontAttributes = FontAttributes.Bold };
				// Formats the sync time as day first with a 24-hour clock, for example 05/03/2021
				// 14:07:09.
				syncLabel.SetBinding(Label.TextProperty, new Binding("DateSynchronisation", stringFormat: "{0:dd/MM/yyyy HH:mm:ss}"));
				var syncLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(10, 0, 0, 0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children =
					{
						new StackLayout
						{ Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand,
							Children = { syncImage, syncLabel }
						}
					}
				};
				Grid.SetRow(syncLayout, 3);
				Grid.SetColumn(syncLayout, 1);

				var grid = new Grid() {
					Padding = new Thickness(10),
					Margin = new Thickness(2),
					HeightRequest = 110,
					RowDefinitions = {
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
						new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80") },
						new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
					}
				};
				grid.Children.Add(progress);
				grid.Children.Add(nameLabel);
				grid.Children.Add(questionnaireLabel);
				grid.Children.Add(recuperationLayout);
				// attenteLayout is added after recuperationLayout and shares row 2, column 1 with
				// it, so when the pending-send warning is visible it is drawn on top of the date
				// and score line.
				grid.Children.Add(attenteLayout);
				grid.Children.Add(syncLayout);

				return new Frame
				{
					CornerRadius = 10,
					Margin = new Thickness(5),
					Padding = new Thickness(0),
					BackgroundColor = Color.White,
					Content = grid
				};
			}
		}
	}
}
