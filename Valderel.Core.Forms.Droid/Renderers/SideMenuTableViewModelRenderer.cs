/*
 * Colors the section rows of the side-menu table. The base renderer still builds each row, and
 * rows whose cell is exactly a TextCell get their text and the line below it painted in one color
 * read from the app's resources.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Color = Android.Graphics.Color;
using ListView = Android.Widget.ListView;

namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Provides a table view model renderer, which allows formatting
    /// </summary>
    public class SideMenuTableViewModelRenderer : TableViewModelRenderer
    {
        private Color? _sectionColor = null;

        /// <summary>
        /// The color is read from the resource on first access and stored in _sectionColor, so
        /// later rows reuse it.
        /// </summary>
        private Color SectionColor => _sectionColor ?? (_sectionColor = new Color(ContextCompat.GetColor(Context, Resource.Color.ValderelOrange))).Value;

        public SideMenuTableViewModelRenderer(Context context, ListView listView, TableView view) : base(context, listView, view)
        { }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent)
        {
            var view = base.GetView(position, convertView, parent);

            // The exact type is compared, so subclasses of TextCell and all other cells keep the
            // base view unchanged.
            if (GetCellForPosition(position).GetType() != typeof(TextCell))
                return view;

            var viewGroup = (LinearLayout)view;

            // The casts follow the base row layout. The text sits in the first child of the second
            // child of the row's first child, and the separator line is the row's second child;
            // any other nesting throws InvalidCastException.
            var textView = (TextView)((LinearLayout)((LinearLayout)viewGroup.GetChildAt(0)).GetChildAt(1)).GetChildAt(0);

            //Change text color
            textView.SetTextColor(SectionColor);

            //Change background color of the line
            viewGroup.GetChildAt(1).SetBackgroundColor(SectionColor);

            return view;
        }
    }
}
