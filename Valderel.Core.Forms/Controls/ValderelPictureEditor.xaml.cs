/*
 * Picture editing control that hands its XAML image to the editor base class and offers camera,
 * folder, delete and view buttons. Taking, selecting and deleting a picture go through base-class
 * methods, while viewing opens a modal page with the current image source. Button and placeholder
 * visibility follow ImageData and IsEnabled.
 */
namespace Valderel.Core.Forms.Controls
{
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ValderelPictureEditor : ValderelPictureEditorBase
	{
		#region Constructors

        public ValderelPictureEditor() : base()
		{
			InitializeComponent();

            // Must come after InitializeComponent, because the named Picture element is created
            // there; the base then works through Image.
            Image = Picture;

            this.Picture.SizeChanged += (s, e) =>
                {
                    OnPictureSizeChanged(0.75);
                };
		}

        #endregion Constructors

        #region Methods

        #region Events

        void OnViewClicked(object sender, EventArgs e)
        {
            ValderelPicturePage PicturePage = new ValderelPicturePage(this.Picture.Source);
            Navigation.PushModalAsync(PicturePage);
        }

        void OnCameraClicked(object sender, EventArgs e)
		{
            UpdatePictureAsync(PictureSource.TakePhoto);
		}

		void OnFolderClicked(object sender, EventArgs e)
		{
            UpdatePictureAsync(PictureSource.SelectPhoto);
		}

		void OnDeleteClicked(object sender, EventArgs e)
		{
			this.DeleteImageAsync();
		}

		#endregion Events

        protected override void OnImageDataChanged()
        {
            base.OnImageDataChanged();

            // The placeholder text shows only while there is no image data.
            this.NoPictureText.IsVisible = this.ImageData == null;
        }

        protected override void UpdateButtons()
        {
            if (this.ImageData != null)
            {
                // Delete needs both an image and an enabled control, while viewing stays available
                // even when the control is disabled.
                this.BtnDelete.IsVisible = this.IsEnabled;
                this.BtnView.IsVisible = true;
            }
            else
            {
                this.BtnDelete.IsVisible = false;
                this.BtnView.IsVisible = false;
            }

            this.BtnCamera.IsVisible = this.IsEnabled;
            this.BtnFolder.IsVisible = this.IsEnabled;
        }

        #endregion Methods
    }
}
