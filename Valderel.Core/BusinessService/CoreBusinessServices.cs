/*
 * Resolves the authentication and clipboard services from the IoC container on each property read;
 * this class keeps no instance itself.
 */
using Valderel.Core.BusinessService.Interface;
using Valderel.Core.Ioc;

namespace Valderel.Core.BusinessService
{
    public static class CoreBusinessServices
    {
        public static IAuthentificationService AuthentificationService =>
            IocContainer.Instance.Get<IAuthentificationService>();

        public static IClipboardService ClipboardService => IocContainer.Instance.Get<IClipboardService>();
    }
}
