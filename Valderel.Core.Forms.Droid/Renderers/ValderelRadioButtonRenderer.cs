/*
 * Renders the radio button element as a native Android RadioButton and keeps Checked in sync both
 * ways. Native check changes are written to the element, and element Checked, Text and TextColor
 * changes are copied to the native control.
 */
using System.ComponentModel;

using Android.Content;
using Android.Widget;

using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using RadioButton = Valderel.Core.Forms.Controls.ValderelRadioButton;

[assembly: ExportRenderer(typeof(RadioButton), typeof(ValderelRadioButtonRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Provides a renderer for the radio button
    /// </summary>
    public class ValderelRadioButtonRenderer : ViewRenderer<RadioButton, global::Android.Widget.RadioButton>
    {
        public ValderelRadioButtonRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<RadioButton> e)
        {
            base.OnElementChanged(e);

            // The native radio button is created once and reports its checks to the element.
            if (Control == null && e.NewElement != null)
            {
                // The initial Checked and Text values come from the element; TextColor is applied
                // only when it later changes.
                var radioButton = new global::Android.Widget.RadioButton(Context) { Checked = e.NewElement.Checked, Text = e.NewElement.Text };
                radioButton.CheckedChange += OnRadioButtonCheckedChange;
                SetNativeControl(radioButton);
            }
        }

        private void OnRadioButtonCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Only a real difference is written back, inside an IsFocused true/false frame. If
            // setting Element.Checked raises "Checked", Control.Checked is set back and
            // CheckedChange fires again; the values then match, so this guard ends the round trip.
            if (Element.Checked != e.IsChecked)
            {
                ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, true);

                Element.Checked = e.IsChecked;

                ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, false);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                // Property names are matched as string literals.
                case "Checked":
                    Control.Checked = Element.Checked;
                    break;
                case "Text":
                    Control.Text = Element.Text;
                    break;
                case "TextColor":
                    Control.SetTextColor(Element.TextColor.ToAndroid());
                    break;
            }
        }
    }
}
