/*
 * Implements Contains for two kinds of first argument: a substring test on text that ignores case,
 * or a membership test on an array. Any other combination raises InvalidCastException.
 */
using HiSystems.Interpreter;
using System;

namespace Valderel.Core.Expressions.Functions
{
    internal class ContainsFunction : Function
    { 
        public override string Name
        {
            get
            {
                return "Contains";
            }
        }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 2, 2);

            Literal firstParam = GetTransformedArgument<Literal>(arguments, 0);
            Literal secondParam = GetTransformedArgument<Literal>(arguments, 1);

            if (firstParam is Text && secondParam is Text)
            {
                string text = (string)(Text)firstParam;
                string substring = (string)(Text)secondParam;

                // An empty text or an empty search string gives false. Otherwise the ordinal
                // search ignores case, so Contains("Lot ABC", "abc") is true.
                if(!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(substring) && text.IndexOf(substring, StringComparison.OrdinalIgnoreCase) >= 0)
                    return new HiSystems.Interpreter.Boolean(true);
                return new HiSystems.Interpreter.Boolean(false);
            }
            // Each element is transformed and then compared with the second argument through
            // Equals, stopping at the first match. Text inside an array is therefore matched
            // whole, not by substring.
            if(firstParam is HiSystems.Interpreter.Array)
            {
                HiSystems.Interpreter.Array searchedElements = (HiSystems.Interpreter.Array)firstParam;
                foreach(IConstruct element in searchedElements)
                {
                    if(element.Transform().Equals(secondParam))
                        return new HiSystems.Interpreter.Boolean(true);
                }
                return new HiSystems.Interpreter.Boolean(false);
            }

            throw new InvalidCastException();
        }
    }
}
