/*
 * Closing finishes the current activity as returned by the current-activity plugin.
 */
using Valderel.Core.Forms.Navigation;
using Plugin.CurrentActivity;

namespace Valderel.Core.Forms.Droid.Navigation
{
    public class NavigationServiceAndroid : NavigationServiceForms
    {
        public override void Close()
        {
            CrossCurrentActivity.Current.Activity.Finish();
        }
    }

}
