/*
 * Fetches ILocalize from IocContainer.Instance on every access; it is not cached.
 */
using Valderel.Core.Ioc;

namespace Valderel.Core.Localization
{
    public static class Localize
    {
        public static ILocalize Instance
        {
            get { return IocContainer.Instance.Get<ILocalize>(); }
        }
    }
}
