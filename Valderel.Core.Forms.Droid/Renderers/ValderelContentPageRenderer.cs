/*
 * Android renderer for ValderelContentPage. On tablets, a page with LimitWidthInLandscape locks
 * the activity to portrait while its window is visible. It restores the orientation it found once
 * the window is gone. Attaching to and detaching from the window are passed on to the page as
 * opened and closed notifications.
 */
using Android.Runtime;
using Android.Views;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Interfaces;
using Valderel.Core.Forms.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ValderelContentPage), typeof(ValderelContentPageRenderer))]
namespace Valderel.Core.Forms.Droid.Renderers
{
    public class ValderelContentPageRenderer : PageRenderer
    {
        /// <summary>
        /// Unspecified also marks that no orientation has been saved yet, so repeated Visible
        /// events keep the first value instead of saving Portrait.
        /// </summary>
        private Android.Content.PM.ScreenOrientation _previousOrientation = Android.Content.PM.ScreenOrientation.Unspecified;

        public ValderelContentPageRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnWindowVisibilityChanged([GeneratedEnum] ViewStates visibility)
        {
            base.OnWindowVisibilityChanged(visibility);

            Android.App.Activity activity = (Android.App.Activity)Context;
            ValderelContentPage element = (ValderelContentPage)Element;
            if (visibility == ViewStates.Gone)
            {
                // Restores the saved orientation; if none was saved, this sets Unspecified.
                activity.RequestedOrientation = _previousOrientation;
            }
            else if (visibility == ViewStates.Visible && element.LimitWidthInLandscape && Device.Idiom == TargetIdiom.Tablet)
            {
                if (_previousOrientation == Android.Content.PM.ScreenOrientation.Unspecified)
                {
                    _previousOrientation = activity.RequestedOrientation;
                }
                activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait; 
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Si le conteneur du contrôle est une page Valderel, la page a été affichée
            ((IValderelPage)Element).OnPageOpened();
            ((IValderelPage)Element).PageVisible = true;
        }

        /// <summary>
        /// Mirrors OnAttachedToWindow in reverse: the page is marked hidden before OnPageClosed
        /// runs, and the base call comes last. Element must implement IValderelPage or the cast
        /// throws.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            // Si la page a été fermée, la page est cachée
            ((IValderelPage)Element).PageVisible = false;
            ((IValderelPage)Element).OnPageClosed();

            base.OnDetachedFromWindow();
        }
    }
}
