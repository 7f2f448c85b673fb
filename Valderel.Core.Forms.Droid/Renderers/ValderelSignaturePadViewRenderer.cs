/*
 * Android renderer that hosts a SignaturePadView for the shared signature control and hands that
 * control a callback which exports the drawn signature as a PNG stream.
 */
using System.IO;
using Android.Util;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Droid.Renderers;
using Valderel.Core.Forms.Properties;
using Xamarin.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValderelSignaturePadView), typeof(ValderelSignaturePadViewRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    public class ValderelSignaturePadViewRenderer : ViewRenderer<ValderelSignaturePadView, SignaturePadView>
    {
        public ValderelSignaturePadViewRenderer(Android.Content.Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<ValderelSignaturePadView> e)
        {
            base.OnElementChanged(e);

            // The native pad is built only for a newly attached element; when an old element is
            // replaced or the element is cleared, nothing is created.
            if (e.OldElement != null || Element == null)
                return;

            var signaturePad = new SignaturePadView(Context)
            {
                BackgroundColor = SystemColors.BackgroundColor.ToAndroid(),
                StrokeColor = Color.Black.ToAndroid(),
            };
            signaturePad.SignaturePrompt.Visibility = Android.Views.ViewStates.Invisible;
            signaturePad.Caption.Text = FormsResources.SignerIci;
            signaturePad.ClearLabel.Text = FormsResources.EffacerSignature;
            // The callback reads Control, so it only gives results after SetNativeControl below
            // has run.
            Element.Initialize(GetImageStream);
            SetNativeControl(signaturePad);
        }

        /// <summary>
        /// Returns null for a blank pad. Otherwise it renders black strokes on white into a memory
        /// stream and rewinds it to position 0 for reading. The bitmap is disposed here, and the
        /// caller is left to dispose the returned stream.
        /// </summary>
        private Stream GetImageStream()
        {
            if (Control.IsBlank)
                return null;

            using (var bitmap = Control.GetImage(Color.Black.ToAndroid(), Color.White.ToAndroid(), true, false))
            {
                var stream = new MemoryStream();
                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 95, stream);
                stream.Position = 0;
                return stream;
            }
        }
    }
}
