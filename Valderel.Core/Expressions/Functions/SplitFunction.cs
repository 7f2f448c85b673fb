/*
 * Splits a text into an array of Text literals, on '|' by default or on any character of an
 * optional second argument.
 */
using System.Linq;
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Split function.
    /// </summary>
    internal class SplitFunction : Function
    {
        public override string Name { get { return "Split"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 1, 2);
            var text = GetTransformedArgument<Text>(arguments, 0);
            char[] separators = null;

            if (arguments.Length == 2)
            {
                separators = ((string)GetTransformedArgument<Text>(arguments, 1)).ToCharArray();
            }
            else
            {
                separators = new[] { '|' };
            }

            // Each separator character acts alone, so ",;" splits on either one. Empty pieces are
            // dropped, so "a||b" gives ["a", "b"] and an empty input gives an empty array.
            var results = ((string)text).Split(separators, System.StringSplitOptions.RemoveEmptyEntries).Select(s => new Text(s)).ToArray();

            return new Array(results);
        }
    }
}
