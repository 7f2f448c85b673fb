/*
 * Declares image operations on encoded byte arrays: fitting within a maximum size, or resizing
 * with a background color.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Graphics
{
    public interface IImageService
    {
        byte[] ResizeImage(byte[] imageData, float maxWidth, float maxHeight);
        byte[] ChangeSize(byte[] imageData, float newWidth, float newHeight, Color backgroundColor);
    }
}
