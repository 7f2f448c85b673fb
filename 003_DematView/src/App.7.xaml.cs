using Demat.View.Pages;
using Demat.View.Providers;
using Valderel.Core.Forms;
using Valderel.Core.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.ViewModel;
using Demat.View.Converters;
using ProgressRingControl.Forms.Plugin;
using Demat.View.SignaturePasse;

namespace Demat.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : ValderelApplication
    {
        private DataTemplate CreerModeleAdresse()
        {
            return new DataTemplate(() =>
            {
                var conteneur = new StackLayout();

                // Inside the lambda the key is read each time a cell is built, so DematPink must
                // be in the app resources by then, or the lookup throws.
                var selection = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("EstSelectionne"),
                    Value = "true"
                };
                selection.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Resources["DematPink"]
                });
                conteneur.Triggers.Add(selection);

                // The grid paints its own Couleur over the container, so the selected pink shows
                // only through the 5-unit margin around the card.
                var grille = new Grid
                {
                    Padding = new Thickness(10),
                    Margin = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grille.SetBinding(VisualElement.BackgroundColorProperty, "Couleur");
                // The name row fits its text; the star row below gives the address all remaining
                // height.
                grille.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grille.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var nom = new Label
                {
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold
                };
                nom.SetBinding(Label.TextProperty, "Nom");
                Grid.SetRow(nom, 0);
                grille.Children.Add(nom);

                var adresse = new Label
                {
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                adresse.SetBinding(Label.TextProperty, "AdresseComplete");
                Grid.SetRow(adresse, 1);
                grille.Children.Add(adresse);

                conteneur.Children.Add(grille);
                return conteneur;
            });
        }
    }
}
