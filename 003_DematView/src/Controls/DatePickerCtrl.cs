using Xamarin.Forms;


namespace Demat.View.Controls
{
    public class DatePickerCtrl : DatePicker
    {
        /// <summary>
        /// Registered under the name "Placeholder", but the Placeholder property below is a plain
        /// auto-property and does not read or write it.
        /// </summary>
        public static readonly BindableProperty EnterTextProperty =
			BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DatePickerCtrl), null, BindingMode.TwoWay);

        public string Placeholder { get; set; }

		public int Border { get; set; }
    }
}
