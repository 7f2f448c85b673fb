using Android.Content;
using Android.Graphics;
using Android.Text;
using Valderel.Core.Forms.Droid.Renderers;
using Valderel.Core.Forms.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Xamarin.Forms.Internals;

using ValderelEntry = Valderel.Core.Forms.Controls.ValderelEntry;

[assembly: ExportRenderer(typeof(ValderelEntry), typeof(ValderelEntryRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Common base for the app's entry renderers; it currently adds nothing to the AppCompat entry
    /// renderer.
    /// </summary>
    public class ValderelEntryRenderer : Xamarin.Forms.Platform.Android.AppCompat.EntryRenderer
    {
        public ValderelEntryRenderer(Context context) : base(context)
        { }
    }
}
