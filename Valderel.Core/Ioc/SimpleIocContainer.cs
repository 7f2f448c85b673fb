/*
 * Adapts SimpleIoc.Default to IIocContainer, and Register installs it as IocContainer.Instance,
 * which AppUpdateService.Instance needs set before it is read.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Valderel.Core.Ioc
{
    public class SimpleIocContainer : IIocContainer
    {
        public static void Register()
        {
            IocContainer.Instance = new SimpleIocContainer();
        }

        public T Get<T>()
        {
            return SimpleIoc.Default.GetInstance<T>();
        }
    }
}
