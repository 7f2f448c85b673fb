/*
 * Turns an editor into a read-only field that opens a popup. Taps go to the element's OnClick,
 * wrapped in a brief IsFocused true/false cycle, and long presses are swallowed. The text is built
 * from the element's FormattedText items into one spannable string, with background and foreground
 * colors set per item.
 */
using System.ComponentModel;

using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Widget;

using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Color = Xamarin.Forms.Color;
using ValderelPopupPicker = Valderel.Core.Forms.Controls.ValderelPopupPicker;

[assembly: ExportRenderer(typeof(ValderelPopupPicker), typeof(ValderelPopupPickerRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Represents a editor control, which shows a popup picker
    /// </summary>
    public class ValderelPopupPickerRenderer : EditorRenderer, global::Android.Views.View.IOnClickListener, global::Android.Views.View.IOnLongClickListener
    {
        public ValderelPopupPickerRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                // Being neither focusable nor keyboard-driven, the field passes taps to OnClick.
                Control.Focusable = false;
                Control.Clickable = true;
                Control.SetOnClickListener(this);
                Control.SetOnLongClickListener(this);

                UpdateControlText();
            }
        }

        /// <summary>
        /// IsFocused is set true before the element's OnClick and false after it, so focus handlers
        /// on the element see a full focus cycle around the popup.
        /// </summary>
        public void OnClick(global::Android.Views.View v)
        {
            ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, true);

            ((ValderelPopupPicker)Element).OnClick();

            ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, false);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // FormattedText is handled here alone and never reaches the base renderer; all other
            // properties go to the base.
            if (e.PropertyName == ValderelPopupPicker.FormattedTextProperty.PropertyName)
            {
                UpdateControlText();
            }
            else
            {
                base.OnElementPropertyChanged(sender, e);
            }
        }

        private void UpdateControlText()
        {
            var formattedText = ((ValderelPopupPicker)Element).FormattedText;

            if (formattedText != null)
            {
                //Make spanned text
                var text = new SpannableStringBuilder();
                var lineBreak = false;
                var space = false;
                var index = 0;

                foreach (var fmText in formattedText)
                {
                    // Items with null or empty text are skipped and leave lineBreak and space
                    // unchanged.
                    if (!string.IsNullOrEmpty(fmText.Text))
                    {
                        var itemText = fmText.Text;

                        // Colors are ARGB integers, and 0 means no color. A colored item is padded
                        // with a space on each side; an uncolored item that follows a colored one
                        // gets one leading space.
                        if(fmText.BackColor != 0)
                            itemText = " " + itemText + " ";
                        else if(space)
                            itemText = " " + itemText;

                        // A line break asked for by the previous item comes before any leading
                        // space.
                        if (lineBreak)
                            itemText = "\n" + itemText;

                        // index always equals the length built so far, so this insert appends.
                        text.Insert(index, itemText);

                        if (fmText.BackColor != 0)
                        {
                            var backColor = new BackgroundColorSpan(new global::Android.Graphics.Color(fmText.BackColor));

                            // The spans cover the whole inserted piece, including padding and any
                            // leading newline.
                            text.SetSpan(backColor, index, index + itemText.Length, SpanTypes.ExclusiveExclusive);
                        }

                        if (fmText.ForeColor != 0)
                        {
                            var foreColor = new ForegroundColorSpan(new global::Android.Graphics.Color(fmText.ForeColor));
                            
                            text.SetSpan(foreColor, index, index + itemText.Length, SpanTypes.ExclusiveExclusive);
                        }

                        index += itemText.Length;
                        lineBreak = fmText.LineBreak;
                        // Example: "Foo" with a background and no break, then plain "bar", gives "
                        // Foo  bar", with the first five characters highlighted.
                        space = !lineBreak && fmText.BackColor != 0;
                    }
                }

                // The Spannable buffer type keeps the spans, so the colors are shown.
                Control.SetText(text, TextView.BufferType.Spannable);
            }
            else
                Control.Text = "";
        }

        #region OnLongClick

        /// <summary>
        /// Returning true consumes the long press, so no further long-click action runs.
        /// </summary>
        public bool OnLongClick(global::Android.Views.View v)
        {
            return true;
        }

        #endregion
    }
}
