/*
 * Reports device orientation from the default display's pixel size and plays the system click
 * sound through the AudioManager of the activity that CrossCurrentActivity is tracking.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Valderel.Core.Forms.Interfaces;
using Plugin.CurrentActivity;

namespace Valderel.Core.Forms.Droid
{
    public class DeviceInfo : IDeviceInfo
    {
        public DeviceInfo()
        {
        }

        public DeviceOrientations GetOrientation()
        {
            var windowManager = global::Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<global::Android.Views.IWindowManager>();
            var point = new global::Android.Graphics.Point();
            windowManager.DefaultDisplay.GetSize(point);

            // A square display counts as portrait: 1080×1920 is portrait, 1920×1080 is landscape.
            if (point.X <= point.Y)
                return DeviceOrientations.Portrait;
            else
                return DeviceOrientations.Landscape;
        }


        public void PlayClickSound()
        {
            // Needs CrossCurrentActivity to hold a current activity, since its service is used.
            var audioManager = (AudioManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.AudioService);
            audioManager.PlaySoundEffect(SoundEffect.Click);
        }
    }
}
