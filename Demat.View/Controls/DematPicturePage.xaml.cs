/*
 * A modal page that shows the image source passed to its constructor, and whose back button calls
 * the navigation service's GoBack.
 */
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DematPicturePage : ContentPage
    {
        public DematPicturePage(ImageSource imageSource)
        {
            InitializeComponent();
            ImageControl.Source = imageSource;

            DematNavigationButtons.BackButtonCommand = new Command(() => {
                NavigationService.Instance.GoBack();
            });
        }
    }
}
