/*
 * Turns the entry's native text field into a numeric input. It selects all its text on focus and
 * allows signed numbers, plus decimals unless the element's Integer flag is set.
 */
using Android.Content;
using Android.Widget;

using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ValderelNumericEntry = Valderel.Core.Forms.Controls.ValderelNumericEntry;

[assembly: ExportRenderer(typeof(ValderelNumericEntry), typeof(ValderelNumericEntryRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Renderer which renders the Valderel.Core.Forms.Controls.ValderelNumericEntry
    /// </summary>
    public class ValderelNumericEntryRenderer : ValderelEntryRenderer
    {
        public ValderelNumericEntryRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // These settings are made once, when the renderer gets its first element.
            if (e.OldElement == null)
            {
                //Mark for selecting all text, when focus is received
                Control.SetSelectAllOnFocus(true);

                //Change input type
                Control.InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberFlagSigned;

                // Example: with Integer true the input type allows "-12" but no decimal separator;
                // with false, NumberFlagDecimal is added to ClassNumber and NumberFlagSigned.
                if (!((ValderelNumericEntry)Element).Integer)
                    Control.InputType |= global::Android.Text.InputTypes.NumberFlagDecimal;
            }
        }
    }
}
