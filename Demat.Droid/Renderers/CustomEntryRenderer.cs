/*
 * Makes Forms Entry controls render on Android with a transparent native background instead of the
 * platform's default one.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Demat.Droid.Renderers;
using Java.Lang;
using Valderel.Core.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]

namespace Demat.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
            this.AutoPackage = false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // Runs only once base.OnElementChanged has created the native control, which is
                // why Control is checked first.
                this.Control.Background = new ColorDrawable(Color.Transparent);
            }
        }
    }
}
