/*
 * Joins the elements of an array into one text with a given separator, leaving out elements whose
 * text form is empty or whitespace.
 */
using HiSystems.Interpreter;
using System.Linq;
using Array = HiSystems.Interpreter.Array;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Join function.
    /// </summary>
    internal class JoinFunction : Function
    {
        public override string Name { get { return "Join"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 2, 2);

            var separator = GetTransformedArgument<Text>(arguments, 0);
            // Dropping blanks avoids doubled separators: Join(", ", ["a", "", "b"]) gives "a, b".
            var list = GetTransformedArgument<Array>(arguments, 1).Select(c => c.Transform().ToString())
                .Where(s => string.IsNullOrWhiteSpace(s) == false).ToArray();

            return new Text(string.Join((string)separator, list));
        }
    }
}
