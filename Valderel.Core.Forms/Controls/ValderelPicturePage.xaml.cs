/*
 * Page that shows the image source its caller passes in, with a back button that leaves through
 * the shared NavigationService instance.
 */
namespace Valderel.Core.Forms.Controls
{
	using Valderel.Core.Navigation;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ValderelPicturePage : ContentPage
	{
		#region Constructors

        public ValderelPicturePage(ImageSource imageSource)
		{
			InitializeComponent();

            this.ImageControl.Source = imageSource;

            BackButton.Clicked += (s, e) =>
            {
                Valderel.Core.Navigation.NavigationService.Instance.GoBack();
            };
		}

        #endregion Constructors
    }
}
