/*
 * Shows a caption followed by phone numbers, one per line, in a label. Both bindable properties
 * share one change callback, which rebuilds the whole text from their current values. Because of
 * this, the result does not depend on the order in which they are set.
 */
using System;
using System.Linq;
using Valderel.Core.Navigation;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelPhoneListControl : Label
    {
        public static readonly BindableProperty CaptionProperty = BindableProperty.Create(nameof(Caption), typeof(string), typeof(ValderelPhoneListControl), null, BindingMode.OneWay, null, OnPropertyChanged);
        public static readonly BindableProperty PhonesProperty = BindableProperty.Create(nameof(Phones), typeof(string), typeof(ValderelPhoneListControl), null, BindingMode.OneWay, null, OnPropertyChanged);

        public ValderelPhoneListControl()
        {
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string Phones
        {
            get { return (string)GetValue(PhonesProperty); }
            set { SetValue(PhonesProperty, value); }
        }

        /// <summary>
        /// Reads both properties fresh on every call and ignores the old and new values it is
        /// passed.
        /// </summary>
        private static void OnPropertyChanged(BindableObject d, object oldValue, object newValue)
        {
            try
            {
                var control = (ValderelPhoneListControl)d;

                if (!string.IsNullOrEmpty(control.Phones))
                {
                    // For example, "111|222" becomes the caption, then "111" and "222" on separate
                    // lines. An empty segment, as in "a||b", becomes a blank line.
                    var splitPhones = control.Phones.Split('|');
                    var formattedText = new FormattedString();
                    // The caption span alone gets the colour; a null Caption leaves an empty first
                    // span.
                    formattedText.Spans.Add(new Span { Text = control.Caption, ForegroundColor = SystemColors.ValderelBlue });
                    formattedText.Spans.Add(new Span { Text = Environment.NewLine + string.Join(Environment.NewLine, splitPhones) });
                    control.FormattedText = formattedText;
                    control.IsVisible = true;
                }
                else
                {
                    // The label is hidden whenever Phones is null or empty, even if Caption is
                    // set.
                    control.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Failures during the rebuild go to the message service instead of propagating to
                // the code that set the property.
                MessageService.Instance.DisplayErrorMessageAsync(ex, null);
            }
        }
    }
}
