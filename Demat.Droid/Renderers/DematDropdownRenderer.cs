/*
 * Shows a DematDropDown as a native Android Spinner and keeps the two in sync both ways.
 * OnElementChanged creates the spinner once, attaches an adapter built from ItemsSource, and moves
 * the event subscription from the old element to the new one. OnElementPropertyChanged pushes
 * later ItemsSource and SelectedIndex changes down to the spinner. OnItemSelected writes the
 * user's choice back to the element and notifies it.
 */
using Android.Content;
using Android.Widget;
using Demat.Droid.Renderers;
using Demat.View.Controls;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(DematDropDown), typeof(DematDropdownRenderer))]

namespace Demat.Droid.Renderers
{
    public class DematDropdownRenderer : ViewRenderer<DematDropDown, Spinner>
    {
        Spinner spinner;

        public DematDropdownRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DematDropDown> e)
        {
            base.OnElementChanged(e);

            // The spinner is created only on first attach; later element swaps reuse it and only
            // replace the adapter and the subscription.
            if (Control == null)
            {
                spinner = new Spinner(Context);
                SetNativeControl(spinner);
            }
            if (e.OldElement != null)
            {
                // Unsubscribing here keeps a handler from being attached twice when the renderer
                // is reused for another element.
                Control.ItemSelected -= OnItemSelected;
            }
            if (e.NewElement != null)
            {
                var dropdownView = e.NewElement as DematDropDown;
                // Each item is shown in the stock one-line list layout, so ItemsSource is rebuilt
                // into a fresh adapter rather than edited in place.
                var adapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleListItem1, dropdownView.ItemsSource);
                Control.Adapter = adapter;

                // allow for default value
                if (dropdownView.SelectedIndex != -1)
                {
                    Control.SetSelection(dropdownView.SelectedIndex);
                }

                // Subscribing after the initial SetSelection keeps the default selection from
                // being written back through OnItemSelected during setup.
                Control.ItemSelected += OnItemSelected;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var dropDown = Element;

            // adapt if data source changes
            if (e.PropertyName == DematDropDown.ItemsSourceProperty.PropertyName)
            {
                // A new ItemsSource replaces the adapter entirely, so the spinner shows the new
                // items.
                var adapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleListItem1, dropDown.ItemsSource);
                Control.Adapter = adapter;
            }

            // adapt if selected index changes
            if (e.PropertyName == DematDropDown.SelectedIndexProperty.PropertyName)
            {
                // Here SelectedIndex is passed to SetSelection without the -1 check used during
                // setup.
                Control.SetSelection(dropDown.SelectedIndex);
            }

            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// Handles a selection in the native spinner by copying its position to the element's
        /// SelectedIndex and then calling the element's OnItemSelected with that same position.
        /// </summary>
        private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var dropDown = Element;

            // Element can be null once the renderer is detached, and the event is then ignored.
            if (dropDown != null)
            {
                dropDown.SelectedIndex = e.Position;
                dropDown.OnItemSelected(e.Position);
            }
        }
    }
}
