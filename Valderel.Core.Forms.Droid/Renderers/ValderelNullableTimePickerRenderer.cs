/*
 * Lets a time picker show empty text while its nullable time is null. A picked time is written
 * back to the element's NullableTime property. Creation, property changes and picks all redraw the
 * text field from NullableTime through SetDisplayedTime, so the shown text follows NullableTime
 * rather than the base Time value.
 */
using System;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;

using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ValderelNullableTimePicker = Valderel.Core.Forms.Controls.ValderelNullableTimePicker;

[assembly: ExportRenderer(typeof(ValderelNullableTimePicker), typeof(ValderelNullableTimePickerRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Represents the timepicker which allows null-values
    /// </summary>
    public class ValderelNullableTimePickerRenderer : TimePickerRenderer, TimePickerDialog.IOnTimeSetListener
    {
        /// <summary>
        /// Gives access to SetValueFromRenderer, which sets a bindable property from the platform
        /// side.
        /// </summary>
        private IElementController ElementController => Element;

        public ValderelNullableTimePickerRenderer(Context context) : base(context)
        { }

        /// <summary>
        /// Gets called when a time was set (via dialog)
        /// </summary>
        /// <param name="view">Not needed</param>
        /// <param name="hourOfDay">Gets the hour</param>
        /// <param name="minute">Gets the minute</param>
        void TimePickerDialog.IOnTimeSetListener.OnTimeSet(global::Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            //Set picked value
            ElementController.SetValueFromRenderer(ValderelNullableTimePicker.NullableTimeProperty,
                new TimeSpan(hourOfDay, minute, 0));

            // Seconds are always 0, so a pick of 9 and 5 stores 09:05:00; the text is then redrawn
            // from the stored value.
            if(Element is ValderelNullableTimePicker timePicker)
                SetDisplayedTime(timePicker.NullableTime);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);

            if (Element is ValderelNullableTimePicker timePicker)
            {
                Control.Gravity = global::Android.Views.GravityFlags.CenterHorizontal;

                SetDisplayedTime(timePicker.NullableTime);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // A change to Time is also redrawn from NullableTime, which replaces whatever text the
            // base renderer set for Time.
            if (e.PropertyName == "NullableTime" ||
                e.PropertyName == "Time")
            {
                if (sender is ValderelNullableTimePicker picker)
                    SetDisplayedTime(picker.NullableTime);
            }
        }

        private void SetDisplayedTime(TimeSpan? nullableTime)
        {
            // Null gives an empty field. Otherwise the time is added to today's date and formatted
            // with the element's Format, so 14:05 with "HH:mm" shows "14:05".
            if (Control != null)
                Control.Text = nullableTime.HasValue ? DateTime.Today.Add(nullableTime.Value).ToString(Element.Format) : string.Empty;
        }
    }
}
