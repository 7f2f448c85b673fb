/*
 * A picture editor built from its XAML parts: the constructor hands the Picture element to the
 * base editor as Image. The delete button shows only when image data exists and the editor is
 * enabled, while the camera and folder buttons follow IsEnabled alone.
 */
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DemarcheQualitePictureEditor : DematPictureEditorBase
    {
        public DemarcheQualitePictureEditor() : base()
        {
            InitializeComponent();

            // Picture is only assigned inside InitializeComponent, so this line must come after
            // that call.
            Image = Picture;
            Picture.SizeChanged += (s, e) => OnPictureSizeChanged(0.75);
        }

        protected override void UpdateButtons()
        {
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
    }
}
