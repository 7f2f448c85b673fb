/*
 * Exposes a two-argument EndsWith test that returns a Boolean telling whether the first text ends
 * with the second, ignoring case.
 */
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the EndsWith function.
    /// </summary>
    internal class EndsWithFunction : Function
    {
        public override string Name { get { return "EndsWith"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 2, 2);

            var argument1 = (string)GetTransformedArgument<Text>(arguments, 0);
            var argument2 = (string)GetTransformedArgument<Text>(arguments, 1);

            // Both texts must be non-empty, so an empty suffix gives false, unlike
            // string.EndsWith. With ordinal ignore-case comparison, "REPORT.PDF" ends with ".pdf".
            if (!string.IsNullOrEmpty(argument1) &&
                !string.IsNullOrEmpty(argument2) && 
                argument1.EndsWith(argument2, System.StringComparison.OrdinalIgnoreCase))
            {
                return new Boolean(true);
            }

            return new Boolean(false);
        }
    }
}
