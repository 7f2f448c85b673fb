/*
 * Provides a zero-argument NewLine function that returns the platform line break, "\r\n" on
 * Windows and "\n" on Unix-like systems, for building multi-line text.
 */
using System;
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the NewLine function.
    /// </summary>
    internal class NewLineFunction : Function
    {
        public override string Name { get { return "NewLine"; } }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 0);

            return new Text(Environment.NewLine);
        }
    }
}
