/*
 * Copies text to the Android clipboard as a plain-text clip, using the application context so it
 * works without a current activity.
 */
using Android.Content;
using Valderel.Core.BusinessService.Interface;

namespace Valderel.Core.Forms.Droid.BusinessService.Implementation
{
    /// <summary>
    /// Places text on the Android clipboard.
    /// </summary>
    public class ClipboardServiceAndroid : IClipboardService
    {
        public void SetText(string str)
        {
            var clipboard = (ClipboardManager)Android.App.Application.Context.GetSystemService(Context.ClipboardService);
            // Setting PrimaryClip replaces whatever the clipboard held before.
            clipboard.PrimaryClip = ClipData.NewPlainText(string.Empty, str);
        }
    }
}
