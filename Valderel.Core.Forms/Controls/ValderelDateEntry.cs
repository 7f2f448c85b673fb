/*
 * Lets the user pick a date for a string Text property: the current text is parsed as the starting
 * date, a date selector is shown through the message service, and the chosen date is written back
 * as text. Text binds two-way by default, so a picked date also updates the bound source.
 */
namespace Valderel.Core.Forms.Controls
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Xamarin.Forms;

    using Valderel.Core.Forms.Interfaces;
    using Valderel.Core.Navigation;
    using Valderel.Core.Utils;

    public class ValderelDateEntry : View, ITextEditor
    {
        /// <summary>
        /// TwoWay is the default mode, so writing Text in DisplayDateSelectorAsync updates the
        /// bound view model without any explicit binding mode.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(ValderelDateEntry), default(string), BindingMode.TwoWay);

        public static readonly BindableProperty KeyboardActionTypeProperty = BindableProperty.Create("KeyboardActionType", typeof(KeyboardActionType), typeof(ValderelDateEntry), KeyboardActionType.Done);

        public static readonly BindableProperty KeyboardActionCommandProperty = BindableProperty.Create("KeyboardActionCommand", typeof(ICommand), typeof(ValderelDateEntry));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public KeyboardActionType KeyboardActionType
        {
            get { return (KeyboardActionType)this.GetValue(KeyboardActionTypeProperty); }
            set { this.SetValue(KeyboardActionTypeProperty, value); }
        }

        public ICommand KeyboardActionCommand
        {
            get { return (ICommand)this.GetValue(KeyboardActionCommandProperty); }
            set { this.SetValue(KeyboardActionCommandProperty, value); }
        }

        public async Task DisplayDateSelectorAsync()
        {
            DateTime? date;
            // The success flag is ignored; only a null date matters below.
            ConvertUtils.TryConvertToDateTime(this.Text, out date);

            // An empty or unparsable Text leaves the selector opening on today.
            var selectedDate = await MessageService.Instance.SelectDateAsync(date ?? DateTime.Today);
            // A null result leaves Text unchanged.
            if (selectedDate.HasValue)
            {
                // The date goes back through ConvertUtils, keeping the round trip with the parse
                // above.
                this.Text = ConvertUtils.ConvertToString(selectedDate.Value);
            }
        }
    }
}
