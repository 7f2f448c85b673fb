/*
 * Re-encodes image bytes with Android bitmaps. ResizeImage only ever shrinks, keeping the aspect
 * ratio, and outputs JPEG. ChangeSize fits the whole image into an exact target size, centred on a
 * background colour, and outputs PNG. Both decode the input, work on native bitmaps and recycle
 * them before returning the encoded bytes.
 */
using System;
using Valderel.Core.Forms.Graphics;
using Drawing = System.Drawing;
using IO = System.IO;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

namespace Valderel.Core.Forms.Droid.Graphics
{
    public class ImageServiceAndroid : IImageService
    {
        public byte[] ResizeImage(byte[] imageData, float maxWidth, float maxHeight)
        {
            byte[] resizedData = null;

            using (var image = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length))
            {
                var originalImageSize = new Drawing.Size((int)image.GetBitmapInfo().Width, (int)image.GetBitmapInfo().Height);
                // Taking the smaller of the two ratios makes both sides fit. For a 4000x3000 image
                // in a 1000x1000 box, min(0.25, 0.333) is 0.25, which gives 1000x750.
                var ratio = Math.Min(maxWidth / originalImageSize.Width, maxHeight / originalImageSize.Height);
                if (ratio < 1)
                {
                    // The sizes are truncated to whole pixels, so the result may be up to one
                    // pixel smaller than the exact scaled size.
                    var newWidth = (int)(ratio * originalImageSize.Width);
                    var newHeight = (int)(ratio * originalImageSize.Height);

                    using (Bitmap resized = Bitmap.CreateScaledBitmap(image, newWidth, newHeight, true))
                    {
                        using (var ms = new System.IO.MemoryStream())
                        {
                            // The resized image is always output as JPEG at quality 95, whatever
                            // the input format was.
                            resized.Compress(Bitmap.CompressFormat.Jpeg, 95, ms);
                            ms.Position = 0;
                            resizedData = ms.ToArray();
                        }

                        // Recycle frees the native pixel memory right away instead of waiting for
                        // disposal or collection.
                        resized.Recycle();
                    }
                }
                else
                {
                    // When the image already fits (ratio of 1 or more), the caller gets back the
                    // same input array, not a copy or a re-encoded image.
                    resizedData = imageData;
                }
                image.Recycle();
            }
            return resizedData;
        }

        public byte[] ChangeSize(byte[] imageData, float newWidth, float newHeight, Xamarin.Forms.Color backgroundColor)
        {
            byte[] resizedData = null;
            using (var image = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length))
            {
                var originalImageSize = new Drawing.Size((int)image.GetBitmapInfo().Width, (int)image.GetBitmapInfo().Height);
                
                // The canvas takes exactly the requested size, truncated to int. The image can be
                // scaled up or down to fill it.
                var output = Bitmap.CreateBitmap((int)newWidth, (int)newHeight, Bitmap.Config.Argb8888);

                var originalWidth = (float)originalImageSize.Width;
                var originalHeight = (float)originalImageSize.Height;

                var canvas = new Canvas(output);
                // The whole canvas is filled first, so the bands left by an aspect mismatch show
                // the background colour.
                canvas.DrawColor(backgroundColor.ToAndroid());

                var ratio = Math.Min(newWidth / originalWidth, newHeight / originalHeight);
                // The offsets centre the scaled image. A 200x100 image fitted into 100x100 uses
                // ratio 0.5, giving 100x50 with middleX 0 and middleY 25.
                var middleX = (float)((newWidth - originalWidth * ratio) / 2.0);
                var middleY = (float)((newHeight - originalHeight * ratio) / 2.0);

                var matrix = new Matrix();
                matrix.PostTranslate(middleX, middleY);
                // PreScale after PostTranslate makes the matrix scale the image first and then
                // move it, so the offsets are in target pixels.
                matrix.PreScale(ratio, ratio);

                var paint = new Paint { FilterBitmap = true };
                canvas.DrawBitmap(image, matrix, paint);

                using (var ms = new IO.MemoryStream())
                {
                    // PNG keeps transparency in the background colour. Because PNG is lossless,
                    // the quality value has no effect.
                    output.Compress(Bitmap.CompressFormat.Png, 95, ms);
                    ms.Position = 0;
                    resizedData = ms.ToArray();
                }

                output.Recycle();
                image.Recycle();
            }
            return resizedData;
        }
    }
}
