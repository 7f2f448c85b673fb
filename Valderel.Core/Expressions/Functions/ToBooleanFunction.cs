/*
 * Converts an argument to a Boolean literal. A Boolean passes through unchanged; anything else
 * must be text, which is handed to ConvertUtils.ConvertToBool, and a null result from it becomes
 * false.
 */
using HiSystems.Interpreter;
using Valderel.Core.Utils;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the ToBoolean function.
    /// </summary>
    internal class ToBooleanFunction : Function
    {
        public override string Name { get { return "ToBoolean"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 1);

            var argument = GetTransformedArgument<Literal>(arguments, 0);

            if (argument is Boolean)
            {
                return argument;
            }

            return new Boolean(ConvertUtils.ConvertToBool((string)CastArgumentToType<Text>(argument, 0)) ?? false);
        }
    }
}
