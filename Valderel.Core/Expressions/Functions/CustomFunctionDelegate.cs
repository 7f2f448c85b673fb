/*
 * Signature of a custom function: argument objects in, one object out.
 */
namespace Valderel.Core.Expressions.Functions
{
    public delegate object CustomFunctionDelegate(object[] arguments);
}
