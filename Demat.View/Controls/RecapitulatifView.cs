/*
 * Renders a list of summary entries as a one-column grid. Each entry gets one icon-and-text row,
 * with a thin light-grey separator above the first row and below every row. Entries marked
 * Modifiable are drawn in black and respond to a tap by playing an animation and then running
 * their ModifierElementCommand. The others are grey and ignore taps. The grid is rebuilt from
 * scratch each time a new non-null list is assigned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Demat.ViewModel.Objects;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class RecapitulatifView : Grid
    {
        public static readonly BindableProperty ElementsRecapitulatifsProperty = BindableProperty.Create(
            propertyName: nameof(ElementsRecapitulatifs),
            returnType: typeof(IList<ElementRecapitulatif>),
            declaringType: typeof(RecapitulatifView),
            defaultValue: null,
            BindingMode.OneWay,
            propertyChanged: OnElementsRecapitulatifsChanged);

        public RecapitulatifView()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        }

        public IList<ElementRecapitulatif> ElementsRecapitulatifs
        {
            get => (IList<ElementRecapitulatif>)GetValue(ElementsRecapitulatifsProperty);
            set => SetValue(ElementsRecapitulatifsProperty, value);
        }

        private static void OnElementsRecapitulatifsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var recapitulatifView = (RecapitulatifView)bindable;
            // A null list is ignored, so the rows already shown stay on screen.
            if (newValue != null)
            {
                recapitulatifView.OnElementsRecapitulatifsChanged();
            }
        }

        private void OnElementsRecapitulatifsChanged()
        {
            Children.Clear();
            RowDefinitions.Clear();

            // With 2 entries the rows are separator (0), entry (1), separator (2), entry (3),
            // separator (4), giving 2N+1 rows. An empty list leaves the grid empty, with no
            // separator.
            if (ElementsRecapitulatifs.Count > 0)
            {
                AddSeparator();
            }

            foreach (var element in ElementsRecapitulatifs)
            {
                AddRow(element);
            }
        }

        private void AddRow(ElementRecapitulatif element)
        {
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var elementStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, BindingContext = element };
            elementStackLayout.Children.Add(new Image { HeightRequest = 30, Source = ImageSource.FromFile(element.Image) });
            elementStackLayout.Children.Add(new Label { Text = element.Texte, TextColor = element.Modifiable ? Color.Black : Color.Gray, Margin = 5, VerticalTextAlignment = TextAlignment.Center});

			if (element.Modifiable)
			{
				var elementStackLayoutTapGestureRecognizer = new TapGestureRecognizer();
				elementStackLayoutTapGestureRecognizer.Tapped += async (s, e) => { await OnElementTapped(elementStackLayout, element); };
				elementStackLayout.GestureRecognizers.Add(elementStackLayoutTapGestureRecognizer);
			}
			// RowDefinitions.Count - 1 is the auto-height row added at the top of this method.
			// AddSeparator appends its own row after it.
			Children.Add(elementStackLayout, 0, RowDefinitions.Count - 1);
            AddSeparator();
        }

        private void AddSeparator()
        {
            RowDefinitions.Add(new RowDefinition { Height = 1 });
            Children.Add(new BoxView { Color = Color.LightGray }, 0, RowDefinitions.Count - 1);
        }

        private async Task OnElementTapped(VisualElement visualElement, ElementRecapitulatif element)
        {
            // Awaited, so the command runs only after the animation completes.
            await visualElement.PlayActionAnimation();
            element.ModifierElementCommand.Execute(null);
        }
    }
}
