/*
 * Adjusts the native search bar when it first gets a ValderelSearchBar. It sets the input type
 * from the element's keyboard type. When an icon color other than the default is set, it tints the
 * search plate background and the magnifier icon with it. These settings are applied only in
 * OnElementChanged.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ValderelSearchBar = Valderel.Core.Forms.Controls.ValderelSearchBar;
using Graphics = Android.Graphics;

[assembly: ExportRenderer(typeof(ValderelSearchBar), typeof(ValderelSearchBarRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Represents a searchbar with a keyboard type and a colored icon and background
    /// </summary>
    public class ValderelSearchBarRenderer : Xamarin.Forms.Platform.Android.SearchBarRenderer
    {
        public ValderelSearchBarRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement is ValderelSearchBar searchBar)
            {
                // ToInputType maps the Xamarin.Forms Keyboard to Android input type flags.
                Control.SetInputType(searchBar.KeyboardType.ToInputType());
                
                //Set icon and background color
                if (searchBar.IconColor != Color.Default)
                {
                    var color = searchBar.IconColor.ToAndroid();

                    // The identifier is looked up by its full "package:type/name" form, so no
                    // separate type or package is passed.
                    var identifier = Control.Context.Resources.GetIdentifier("android:id/search_plate", null, null);

                    var backgroundView = Control.FindViewById(identifier);

                    //Background
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        // On Lollipop and later, the plate background is tinted through its tint
                        // list.
                        backgroundView.BackgroundTintList = global::Android.Content.Res.ColorStateList.ValueOf(color);
                    }
                    else //Older
                    {
                        // Older versions lack BackgroundTintList, so a color filter is set on the
                        // background drawable instead.
                        backgroundView.Background.SetColorFilter(color, global::Android.Graphics.PorterDuff.Mode.SrcAtop);
                    }

                    //Image
                    identifier = Control.Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);

                    var imageView = (ImageView)Control.FindViewById(identifier);

                    // The magnifier icon is tinted only if both the view and its drawable exist.
                    if(imageView != null && imageView.Drawable != null)
                        imageView.Drawable.SetColorFilter(color, global::Android.Graphics.PorterDuff.Mode.SrcIn);
                }
            }
        }
    }
}
