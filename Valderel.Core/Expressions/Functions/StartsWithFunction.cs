/*
 * Exposes a two-argument StartsWith test that returns a Boolean telling whether the first text
 * begins with the second, ignoring case.
 */
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the StartsWith function.
    /// </summary>
    internal class StartsWithFunction : Function
    {
        public override string Name { get { return "StartsWith"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 2, 2);

            var arg1 = (string)GetTransformedArgument<Text>(arguments, 0);
            var arg2 = (string)GetTransformedArgument<Text>(arguments, 1);

            // An empty text on either side gives false, even though string.StartsWith would accept
            // an empty prefix; the comparison is ordinal and ignores case.
            if (!string.IsNullOrEmpty(arg1) &&
                !string.IsNullOrEmpty(arg2) &&
                arg1.StartsWith(arg2, System.StringComparison.OrdinalIgnoreCase))
            {
                return new Boolean(true);
            }

            return new Boolean(false);
        }
    }
}
