using Valderel.Core.Forms;
using Xamarin.Forms;

#if DEBUG
using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
#endif

namespace Demat.View
{
    public partial class App : ValderelApplication
    {
        private static DataTemplate CreateAddressItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var separatorColor = Color.FromHex("#E2E2E2");

                var grid = new Grid
                {
                    BackgroundColor = Color.Default,
                    Padding = new Thickness(5),
                    Margin = new Thickness(5)
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var idLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                idLabel.SetBinding(Label.TextProperty, new Binding("IDM"));
                Grid.SetRow(idLabel, 0);
                Grid.SetRowSpan(idLabel, 2);
                Grid.SetColumn(idLabel, 0);
                grid.Children.Add(idLabel);

                var separator = new BoxView
                {
                    Color = separatorColor
                };
                Grid.SetRow(separator, 0);
                Grid.SetRowSpan(separator, 2);
                Grid.SetColumn(separator, 1);
                grid.Children.Add(separator);

                var nameLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 13,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Nom"));
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 2);
                grid.Children.Add(nameLabel);

                var addressLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 13,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                addressLabel.SetBinding(Label.TextProperty, new Binding("AdresseComplete"));
                Grid.SetRow(addressLabel, 1);
                Grid.SetColumn(addressLabel, 2);
                grid.Children.Add(addressLabel);

                return new Frame
                {
                    CornerRadius = 10f,
                    Margin = new Thickness(5),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    HasShadow = false,
                    BorderColor = separatorColor,
                    HeightRequest = 50,
                    Content = grid
                };
            });
        }
    }
}
