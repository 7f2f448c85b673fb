/*
 * Attached HasError flag, set from XAML or code through the Get/Set pair, for the entry effect to
 * read.
 */
using Xamarin.Forms;

namespace Demat.View.Effects
{
    /// <summary>
    /// Propriété attachée HasError lue par l'effet EntryEffect.
    /// </summary>
    public static class EntryEffectHelper
    {
        /// <summary>
        /// Defaults to false for any view that never sets it.
        /// </summary>
        public static readonly BindableProperty HasErrorProperty =
            BindableProperty.CreateAttached("HasError", typeof(bool), typeof(EntryEffectHelper), false);

        public static bool GetHasError(BindableObject view)
        {
            return (bool)view.GetValue(HasErrorProperty);
        }

        public static void SetHasError(BindableObject view, bool value)
        {
            view.SetValue(HasErrorProperty, value);
        }
    }
}
