/*
 * Sets a button's background to the selectable-item background from AndroidUtils, round when the
 * element's IsRound is true. This happens once, when the first element is attached.
 */
using Android.Content;

using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using AndroidButton = Android.Widget.Button;

using ValderelTransparentButton = Valderel.Core.Forms.Controls.ValderelTransparentButton;

[assembly: ExportRenderer(typeof(ValderelTransparentButton), typeof(ValderelTranparentButtonRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Represents a transparent button, which is a ripple-touchable image button.
    /// </summary>
    public class ValderelTranparentButtonRenderer : ButtonRenderer
    {
        public ValderelTranparentButtonRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                // The cast assumes the element is a ValderelTransparentButton, the type this
                // renderer is registered for; IsRound is read only here, so later changes to it
                // are not applied.
                Control.Background = AndroidUtils.GetSelectableItemBackground(Context, ((ValderelTransparentButton)Element).IsRound);
            }
        }
    }
}
