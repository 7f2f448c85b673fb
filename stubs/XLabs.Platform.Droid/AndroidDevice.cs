// Stand-in de XLabs.Platform.Droid (paquet non servi ici) : l'appareil Android courant, son écran pris des mesures du contexte.
using System;
using Android.App;

namespace XLabs.Platform.Device
{
    /// <summary>Appareil Android.</summary>
    public class AndroidDevice : IDevice
    {
        private static readonly Lazy<AndroidDevice> _current = new Lazy<AndroidDevice>(() => new AndroidDevice());

        private AndroidDevice()
        {
            Display = new AndroidDisplay(Application.Context.Resources.DisplayMetrics);
        }

        /// <summary>Appareil courant.</summary>
        public static IDevice CurrentDevice => _current.Value;

        public IDisplay Display { get; }

        private sealed class AndroidDisplay : IDisplay
        {
            public AndroidDisplay(Android.Util.DisplayMetrics metrics)
            {
                Width = metrics.WidthPixels;
                Height = metrics.HeightPixels;
                Scale = metrics.Density;
            }

            public int Width { get; }

            public int Height { get; }

            public double Scale { get; }
        }
    }
}
