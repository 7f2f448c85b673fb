/*
 * Shows an image element whose data arrives either as a Base64 string or as a byte array. Every
 * decoded bitmap is kept in a cache shared by all instances. UpdateImage builds a key from the
 * data's hash, the requested width and height and the invert flag, and returns early when that key
 * is already shown. Otherwise it asks GetBitmap, under a lock on the cache, for a decoded,
 * optionally inverted and scaled bitmap. Data that is null or of another type clears the view to
 * transparent and forgets the key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Android.Content;
using Android.Graphics;
using Android.Widget;

using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ValderelImage = Valderel.Core.Forms.Controls.ValderelImage;

using Size = Android.Util.Size;

using AndroidImage = Android.Widget.ImageView;

[assembly: ExportRenderer(typeof(ValderelImage), typeof(ValderelImageRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Provides a renderer like the Image-Renderer, but which caches the images
    /// </summary>
    public class ValderelImageRenderer : ViewRenderer<ValderelImage, AndroidImage>
    {
        /// <summary>
        /// The cache is static, so a bitmap decoded by one renderer is reused by every other
        /// instance with the same key; every access goes through lock (Cache).
        /// </summary>
        private static Dictionary<string, Bitmap> _cache = new Dictionary<string, Bitmap>();

        private static Dictionary<string, Bitmap> Cache => _cache;

        /// <summary>
        /// The mask covers the red, green and blue bytes of an ARGB pixel and leaves alpha out.
        /// </summary>
        private static int RGB_MASK = 0xffffff;

        /// <summary>
        /// Holds the key of the bitmap now shown, so that UpdateImage can return early when a
        /// change leaves the key the same.
        /// </summary>
        private string CurrentImageKey { get; set; }

        public ValderelImageRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<ValderelImage> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                var imageView = new AndroidImage(Context);
                SetNativeControl(imageView);
                // The Center scale type draws the bitmap at its own pixel size, so sizing is done
                // in GetBitmap by scaling to the requested size.
                Control.SetScaleType(AndroidImage.ScaleType.Center);
            }

            // This runs on every element change, including the first, so the initial ImageData is
            // displayed.
            UpdateImage();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only these two property names trigger a redraw.
            if (e.PropertyName == "ImageData" || e.PropertyName == "InvertImage")
            {
                UpdateImage();
            }
        }

        protected void UpdateImage()
        {
            var base64 = Element.ImageData as string;

            if (base64 != null)
            {
                // Example: a string whose hash is 12345, shown with WidthRequest 48, HeightRequest
                // 48 and no inversion, yields "12345-48-48-False". An unset size request adds its
                // default value, -1.
                var key = base64.GetHashCode().ToString() + "-" + Element.WidthRequest + "-" + Element.HeightRequest + "-" + Element.InvertImage;

                if (key == CurrentImageKey)
                    return;

                Bitmap bitmap = null;

                // The Base64 text is decoded inside the lock; a malformed string throws
                // FormatException from Convert.FromBase64String.
                lock (Cache)
                {
                    var imageData = Convert.FromBase64String(base64);
                    bitmap = GetBitmap(key, imageData);
                }

                Control.SetImageBitmap(bitmap);

                CurrentImageKey = key;
            }
            else
            {
                var imageData = Element.ImageData as byte[];

                if (imageData != null)
                {
                    // The key is built from the content, so equal bytes in a new array reuse the
                    // same cache entry.
                    var key = Convert.ToBase64String(imageData).GetHashCode().ToString() + "-" + Element.WidthRequest + "-" + Element.HeightRequest + "-" + Element.InvertImage;

                    if (key == CurrentImageKey)
                        return;

                    Bitmap bitmap = null;

                    lock (Cache)
                        bitmap = GetBitmap(key, imageData);

                    Control.SetImageBitmap(bitmap);

                    CurrentImageKey = key;
                }
                else
                {
                    // With no usable data the view is cleared to a transparent resource and the
                    // key is reset, so the next non-null data is always drawn.
                    Control.SetImageResource(global::Android.Resource.Color.Transparent);
                    CurrentImageKey = null;
                }
            }
        }

        /// <summary>
        /// Gets the image from the cache and creates a new one, if the image is not within the cache
        /// </summary>
        /// <param name="key">The cache key</param>
        /// <param name="imageData">The image data</param>
        /// <returns>Returns the bitmap</returns>
        private Bitmap GetBitmap(string key, byte[] imageData)
        {
            Bitmap bitmap;

            //Image from cache?
            if (!Cache.TryGetValue(key, out bitmap))
            {
                bitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

                //Invert image?
                if (Element.InvertImage)
                    bitmap = Invert(bitmap);

                // Scaling needs both requests to be positive. They are converted from
                // Xamarin.Forms units to device pixels, e.g. 24 at a density of 2 becomes 48.
                if (Element.WidthRequest > 0 && Element.HeightRequest > 0)
                {
                    var width = Convert.ToInt32(Context.ToPixels(Element.WidthRequest));
                    var height = Convert.ToInt32(Context.ToPixels(Element.HeightRequest));

                    // Scaling happens only when both converted sizes differ from the decoded ones;
                    // a bitmap that matches in one dimension is cached as decoded.
                    if (width != bitmap.Width &&
                        height != bitmap.Height)
                    {
                        //Scale bitmap
                        bitmap = Bitmap.CreateScaledBitmap(bitmap, width, height, false);
                    }
                }

                // Add runs only after TryGetValue missed, and both callers hold the same lock, so
                // the key cannot already be present.
                Cache.Add(key, bitmap);
            }

            return bitmap;
        }

        /// <summary>
        /// Inverts the image
        /// </summary>
        /// <param name="original">The original imate</param>
        /// <returns>Returns a bitmap with inverted colors</returns>
        private Bitmap Invert(Bitmap original)
        {
            //Create mutable Bitmap
            var bitmapResult = original.Copy(Bitmap.Config.Argb8888, true);

            // Copy with Argb8888 and the mutable flag gives a bitmap SetPixels can write into; the
            // decoded original is left as it is.
            var bmpWidth = bitmapResult.Width;
            var bmpHeight = bitmapResult.Height;
            var size = bmpWidth * bmpHeight;
            var pixels = new int[size];

            // Get pixels from bitmap
            bitmapResult.GetPixels(pixels, 0, bmpWidth, 0, 0, bmpWidth, bmpHeight);

            // XOR with 0xffffff flips each color channel and keeps alpha, so 0xFF102030 becomes
            // 0xFFEFDFCF.
            for (int i = 0; i < size; i++)
                pixels[i] = pixels[i] ^ RGB_MASK;

            // Output the pixels to the bitmap
            bitmapResult.SetPixels(pixels, 0, bmpWidth, 0, 0, bmpWidth, bmpHeight);

            return bitmapResult;
        }
    }
}
