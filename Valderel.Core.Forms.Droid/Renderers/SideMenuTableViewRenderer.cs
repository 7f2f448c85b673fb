/*
 * Swaps the per-row renderer of the side-menu table for SideMenuTableViewModelRenderer, so that
 * its section rows get the custom colors. It also clears the element's SourceRoot when the
 * renderer is disposed.
 */
using Android.Content;

using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SideMenuTableView), typeof(SideMenuTableViewRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    /// <summary>
    /// Represents a table view renderer which allows customization
    /// </summary>
    public class SideMenuTableViewRenderer : TableViewRenderer
    {
        public SideMenuTableViewRenderer(Context context) : base(context)
        { }

        protected override TableViewModelRenderer GetModelRenderer(global::Android.Widget.ListView listView, TableView view)
        {
            return new SideMenuTableViewModelRenderer(Context, listView, view);
        }

        protected override void Dispose(bool disposing)
        {
            // SourceRoot is cleared only on managed disposal, before the base tears the view down.
            // The cast assumes the element is a SideMenuTableView, the type this renderer is
            // registered for.
            if (disposing)
            {
                //Before the disposal occurs, detach the source root
                ((SideMenuTableView)Element).SourceRoot = null;
            }

            base.Dispose(disposing);
        }
    }
}
