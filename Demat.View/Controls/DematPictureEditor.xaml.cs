/*
 * Picture editor that hands its Picture element to the base class as Image. It widens itself from
 * 110 to 160 whenever image data is present.
 */
using Demat.View.Properties;
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Controls
{
	public partial class DematPictureEditor : DematPictureEditorBase
	{
		private double _defaultWidth = 110;

		public DematPictureEditor()
		{
			InitializeComponent();
			WidthRequest = _defaultWidth;
			Image = Picture;
			Image.SizeChanged += (s, e) => OnPictureSizeChanged(0.75);
		}

		protected override void UpdateButtons()
		{
			// Delete is offered only when there is an image and the control is enabled; camera and
			// folder buttons follow IsEnabled alone.
			if (ImageData != null)
			{
				BtnDelete.IsVisible = IsEnabled;
			}
			else
			{
				BtnDelete.IsVisible = false;
			}

			BtnCamera.IsVisible = IsEnabled;
			BtnFolder.IsVisible = IsEnabled;
		}

		protected override void OnImageDataChanged()
		{
			WidthRequest = (ImageData != null) ? 160 : _defaultWidth;
			base.OnImageDataChanged();
		}
	}
}
