/*
 * A label that copies MinimumiOSHeightRequest into HeightRequest, but only on iOS with a display
 * narrower than 675 units.
 */
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class DematLabel : Label
    {
        private double _minimumiOSHeightRequest = -1;

        public double MinimumiOSHeightRequest
        {
            get { return _minimumiOSHeightRequest; }
            set
            {
                _minimumiOSHeightRequest = value;

                // Both values use -1 to mean unset, so a HeightRequest that was already given is
                // never overwritten.
                if (MinimumiOSHeightRequest != -1 && HeightRequest == -1 && Device.RuntimePlatform == Device.iOS && ElementExtensions.Device.Display.Width < 675)
                {
                    HeightRequest = MinimumiOSHeightRequest;
                }
            }
        }
    }
}
