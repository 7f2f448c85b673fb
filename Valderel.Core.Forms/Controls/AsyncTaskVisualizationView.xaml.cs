/*
 * Slides and fades the Panel child in from the left and out to the right over 250 ms, toggling the
 * view's visibility around the animations.
 */
namespace Valderel.Core.Forms.Controls
{
	using System.Threading.Tasks;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AsyncTaskVisualizationView : ContentView
	{
		public AsyncTaskVisualizationView()
		{
			this.InitializeComponent();
		}

		public async Task ShowAsync()
		{
			// Placing the panel one width to the left makes TranslateTo(0, 0) slide it in from
			// that side.
			this.Panel.TranslationX = -this.Panel.Width;
			this.IsVisible = true;

			await Task.WhenAll(
				this.Panel.TranslateTo(0, 0, 250),
				this.Panel.FadeTo(1, 250)
			);
		}

		public async Task HideAsync()
		{
			await Task.WhenAll(
				this.Panel.TranslateTo(this.Panel.Width, 0, 250),
				this.Panel.FadeTo(0, 250)
			);

			// Visibility is cleared only after both animations finish, and that change is posted
			// to the main thread.
			Device.BeginInvokeOnMainThread(() => this.IsVisible = false);
		}
	}
}
