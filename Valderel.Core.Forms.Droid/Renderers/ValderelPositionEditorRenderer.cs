/*
 * Renders a position editor as a RelativeLayout holding a single-line, non-focusable EditText that
 * shows the element's Text. A right-aligned row of image buttons lies over the field's right end:
 * drive-to, map, get-current-position and reset, in that order. Each button's visibility follows
 * the element's Position, IsEnabled, AllowSetPosition and ShowDriveButton. UpdateEditTextPadding
 * widens the field's right padding by the space the visible buttons take, so the text does not run
 * under them, and it must run after every visibility change.
 */
using System.ComponentModel;

using Android.Content;
using Android.Views;
using Android.Widget;

using Valderel.Core;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Droid.Renderers;
using Valderel.Core.GeoCoordinates;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ValderelPositionEditor = Valderel.Core.Forms.Controls.ValderelPositionEditor;
using RelativeLayout = Android.Widget.RelativeLayout;
using ImageButton = Android.Widget.ImageButton;
using static Android.Widget.RelativeLayout;

[assembly: ExportRenderer(typeof(ValderelPositionEditor), typeof(ValderelPositionEditorRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Provides the renderer for the position-editor
    /// </summary>
    public class ValderelPositionEditorRenderer : ViewRenderer<ValderelPositionEditor, RelativeLayout>, global::Android.Views.View.IOnClickListener
    {
        private EditText EditText { get; set; }

        private ImageButton MapButton { get; set; }

        private ImageButton DriveToButton { get; set; } 

        private ImageButton GetCurrentPositionButton { get; set; }

        private ImageButton ResetButton { get; set; }

        private int? _buttonPadding = null;

        /// <summary>
        /// The padding is computed on first use and stored, so every button gets the same value.
        /// </summary>
        private int ButtonPadding => _buttonPadding ?? (_buttonPadding = AndroidUtils.ToPixel(this, 4)).Value;

        public ValderelPositionEditorRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<ValderelPositionEditor> args)
        {
            base.OnElementChanged(args);
            
            // The whole view tree is built once, when the first element arrives; the EditText and
            // button properties then serve all later property changes.
            if (args.OldElement == null)
            {
                //Create container
                var container = new RelativeLayout(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
                };

                //Create edit-text
                EditText = new EditText(Context);
                EditText.SetSingleLine(true);
                EditText.Clickable = true;
                // Taps reach OnClick instead of giving the field keyboard focus, since it is
                // neither focusable nor focusable in touch mode.
                EditText.SetOnClickListener(this);
                EditText.Focusable = false;
                EditText.FocusableInTouchMode = false;

                //Set layout for edit-text
                EditText.LayoutParameters = new LayoutParams(
                    LayoutParams.MatchParent, LayoutParams.WrapContent);

                //Set text, enabled and add control to container
                EditText.Text = Element.Text;
                EditText.Enabled = Element.IsEnabled;
                container.AddView(EditText);

                //Create linear layout for the buttons
                var buttonsLayout = new LinearLayout(Context);
                // The row is aligned to the parent's right edge. Its right margin, set below,
                // equals the EditText's left padding, so the buttons sit as far in from the right
                // as the text does from the left.
                var buttonLayoutLayoutParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                buttonLayoutLayoutParams.AddRule(LayoutRules.AlignParentRight);
                buttonLayoutLayoutParams.AddRule(LayoutRules.AlignTop);

                //Set margin          
                buttonLayoutLayoutParams.RightMargin = EditText.PaddingLeft;

                //Assign buttons layout params
                buttonsLayout.LayoutParameters = buttonLayoutLayoutParams;

                //Create driveto-button, if the driveto button is allowed and a position is set
                DriveToButton = CreateButton(buttonsLayout, Resource.Drawable.driveto, 
                    Element.ShowDriveButton && Element.Position != null);

                // The click handlers read Element.Position at click time, so they act on the
                // current position rather than the one at creation; they are attached even to
                // hidden buttons.
                DriveToButton.Click += async (s, e) =>
                {
                    await MapService.Instance.DisplayRouteAsync(Element.Position.Latitude, Element.Position.Longitude);
                };

                //Create map-button, if a position is set
                MapButton = CreateButton(buttonsLayout, Resource.Drawable.map, Element.Position != null);

                MapButton.Click += async (s, e) =>
                {
                    await MapService.Instance.DisplayLocationAsync(Element.Position.Latitude, Element.Position.Longitude);
                };

                //Create get-current-position-button, if enabled and if position-set is allowed
                GetCurrentPositionButton = CreateButton(buttonsLayout, Resource.Drawable.geolocator,
                    Element.IsEnabled && Element.AllowSetPosition);

                GetCurrentPositionButton.Click += (s, e) =>
                {
                    Element.GetCurrentPosition();
                };

                //Create set-null-button, if enabled and if position-set is allowed and if a position is set
                ResetButton = CreateButton(buttonsLayout, Resource.Drawable.delete,
                    Element.IsEnabled && Element.AllowSetPosition && Element.Position != null);

                ResetButton.Click += (s, e) =>
                {
                    Element.Position = null;
                };

                //Add buttons to container
                container.AddView(buttonsLayout);

                //Set padding for edit-text
                UpdateEditTextPadding();

                //Set control
                SetNativeControl(container);
            }
        }

        /// <summary>
        /// Buttons are added to the row in call order, so creation order is the left-to-right
        /// order. Gone, unlike Invisible, takes no space, which is why only Visible buttons count
        /// in UpdateEditTextPadding.
        /// </summary>
        private ImageButton CreateButton(LinearLayout container, int imageResource, bool visible)
        {
            var button = new ImageButton(Context);
            button.SetPadding(ButtonPadding, ButtonPadding, ButtonPadding, ButtonPadding);
            button.SetImageResource(imageResource);
            button.Enabled = Element.IsEnabled;
            button.Background = AndroidUtils.GetSelectableItemBackground(Context, true);
            button.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;

            container.AddView(button);

            return button;
        }

        /// <summary>
        /// The EditText cannot take focus, so a tap reports focus to the element by setting
        /// IsFocused true and then false.
        /// </summary>
        public void OnClick(global::Android.Views.View v)
        {
            ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, true);

            ((IElementController)Element).SetValueFromRenderer(FormsUtils.IsFocusedPropertyKey, false);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A position change rewrites the text and shows drive-to and map only while a position
            // exists. Get-current-position does not depend on the position and is left alone.
            if (e.PropertyName == ValderelPositionEditor.PositionProperty.PropertyName)
            {
                //Position has changed
                EditText.Text = Element.Text;

                //If position set - show buttons
                if (Element.Position != null)
                {
                    // Reset is shown, as at creation, only where the position may be set.
                    DriveToButton.Visibility = Element.ShowDriveButton ? ViewStates.Visible : ViewStates.Gone;
                    MapButton.Visibility = ViewStates.Visible;
                    ResetButton.Visibility = Element.IsEnabled && Element.AllowSetPosition ? ViewStates.Visible : ViewStates.Gone;
                }
                else
                {
                    // Without a position, drive-to, map and reset are all hidden.
                    DriveToButton.Visibility = ViewStates.Gone;
                    MapButton.Visibility = ViewStates.Gone;
                    ResetButton.Visibility = ViewStates.Gone;
                }

                //We need new padding
                UpdateEditTextPadding();
            }
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                //Enabled has changed: buttons enabled and shown as at creation
                EditText.Enabled = Element.IsEnabled;
                // Every button follows IsEnabled, and the visibility of the two set-position
                // buttons is worked out again; the visibility of drive-to and map does not depend
                // on IsEnabled.
                DriveToButton.Enabled = Element.IsEnabled;
                MapButton.Enabled = Element.IsEnabled;
                GetCurrentPositionButton.Enabled = Element.IsEnabled;
                ResetButton.Enabled = Element.IsEnabled;
                GetCurrentPositionButton.Visibility = Element.IsEnabled && Element.AllowSetPosition ? ViewStates.Visible : ViewStates.Gone;
                ResetButton.Visibility = Element.IsEnabled && Element.AllowSetPosition && Element.Position != null ? ViewStates.Visible : ViewStates.Gone;
                UpdateEditTextPadding();
            }

            // The base renderer sees every property change, after the custom handling.
            base.OnElementPropertyChanged(sender, e);
        }

        private void UpdateEditTextPadding()
        {
            // Only Visible buttons are counted, so callers must set visibility before calling
            // this.
            int visibleButtons =
                (DriveToButton.Visibility == ViewStates.Visible ? 1 : 0) +
                (MapButton.Visibility == ViewStates.Visible ? 1 : 0) +
                (GetCurrentPositionButton.Visibility == ViewStates.Visible ? 1 : 0) +
                (ResetButton.Visibility == ViewStates.Visible ? 1 : 0);

            // The right padding is the left padding plus, for each visible button, twice
            // ButtonPadding and AndroidUtils.ToPixel(this, 24). Example: left padding 12,
            // ButtonPadding 8, ToPixel giving 48 and two visible buttons give 12 + 32 + 96 = 140.
            EditText.SetPadding(EditText.PaddingLeft, EditText.PaddingTop,
                EditText.PaddingLeft + (ButtonPadding * visibleButtons * 2) + (AndroidUtils.ToPixel(this, 24) * visibleButtons),
                EditText.PaddingBottom);
        }
    }
}
