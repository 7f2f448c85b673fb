/*
 * Renders the text of HtmlFormattedLabel instances as HTML on Android; this renderer is registered
 * for every Forms Label, and other labels keep the base behaviour.
 */
using Android.Text;
using Demat.Droid.Renderers;
using Demat.View.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Label), typeof(HtmlFormattedLabelRenderer))]

namespace Demat.Droid.Renderers
{
    public class HtmlFormattedLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            var label = Element as HtmlFormattedLabel;

            if (label == null)
            {
                return;
            }

            // The HTML is parsed only here, when an element is attached, and is set as spannable
            // text.
            Control.SetText(Html.FromHtml(label.Text.ToString()), Android.Widget.TextView.BufferType.Spannable);
        }
    }
}
