/*
 * Returns the latest date in an array of dates.
 */
using HiSystems.Interpreter;
using System;
using System.Linq;

namespace Valderel.Core.Expressions.Functions
{
    internal class MaxDateFunction : Function
    {
        public override string Name
        {
            get
            {
                return "MAXDATE";
            }
        }

        /// <summary>
        /// Each element is converted to System.DateTime before Max is taken. An empty array yields
        /// DateTime.MinValue instead of an error.
        /// </summary>
        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 1);

            System.DateTime[] dates = GetTransformedArgumentArray<HiSystems.Interpreter.DateTime>(arguments, 0).Select(d => (System.DateTime)d).ToArray();
            return new HiSystems.Interpreter.DateTime(dates.Length > 0 ? dates.Max() : System.DateTime.MinValue);
        }
    }
}
