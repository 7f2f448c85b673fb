/*
 * Exposes an Abs function to expressions: it takes exactly one numeric argument and returns its
 * absolute value as a decimal Number, so -3.5 yields 3.5.
 */
using HiSystems.Interpreter;
using System;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Abs function.
    /// </summary>
    internal class AbsFunction : Function
    {
        public override string Name { get { return "Abs"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 1);

            return new Number(Math.Abs((decimal)GetTransformedArgument<Number>(arguments, 0)));
        }
    }
}
