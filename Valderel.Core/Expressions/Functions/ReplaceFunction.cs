/*
 * Replaces every occurrence of one text with another inside a text, as an interpreter function
 * taking exactly three text arguments.
 */
using HiSystems.Interpreter;
using System;

namespace Valderel.Core.Expressions.Functions
{
    internal class ReplaceFunction : Function
    {
        public override string Name
        {
            get
            {
                return "Replace";

            }
        }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 3, 3);
            string text = (string)GetTransformedArgument<Text>(arguments, 0);
            string substring = (string)GetTransformedArgument<Text>(arguments, 1);
            string newSubstring = (string)GetTransformedArgument<Text>(arguments, 2);
            // String.Replace matches ordinally and is case-sensitive. An empty third argument
            // deletes the matches, so Replace("a-b-c", "-", "") gives "abc".
            return new Text(text.Replace(substring, newSubstring));
        }
    }
}
