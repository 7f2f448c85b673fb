/*
 * Converts an argument to a date literal, returning date arguments unchanged and otherwise parsing
 * text, with an optional exact format.
 */
using System;
using System.Globalization;
using System.Xml;
using HiSystems.Interpreter;
using DateTime = HiSystems.Interpreter.DateTime;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the ToDate function.
    /// </summary>
    internal class ToDateFunction : Function
    {
        public override string Name { get { return "ToDate"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 1, 2);

            var argument = GetTransformedArgument<Literal>(arguments, 0);

            if (argument is DateTime)
            {
                return argument;
            }

            var input = CastArgumentToType<Text>(argument, 0);
            string format=null;

            if (arguments.Length == 2)
            {
                format = (string)GetTransformedArgument<Text>(arguments, 1);
            }

            // Blank or whitespace input gives DateTime.MinValue rather than an error, even when a
            // format was supplied.
            if (string.IsNullOrWhiteSpace((string)input))
            {
                return new DateTime(System.DateTime.MinValue);
            }

            if (!string.IsNullOrWhiteSpace(format))
            {
                // ParseExact uses the invariant culture and throws FormatException when the text
                // does not match the format.
                return new DateTime(System.DateTime.ParseExact((string)input, format, CultureInfo.InvariantCulture));
            }

            // Without a format, the text must be an XML Schema dateTime. Taking .DateTime keeps
            // the written clock time and drops the offset, without converting to local time or
            // UTC.
            return new DateTime(XmlConvert.ToDateTimeOffset((string)input).DateTime);
        }
    }
}
