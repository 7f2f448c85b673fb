/*
 * Registers this renderer for Forms Button; it adds nothing to the base ButtonRenderer's
 * behaviour.
 */
using Demat.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Button), typeof(DematButtonRenderer))]

namespace Demat.Droid.Renderers
{
    public class DematButtonRenderer : ButtonRenderer
    {
    }
}
