using Demat.View.Effects;
using Valderel.Core.Forms.Controls;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Java.Lang;
using System.Linq;
using Android.Widget;
using Android.Graphics;
using Android.Content.Res;
using Android.OS;
using Xamarin.Forms.Internals;
using Valderel.Core.Forms;

[assembly: ResolutionGroupName("Demat")]
[assembly: ExportEffect(typeof(Demat.Droid.Effects.EntryEffect), "EntryEffect")]
namespace Demat.Droid.Effects
{
    public class EntryEffect : PlatformEffect
    {
        private Xamarin.Forms.Color _defaultTextColor;
        private Xamarin.Forms.Color _defaultBarColor;
        private Android.Graphics.Color _dematPinkColor;
        private Android.Views.View _specificChildView;


        protected override void OnAttached()
        {
            try
            {
                // Get Demat's pink color.
                Application.Current.Resources.TryGetValue("DematPink", out object dematPinkColor);
                // If the resource is missing or not a Color, the pink stays at its default value,
                // so the focused bar gets no brand colour.
                if (dematPinkColor is Xamarin.Forms.Color dematPinkXamarin)
                    _dematPinkColor = dematPinkXamarin.ToAndroid();

                // Fetch properties defined on effect's container (Xamarin.Forms' Input) and set them to the native control.
                var effect = (Demat.View.Effects.EntryEffect)Element.Effects.FirstOrDefault(e => e is Demat.View.Effects.EntryEffect);
                if (effect != null)
                {
                    // Grab the default text color
                    _defaultTextColor = effect.ForegroundColor;

                    // Default bar color equals placeholder color (set in Xamarin.Forms app)
                    // If foreground was set to Color.Default (from XAML or code), placeholder default color is deep gray #808080 on Android.
                    if (effect.ForegroundColor == Xamarin.Forms.Color.Default)
                        _defaultBarColor = Xamarin.Forms.Color.DimGray;
                    else
                        _defaultBarColor = _defaultTextColor;

                    // If the element we are customizing is an Entry, we set the placeholder default color to foreground color.
                    if (Element is Entry entry)
                        entry.PlaceholderColor = _defaultBarColor;

                    // Unfortunately the Entry control is nested and there is no way through Xamarin to fetch the children.
                    // We need to fetch the child control corresponding to our element's control.
                    else if (Element is SearchBar)
                    {
                        if (Control is SearchView searchView)
                        {
                            // The plate is the framework view inside the SearchView that carries
                            // the underline; if the lookup finds nothing, the bar falls back to
                            // the outer control.
                            int plateId = searchView.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
                            _specificChildView = searchView.FindViewById(plateId);
                        }
                    }
                    else if (Element is ValderelDateEntry)
                    {
                        if (Control is Android.Widget.RelativeLayout date)
                        {
                            // The first EditText child is taken as the date text field; if none
                            // exists, the text colour is left as is and the bar uses the
                            // container.
                            for (int i = 0; i < date.ChildCount; i++)
                            {
                                if (date.GetChildAt(i) is EditText child)
                                {
                                    _specificChildView = child;
                                    break;
                                }
                            }
                        }
                    }

                    // Runs once at attach so a HasError value set before attaching is shown at
                    // once.
                    UpdateEntryColor();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure here is only logged, which can leave the fields above partly set.
                Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
            }
        }


        protected override void OnDetached()
        {
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);

            try
            {
                // Check if we're only here because of 'Bindable Picker' hack.
                if ((Container is EntryRenderer renderer && renderer.Control is null)
                    || Element.BindingContext is null
                    || (Element is Picker && (Element as Picker).ItemsSource == null))
                    return;

                // Retrieve HasError property from XAML and sets its value accordingly.
                if (args.PropertyName == EntryEffectHelper.HasErrorProperty.PropertyName)
                    UpdateEntryColor();
                else if (args.PropertyName == "IsFocused")
                    UpdateBarColor(EntryEffectHelper.GetHasError(Element));
            }
            catch (System.ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Sets the text to red on error and back to the captured default otherwise, then updates
        /// the bar.
        /// </summary>
        private void UpdateEntryColor()
        {
            bool hasError = EntryEffectHelper.GetHasError(Element);

            var text = hasError ? Xamarin.Forms.Color.Red : _defaultTextColor;

            // Setting color to the kinds of controls we care about, Entry, TimePicker, Editor, SearchBar and ValderelDateEntry.
            if (Element is Xamarin.Forms.Entry entry)
                entry.TextColor = text;
            else if (Element is Xamarin.Forms.TimePicker timePicker)
                timePicker.TextColor = text;
            else if (Element is Xamarin.Forms.Editor editor)
                editor.TextColor = text;
            else if (Element is Xamarin.Forms.SearchBar searchBar)
                searchBar.TextColor = text;
            else if (Element is ValderelDateEntry)
            {
                if (_specificChildView is EditText editText)
                {
                    // Color.Default has no usable native value here, so it maps to black for the
                    // nested EditText.
                    var text_ = text == Xamarin.Forms.Color.Default ? Android.Graphics.Color.Black : text.ToAndroid();
                    editText.SetTextColor(ColorStateList.ValueOf(text_));
                }
            }

            UpdateBarColor(hasError);
        }

        private void UpdateBarColor(bool hasError)
        {
            var barCapableControl = Control;

            // These two elements draw their underline on an inner view, so tint that view when it
            // was found and the outer control otherwise.
            if (Element is SearchBar || Element is ValderelDateEntry)
            {
                if (_specificChildView != null)
                    barCapableControl = _specificChildView;
            }

            if (barCapableControl == null)
                return;

            // The DimGray fallback is chosen in OnAttached when the foreground is Color.Default;
            // if OnAttached failed or found no effect, this is still the default Color.
            Android.Graphics.Color barColorAndroid = _defaultBarColor.ToAndroid();

            // Focus wins over error: a focused field shows pink even when flagged invalid, and
            // turns red only once it loses focus.
            if (barCapableControl.IsFocused)
                barColorAndroid = _dematPinkColor;
            else if (hasError)
                barColorAndroid = Android.Graphics.Color.Red;

            // Below API 21 there is no background tint list, so the background drawable is
            // recoloured with a filter instead; this assumes the control has a background.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop /*Api-21*/)
                barCapableControl.BackgroundTintList = ColorStateList.ValueOf(barColorAndroid);
            else
                barCapableControl.Background.SetColorFilter(barColorAndroid, PorterDuff.Mode.SrcAtop);
        }
    }
}
