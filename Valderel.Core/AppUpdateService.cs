/*
 * Returns whichever IAppUpdateService IocContainer.Instance resolves, so IocContainer.Instance
 * must be set before Instance is read.
 */
using Valderel.Core.Ioc;

namespace Valderel.Core
{
    public static class AppUpdateService
    {
        public static IAppUpdateService Instance
        {
            get
            {
                return IocContainer.Instance.Get<IAppUpdateService>();
            }
        }
    }
}
