/*
 * Returns part of a text from a zero-based start index, with an optional length; out-of-range
 * input gives empty or clipped text instead of an exception.
 */
using System;
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Substring function.
    /// </summary>
    internal class SubStringFunction : Function
    {
        public override string Name { get { return "SubString"; } }

        #region Function Implementation

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 2, 3);

            var theString = (String)GetTransformedArgument<Text>(arguments, 0);
            var from = (decimal)GetTransformedArgument<Number>(arguments, 1);

            // -1 marks a missing length, and any negative length that is given also means "to the
            // end".
            decimal length = -1;
            if (arguments.Length == 3)
            {
                length = (decimal)GetTransformedArgument<Number>(arguments, 2);
            }

            // Convert.ToInt32 rounds half to even, so a start of 1.5 becomes 2 and 2.5 also
            // becomes 2.
            var nrFrom = Convert.ToInt32(@from);
            var nrLength = Convert.ToInt32(length);

            if (length < 0)
            {
                if (nrFrom < 0 || nrFrom > theString.Length)
                {
                    return new Text("");
                }
                else
                {
                    return new Text(theString.Substring(nrFrom));
                }
            }
            else
            {
                // A start equal to the length yields "". A length running past the end is clipped,
                // so ("Hello", 3, 10) gives "lo", while ("Hello", 1, 3) gives "ell".
                if (nrFrom < 0 || nrFrom > theString.Length)
                {
                    return new Text("");
                }
                else if ((nrFrom + nrLength) > theString.Length)
                {
                    return new Text(theString.Substring(nrFrom));
                }
                else
                {
                    return new Text(theString.Substring(nrFrom, nrLength));
                }
            }
        }

        #endregion
    }
}
