/*
 * Fetches IMapService from IocContainer.Instance on every access without caching it, so the
 * container must be set first.
 */
using Valderel.Core.Ioc;
using Valderel.Core.Properties;

namespace Valderel.Core.GeoCoordinates
{
    public static class MapService
    {
        public static IMapService Instance
        {
            get { return IocContainer.Instance.Get<IMapService>(); }
        }
    }
}
