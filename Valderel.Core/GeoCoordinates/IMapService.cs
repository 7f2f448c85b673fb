/*
 * Shows a place or a route on a map, given either coordinates or an address; each call returns a
 * task of bool.
 */
using System.Threading.Tasks;

namespace Valderel.Core.GeoCoordinates
{
    public interface IMapService
    {
        Task<bool> DisplayLocationAsync(double latitude, double longitude);
        Task<bool> DisplayLocationAsync(string address);

        Task<bool> DisplayRouteAsync(double latitude, double longitude);
        Task<bool> DisplayRouteAsync(string address);
    }
}
