using Android.Content;

using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ListView), typeof(ValderelListViewRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Provides a renderer for the list view with the ability to jump rapidly
    /// through the list view.
    /// </summary>
    public class ValderelListViewRenderer : ListViewRenderer
    {
        /// <summary>
        /// Applies to every Xamarin.Forms ListView in the app, not only custom subclasses.
        /// </summary>
        public ValderelListViewRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            // Control can be null when the element is detached, so the flag is set only when a
            // native list exists.
            if (Control != null)
                Control.FastScrollEnabled = true;
        }
    }
}
