/*
 * Supplies the event handlers shared by Demat picture editors. Tapping the image pushes a modal
 * page that shows the image's current source. The camera, folder and delete handlers forward to
 * the base editor's update and delete routines.
 */
using Valderel.Core.Forms;
using Valderel.Core.Forms.Controls;
using System;

namespace Demat.View.Controls
{
    public abstract class DematPictureEditorBase : ValderelPictureEditorBase
    {
        protected async void OnImageTapped(object sender, EventArgs e)
        {
            var page = new DematPicturePage(Image.Source);
            await ((Xamarin.Forms.Application)ValderelApplication.Current).MainPage.Navigation.PushModalAsync(page);
        }

        protected void OnCameraClicked(object sender, EventArgs e)
        {
            // The task is not awaited, so the click handler returns at once.
            UpdatePictureAsync(PictureSource.Appareil);
        }

        protected void OnDeleteClicked(object sender, EventArgs e)
        {
            DeleteImageAsync();
        }

        protected void OnFolderClicked(object sender, EventArgs e)
        {
            UpdatePictureAsync(PictureSource.GaleriePhoto);
        }
    }
}
