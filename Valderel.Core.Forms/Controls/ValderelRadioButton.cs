/*
 * Defines a bindable radio button with text, text colour, group name, value and a two-way checked
 * state, and no drawing logic of its own. Its only behaviour is that each change of Checked,
 * whether from the user, a binding or code, raises CheckedChanged with the new state. GroupName
 * and Value are only stored here, for whatever reads them.
 */
using System;
using Xamarin.Forms;
using XLabs;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Bouton radio : un texte et un état coché. Dans un <see cref="ValderelRadioButtonGroup"/>, cocher
    /// un bouton décoche les autres.
    /// </summary>
    public class ValderelRadioButton : View
    {
        /// <summary>
        /// Bidirectionnel, pour que le choix de l'utilisateur revienne à la source liée.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(ValderelRadioButton), false, BindingMode.TwoWay, propertyChanged: OnCheckedChanged);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ValderelRadioButton), null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ValderelRadioButton), Color.Default);

        public static readonly BindableProperty GroupNameProperty =
            BindableProperty.Create(nameof(GroupName), typeof(string), typeof(ValderelRadioButton), null);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(ValderelRadioButton), null);

        /// <summary>
        /// Levé à chaque changement de l'état coché, avec le nouvel état.
        /// </summary>
        public event EventHandler<EventArgs<bool>> CheckedChanged;

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public string GroupName
        {
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The bindable property system calls this only after Checked actually changes, so setting
        /// the same value again raises no event.
        /// </summary>
        private static void OnCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (ValderelRadioButton)bindable;
            // Both checking and unchecking raise the event, and the cast holds because
            // CheckedProperty is declared as bool.
            button.CheckedChanged?.Invoke(button, new EventArgs<bool>((bool)newValue));
        }
    }
}
