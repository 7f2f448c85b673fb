/*
 * Static access point that resolves the registered IImageService from the MvvmLight container on
 * each read.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Valderel.Core.Forms.Graphics
{
    public static class ImageService
    {
        public static IImageService Instance
        {
            get
            {
                return SimpleIoc.Default.GetInstance<IImageService>();
            }
        }
    }
}
