/*
 * Adapts a plain delegate into an interpreter function. Arguments are reduced to their raw values
 * and passed as an object array, and the returned object is mapped back to a literal.
 */
using System;
using System.Collections;
using System.Linq;
using HiSystems.Interpreter;

namespace Valderel.Core.Expressions.Functions
{
    public class CustomFunction : Function
    {
        public override string Name { get; }
        private int MinArgumentCount { get; }
        private int MaxArgumentCount { get; }
        private CustomFunctionDelegate Function { get; }

        /// <summary>
        /// The argument-count limits are passed to EnsureArgumentCountIsBetween on each call and
        /// are both 0 when not given.
        /// </summary>
        public CustomFunction(string name, CustomFunctionDelegate function, int minArgumentCount = 0, int maxArgumentCount = 0)
        {
            Name = name;
            Function = function;
            MinArgumentCount = minArgumentCount;
            MaxArgumentCount = maxArgumentCount;
        }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, MinArgumentCount, MaxArgumentCount);

            var evaluatedArguments = new object[arguments.Length];

            for (var i = 0; i < arguments.Length; i++)
            {
                evaluatedArguments[i] = GetTransformedArgument<Literal>(arguments, i).GetValue();
            }

            return GetLiteral(Function(evaluatedArguments));
        }

        /// <summary>
        /// Case order matters: string is tested before IEnumerable because a string is itself
        /// enumerable and would otherwise become an array of chars, for which no case exists.
        /// Enumerables are converted element by element and recursively, so nested lists become
        /// nested arrays. Null and unlisted types such as double or long throw
        /// NotImplementedException.
        /// </summary>
        private Literal GetLiteral(object value)
        {
            switch (value)
            {
                case bool b:
                    {
                        return new HiSystems.Interpreter.Boolean(b);
                    }
                case System.DateTime dateTime:
                    {
                        return new HiSystems.Interpreter.DateTime(dateTime);
                    }
                case int integer:
                    {
                        return new Number(integer);
                    }
                case decimal number:
                    {
                        return new Number(number);
                    }
                case string text:
                    {
                        return new Text(text);
                    }
                case IEnumerable items:
                    {
                        var elements = items.Cast<object>().Select(r => GetLiteral(r)).ToArray();
                        return new HiSystems.Interpreter.Array(elements);
                    }
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
