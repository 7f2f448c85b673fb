/*
 * Opens locations and driving routes in an external map app by building geo: or google.navigation:
 * URIs. Each is started through AndroidUtils.StartActivityAsync, whose bool result is passed back.
 */
using Plugin.CurrentActivity;
using System.Globalization;
using System.Threading.Tasks;
using Valderel.Core.GeoCoordinates;

using Android.Content;
using Android.Net;

namespace Valderel.Core.Forms.Droid.GeoCoordinates
{
    public class MapServiceAndroid : IMapService
    {
        public async Task<bool> DisplayLocationAsync(double latitude, double longitude)
        {
            // With the invariant culture, coordinates use a decimal point. Under a French culture,
            // 48.85 would otherwise become 48,85 and run into the comma between latitude and
            // longitude.
            var geoUri = Uri.Parse(string.Format(CultureInfo.InvariantCulture, "geo:{0},{1}", latitude, longitude));

            var intent = new Intent(Intent.ActionView, geoUri);
            return await AndroidUtils.StartActivityAsync(CrossCurrentActivity.Current.Activity, intent);
        }

        public async Task<bool> DisplayLocationAsync(string address)
        {
            // The 0,0 point with a q query asks the map app to search for the address. Line breaks
            // become commas and CRs are dropped, so "1 Main St\r\nTown" becomes "1 Main St,Town".
            var geoUri = Uri.Parse(string.Format(CultureInfo.InvariantCulture, "geo:0,0?q={0}", address.Replace('\n', ',').Replace("\r", "")));

            var intent = new Intent(Intent.ActionView, geoUri);
            return await AndroidUtils.StartActivityAsync(CrossCurrentActivity.Current.Activity, intent);
        }

        public async Task<bool> DisplayRouteAsync(double latitude, double longitude)
        {
            // The google.navigation scheme asks for turn-by-turn directions from the current
            // position to this point.
            var navigationUri = Uri.Parse(string.Format(CultureInfo.InvariantCulture, "google.navigation:q={0},{1}", latitude, longitude));

            var intent = new Intent(Intent.ActionView, navigationUri);
            return await AndroidUtils.StartActivityAsync(CrossCurrentActivity.Current.Activity, intent);
        }

        public async Task<bool> DisplayRouteAsync(string address)
        {
            // Addresses are put on one line the same way as in DisplayLocationAsync before being
            // used as the destination query.
            var navigationUri = Uri.Parse(string.Format(CultureInfo.InvariantCulture, "google.navigation:q={0}", address.Replace('\n', ',').Replace("\r", "")));

            var intent = new Intent(Intent.ActionView, navigationUri);
            return await AndroidUtils.StartActivityAsync(CrossCurrentActivity.Current.Activity, intent);
        }
    }
}
