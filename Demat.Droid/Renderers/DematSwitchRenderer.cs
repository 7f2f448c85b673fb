/*
 * Colors the thumb of Forms Switch controls on Android when the switch is disabled but toggled on.
 * The color comes from the application resource "DematPink", read each time an element is
 * attached. The tint is reapplied whenever IsToggled or IsEnabled changes, and cleared in every
 * other state.
 */
using Android.Content.Res;
using Android.Graphics;
using Demat.Droid.Renderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Switch), typeof(DematSwitchRenderer))]

namespace Demat.Droid.Renderers
{
    public class DematSwitchRenderer : SwitchRenderer
    {
        /// <summary>
        /// Keeps the last color read from resources; if "DematPink" is missing or is not a Forms
        /// Color, the previous value stays in use.
        /// </summary>
        Android.Graphics.Color _dematPink;

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);

            Application.Current.Resources.TryGetValue("DematPink", out object color);

            if (color is Xamarin.Forms.Color dematPink)
            {
                _dematPink = dematPink.ToAndroid();
            }

            UpdateThumbDrawableColor();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == Switch.IsToggledProperty.PropertyName || e.PropertyName == Switch.IsEnabledProperty.PropertyName)
            {
                UpdateThumbDrawableColor();
            }
        }

        private void UpdateThumbDrawableColor()
        {
            if (Control != null && Element != null)
            {
                // Only the disabled-and-on state is tinted; for example, re-enabling a toggled
                // switch clears the filter and restores the default thumb.
                if (!Element.IsEnabled && Element.IsToggled)
                {
                    // SrcIn paints the color over the thumb's opaque pixels while keeping the
                    // drawable's shape and alpha.
                    Control.ThumbDrawable.SetColorFilter(_dematPink, PorterDuff.Mode.SrcIn);
                }
                else
                {
                    Control.ThumbDrawable.ClearColorFilter();
                }
            }
        }
    }
}
