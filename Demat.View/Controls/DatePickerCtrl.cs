/*
 * Date picker that adds a two-way bindable placeholder string and a plain integer border value.
 */
using Xamarin.Forms;


namespace Demat.View.Controls
{
    public class DatePickerCtrl : DatePicker
    {
        /// <summary>
        /// Registered under the name "Placeholder" and backs the Placeholder property below.
        /// </summary>
        public static readonly BindableProperty EnterTextProperty =
			BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DatePickerCtrl), null, BindingMode.TwoWay);

        /// <summary>
        /// Points at the same BindableProperty object as EnterTextProperty, so bindings through
        /// either field share one value.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty = EnterTextProperty;

        public string Placeholder
        {
            get { return (string)GetValue(EnterTextProperty); }
            set { SetValue(EnterTextProperty, value); }
        }

		public int Border { get; set; }
    }
}
