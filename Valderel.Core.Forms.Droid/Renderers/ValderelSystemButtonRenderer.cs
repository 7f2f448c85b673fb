/*
 * Gives a system button the theme's selectable-item background, with the theme's primary color as
 * its text color. Both are read once, when the first element is attached.
 */
using Valderel.Core.Forms.Droid.Renderers;

using Android.Content;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ValderelSystemButton = Valderel.Core.Forms.Controls.ValderelSystemButton;

[assembly: ExportRenderer(typeof(ValderelSystemButton), typeof(ValderelSystemButtonRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Provides a renderer for the system-buttons (back, settings und so weiter). This renderers sets the
    /// button appearance to the native control.
    /// </summary>
    public class ValderelSystemButtonRenderer : ButtonRenderer
    {
        public ValderelSystemButtonRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                // The attributes are read from the current theme in array order, and the using
                // block disposes the TypedArray afterwards.
                using (var styledAttributes = Context.ObtainStyledAttributes(new[] { Android.Resource.Attribute.SelectableItemBackground, Android.Resource.Attribute.ColorPrimary }))
                {
                    Control.Background = styledAttributes.GetDrawable(0);
                    // Index 1 is ColorPrimary; 0, which is transparent, is used if the theme does
                    // not define it.
                    Control.SetTextColor(styledAttributes.GetColor(1, 0));
                }
            }
        }
    }
}
