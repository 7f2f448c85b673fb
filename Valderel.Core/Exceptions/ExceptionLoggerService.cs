using Valderel.Core.Ioc;

namespace Valderel.Core.Exceptions
{
    /// <summary>
    /// Resolves the exception logger service from the container on every access.
    /// </summary>
    public static class ExceptionLoggerService
    {
        public static IExceptionLoggerService Instance
        {
            get { return IocContainer.Instance.Get<IExceptionLoggerService>(); }
        }
    }
}
