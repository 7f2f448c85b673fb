/*
 * Defines a container contract with one generic method that returns a value of the requested type.
 */
namespace Valderel.Core.Ioc
{
    public interface IIocContainer
    {
        T Get<T>();
    }
}
