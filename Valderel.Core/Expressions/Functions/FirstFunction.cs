/*
 * Returns the first element of an array argument, or an optional fallback value when the array is
 * empty.
 */
using Valderel.Core.Properties;
using HiSystems.Interpreter;
using System;
using System.Linq;

namespace Valderel.Core.Expressions.Functions
{
    internal class FirstFunction : Function
    {
        public override string Name
        {
            get
            {
                return "First";
            }
        }

        /// <summary>
        /// FirstOrDefault yields null for an empty array. So First([], 0) gives 0, while First([])
        /// throws an ArgumentException whose message names the function.
        /// </summary>
        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 1, 2);

            IConstruct item = GetTransformedArgument<HiSystems.Interpreter.Array>(arguments, 0).FirstOrDefault();
            if (item != null)
                return item.Transform();
            else if (arguments.Length > 1)
                return GetTransformedArgument<Literal>(arguments, 1).Transform();
            else
                throw new ArgumentException(string.Format(Resources.EmptyArrayError, Name));
        }
    }
}
