/*
 * Left-pads a text to a given total length, using a space or the first character of an optional
 * third argument.
 */
using HiSystems.Interpreter;
using System;

namespace Valderel.Core.Expressions.Functions
{
    internal class PadLeftFunction : Function
    {
        public override string Name
        {
            get
            {
                return "PadLeft";
            }
        }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 2, 3);

            string text = (string)GetTransformedArgument<Text>(arguments, 0);
            // Convert.ToInt32 rounds a fractional length to the nearest integer, with halves going
            // to the even number.
            int totalLength = Convert.ToInt32((decimal)GetTransformedArgument<Number>(arguments, 1));
            char paddingCharacter = ' ';
            if (arguments.Length == 3)
            {
                paddingCharacter = ((string)GetTransformedArgument<Text>(arguments, 2))[0];
            }
            // A total length no greater than the text's length returns the text unchanged.
            // PadLeft("42", 5, "0") gives "00042".
            return new Text(text.PadLeft(totalLength, paddingCharacter));
        }
    }
}
