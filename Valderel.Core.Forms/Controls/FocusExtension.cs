/*
 * Lets markup move focus by setting an attached bool: a change to true calls Focus() on the
 * element, and a change to false does nothing.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public static class FocusExtension
    {
        public static bool GetSetFocused(BindableObject obj)
        {
            return (bool)obj.GetValue(SetFocusedProperty);
        }

        public static void SetSetFocused(BindableObject obj, bool value)
        {
            obj.SetValue(SetFocusedProperty, value);
        }

        public static readonly BindableProperty SetFocusedProperty =
            BindableProperty.CreateAttached("SetFocused", typeof(bool), typeof(FocusExtension), false, propertyChanged: OnSetFocusedPropertyChanged);

        static void OnSetFocusedPropertyChanged(BindableObject d, object oldValue, object newValue)
        {
            var control = (VisualElement)d;
            // Change callbacks fire only when the value differs, so focusing again needs the value
            // reset to false first.
            if ((bool)newValue)
            {
                control.Focus();
            }
        }
    }
}
