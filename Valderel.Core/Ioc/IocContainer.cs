
/*
 * Holds the single, settable container that MapService and Localize resolve their services
 * through.
 */
namespace Valderel.Core.Ioc
{
    public static class IocContainer
    {
        public static IIocContainer Instance { get; set; }
    }
}
