/*
 * Returns the only element of an array, or an optional fallback value when the array does not hold
 * exactly one element.
 */
using System;
using System.Linq;
using HiSystems.Interpreter;
using Valderel.Core.Properties;
using Array = HiSystems.Interpreter.Array;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Single function.
    /// </summary>
    internal class SingleFunction : Function
    {
        public override string Name { get { return "Single"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 1, 2);

            var array = GetTransformedArgument<Array>(arguments, 0);

            IConstruct construct = null;
            // An empty array and one with two or more elements both skip this branch. A lone null
            // element also counts as no match, so all three cases fall through to the fallback or
            // the ArgumentException.
            if (array.Count() == 1)
            {
                construct = array.Single();
            }

            if (construct != null)
            {
                return construct.Transform();
            }

            if (arguments.Length > 1)
            {
                return GetTransformedArgument<Literal>(arguments, 1).Transform();
            }

            throw new ArgumentException(
                string.Format(Resources.EmptyArrayError, Name));
        }
    }
}
