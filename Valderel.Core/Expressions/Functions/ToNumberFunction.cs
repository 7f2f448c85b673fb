/*
 * Converts an argument to a Number, returning numbers unchanged and parsing text with the
 * invariant culture.
 */
using System.Globalization;
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the ToNumber function.
    /// </summary>
    internal class ToNumberFunction : Function
    {
        public override string Name { get { return "ToNumber"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 1);

            var argument = GetTransformedArgument<Literal>(arguments, 0);

            if (argument is Number)
            {
                return argument;
            }

            var input = CastArgumentToType<Text>(argument, 0);

            if (string.IsNullOrWhiteSpace((string)input))
            {
                return new Number(0);
            }

            decimal value;
            // The parse result is ignored, and a failed parse leaves 0, so "abc" gives 0.
            // NumberStyles.Number accepts "1,234.5" as 1234.5 but rejects exponents, so "1e3" also
            // gives 0.
            decimal.TryParse((string)input, NumberStyles.Number, CultureInfo.InvariantCulture, out value);

            return new Number(value);
        }
    }
}
