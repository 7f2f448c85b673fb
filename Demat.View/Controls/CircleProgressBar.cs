/*
 * Circular progress view whose Value and Text are bindable, while range, colours, sizes and
 * animation duration are plain settings.
 */
using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Avancement en cercle entre Minimun et Maximun, avec un texte au centre.
    /// </summary>
    public class CircleProgressBar : Xamarin.Forms.View
    {
        /// <summary>
        /// Value defaults to 0 and binds two-way unless the binding says otherwise.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(int), typeof(CircleProgressBar), 0, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CircleProgressBar), null, BindingMode.TwoWay);

        /// <summary>
        /// Range defaults to 0–100; nothing here clamps Value into it.
        /// </summary>
        public int Maximun { get; set; } = 100;
        public int Minimun { get; set; }
        /// <summary>
        /// Plain auto-properties: not binding targets, and setting them raises no property change.
        /// </summary>
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color TextColor { get; set; }
        public int BarHeight { get; set; }
        public int AnimationDuration { get; set; }
        public int TextSize { get; set; }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
