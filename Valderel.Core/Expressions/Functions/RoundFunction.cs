using System;
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Round function.
    /// </summary>
    internal class RoundFunction : Function
    {
        public override string Name { get { return "Round"; } }

        /// <summary>
        /// Rounds to the given number of decimals with halves away from zero, for example
        /// Round(2.345, 2) is 2.35 and Round(-2.5, 0) is -3.
        /// </summary>
        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 2);

            var value = (decimal)GetTransformedArgument<Number>(arguments, 0);
            var decimals = Convert.ToInt32((decimal)GetTransformedArgument<Number>(arguments, 1));

            return new Number(Math.Round(value, decimals, MidpointRounding.AwayFromZero));
        }
    }
}
