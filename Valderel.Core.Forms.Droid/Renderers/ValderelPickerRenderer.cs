/*
 * Extends the AppCompat picker so that the native control takes the element's font size and
 * placeholder hint, and refreshes both when those properties change. Long presses on the control
 * are swallowed.
 */
using System.ComponentModel;

using Android.Content;

using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Picker = Xamarin.Forms.Picker;

using ValderelPicker = Valderel.Core.Forms.Controls.ValderelPicker;

[assembly: ExportRenderer(typeof(ValderelPicker), typeof(ValderelPickerRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Extension to the spinner-renderer, which supports font size, placeholder and has a longclick-listener
    /// </summary>
    public class ValderelPickerRenderer : global::Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer, global::Android.Views.View.IOnLongClickListener
    {
        public ValderelPickerRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> args)
        {
            base.OnElementChanged(args);

            // The listener and initial values are set once, for the first element; later changes
            // arrive through OnElementPropertyChanged.
            if (args.OldElement == null)
            {
                Control.SetOnLongClickListener(this);

                UpdateFontSize((ValderelPicker)args.NewElement);
                UpdatePlaceholder((ValderelPicker)args.NewElement);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

               if (e.PropertyName == ValderelPicker.FontSizeProperty.PropertyName)
                UpdateFontSize((ValderelPicker)Element);
            else if(e.PropertyName == nameof(ValderelPicker.Placeholder))
                UpdatePlaceholder((ValderelPicker)Element);
        }

        private void UpdateFontSize(ValderelPicker element)            
        {                           
			// The TextView.TextSize setter treats the value as scaled pixels (sp).
			Control.TextSize = (float)element.FontSize;
        }

        private void UpdatePlaceholder(ValderelPicker element)
        {
            Control.Hint = element.Placeholder;
            // The first matching state wins. An enabled control shows the hint in the element's
            // TextColor; a disabled one keeps the control's current disabled hint color, or its
            // ShadowColor if no color is defined for that state.
            Control.SetHintTextColor(new Android.Content.Res.ColorStateList(new[] { new[] { global::Android.Resource.Attribute.StateEnabled }, new[] { -global::Android.Resource.Attribute.StateEnabled } }, new[] { element.TextColor.ToAndroid().ToArgb(), Control.HintTextColors.GetColorForState(new[] { -global::Android.Resource.Attribute.StateEnabled }, Control.ShadowColor) }));
            // Hint has different color when control is disabled.
        }

        #region OnLongClick

        /// <summary>
        /// Returning true marks the long press as handled, so no further long-click action runs.
        /// </summary>
        public bool OnLongClick(global::Android.Views.View v)
        {
            return true;            
        }

        #endregion
    }
}
