/*
 * Configures a given ExpressionEngine in a single Initialize call.
 */
namespace Valderel.Core.Expressions.Engine
{
    public interface IExpressionEngineInitializer
    {
        void Initialize(ExpressionEngine engine);
    }
}
