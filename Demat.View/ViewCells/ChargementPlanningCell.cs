/*
 * Builds a fixed-layout list cell for one planning entry, with every value bound to the row's
 * item: IDM on the left, Nom over AdresseComplete in the middle, and a settings icon on the right.
 * The icon is shown when Modifiable is true and runs the item's ModifierCommand on tap.
 */
using Xamarin.Forms;

using Demat.ViewModel;

namespace Demat.View.ViewCells
{
    public class ChargementPlanningCell : ViewCell
    {
        public ChargementPlanningCell()
        {
            // The grid has two rows and four columns: a 70-unit column for IDM, a 1-unit divider,
            // a star column taking the remaining width, and a 25-unit icon column. Application
            // resources must hold a Color under DematBlue, or the lookup or the cast throws.
            var grid = new Grid
            {
                BackgroundColor = (Color)Application.Current.Resources["DematBlue"],
                Padding = new Thickness(10),
                Margin = new Thickness(5),
                HeightRequest = 95,
                RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(70, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(25, GridUnitType.Absolute) }
                    }
            };

            Label label = new Label
            {
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };
            label.SetBinding(Label.TextProperty, "IDM");
            // The right and bottom arguments are exclusive ends, so 0,1,0,2 places the label in
            // column 0 spanning both rows.
            grid.Children.Add(label, 0, 1, 0, 2);

            // The white BoxView fills the 1-unit column, drawing a vertical divider across both
            // rows.
            grid.Children.Add(new BoxView { Color = Color.White }, 1, 2, 0, 2);

            Label name = new Label { TextColor = Color.White, Margin = new Thickness(10, 0, 0, 0), FontAttributes = FontAttributes.Bold };
            name.SetBinding(Label.TextProperty, "Nom");
            grid.Children.Add(name, 2, 0);

            Label address = new Label { TextColor = Color.White, Margin = new Thickness(10, 0, 0, 0), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            address.SetBinding(Label.TextProperty, "AdresseComplete");
            grid.Children.Add(address, 2, 1);

            var image = new Image
            {
                Source = "parametrage.png",
                VerticalOptions = LayoutOptions.Start
            };
            image.SetBinding(VisualElement.IsVisibleProperty, "Modifiable");

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ModifierCommand");
            // "." binds the parameter to the cell's item itself, so ModifierCommand receives the
            // tapped entry.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            image.GestureRecognizers.Add(tapGesture);

            grid.Children.Add(image, 3, 4, 0, 2);

            // The Frame looks up DematBlue again, so a missing key or a non-Color value throws
            // here just as for the grid.
            View = new Frame() { CornerRadius = 10, BackgroundColor = (Color)Application.Current.Resources["DematBlue"], Margin = new Thickness(0, 5, 0, 5), Padding = new Thickness(0), Content = grid };
        }
    }
}
