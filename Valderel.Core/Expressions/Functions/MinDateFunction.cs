/*
 * Returns the earliest date in an array of dates, with DateTime.MinValue for an empty array.
 */
using HiSystems.Interpreter;
using System;
using System.Linq;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Cherche la date la plus éloignée au sein d'un ensemble de dates. 
    /// </summary>
    internal class MinDateFunction : Function
    {
        public override string Name
        {
            get
            {
                return "MINDATE";
            }
        }

        /// <summary>
        /// Elements are converted to System.DateTime and Min keeps the earliest. Because the empty
        /// case also returns DateTime.MinValue, an empty array cannot be told apart from one
        /// holding that date.
        /// </summary>
        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 1);

            System.DateTime[] dates = GetTransformedArgumentArray<HiSystems.Interpreter.DateTime>(arguments, 0).Select(d => (System.DateTime)d).ToArray();
            return new HiSystems.Interpreter.DateTime(dates.Length > 0 ? dates.Min() : System.DateTime.MinValue);
        }
    }
}
