using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Text;
using DatePickerDefaultTextDemo.Droid;
using Demat.View.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace DatePickerDefaultTextDemo.Droid
{
    /// <seealso cref="Xamarin.Forms.Platform.Android.DatePickerRenderer" />
    /// <seealso cref="Xamarin.Forms.Platform.Android.IVisualElementRenderer" />
    [Obsolete]
    public class DatePickerCtrlRenderer : DatePickerRenderer
    {
        private int Border { get; set; }

        /// <summary>
        /// Styles the native control and shows the placeholder text until a date is chosen.
        /// </summary>
        /// <param name="e">The <see cref="ElementChangedEventArgs{DatePicker}"/> instance containing the event data.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            // The base call creates Control, so it must run before any of the Control calls below.
            base.OnElementChanged(e);

            // Set text color
            Control.SetTextColor(Color.Rgb(0, 0, 0));

            // Set control padding
            Control.SetPadding(30, 30, 20, 30); // left,top,right,bottom

            // Set stroke thickness and color round rectangular
            var gradientDrawable = new GradientDrawable();
            // Corner radius and stroke width are raw pixels, so they are not scaled for screen
            // density.
            gradientDrawable.SetCornerRadius(13);
            gradientDrawable.SetColor((int)Color.White);

            // Set control background color
            Control.SetBackgroundDrawable(gradientDrawable);

            var control = (Element as DatePickerCtrl);

            gradientDrawable.SetStroke(2, Color.Rgb(255, 255, 255));
            // A blank or whitespace placeholder leaves the control showing its own date text.
            if (!string.IsNullOrWhiteSpace(control.Placeholder))
            {
                /* Default Placeholder Control */
                Control.Text = control.Placeholder;
            }

            /*  Placeholder Control is Default (If there is any any action to control) stop
             *  Otherwise skip for placeholder */
            Control.TextChanged += (sender, arg) =>
            {
                // Only text equal to the placeholder is replaced. Any other text, such as a picked
                // date, is left as it is.
                if (arg.Text.ToString() == control.Placeholder)
                {
                    // An empty format string gives the general date and time format of the current
                    // culture. The new text never equals the placeholder, so this assignment does
                    // not trigger another replacement.
                    Control.Text = DateTime.Now.ToString("");
                } 
            };
        }
    }
}
