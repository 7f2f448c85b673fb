using System;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Sélecteur d'heure qui accepte l'absence de valeur : NullableTime vaut null tant que rien n'est
    /// choisi, et une valeur choisie passe aussi dans Time.
    /// </summary>
    public class ValderelNullableTimePicker : TimePicker
    {
        /// <summary>
        /// Bidirectionnel, pour qu'une heure choisie revienne à la source liée.
        /// </summary>
        public static readonly BindableProperty NullableTimeProperty =
            BindableProperty.Create(nameof(NullableTime), typeof(TimeSpan?), typeof(ValderelNullableTimePicker), null, BindingMode.TwoWay, propertyChanged: OnNullableTimeChanged);

        public TimeSpan? NullableTime
        {
            get { return (TimeSpan?)GetValue(NullableTimeProperty); }
            set { SetValue(NullableTimeProperty, value); }
        }

        private static void OnNullableTimeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (ValderelNullableTimePicker)bindable;
            if (newValue is TimeSpan time)
            {
                picker.Time = time;
            }
        }
    }
}
