using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HiSystems.Interpreter;
using Valderel.Core.Expressions.Functions;
using Valderel.Core.Expressions.Provider;
using Array = HiSystems.Interpreter.Array;
using Boolean = HiSystems.Interpreter.Boolean;
using DateTime = HiSystems.Interpreter.DateTime;

namespace Valderel.Core.Expressions.Engine
{
    /// <summary>
    /// Parses expressions whose variables are read from ParameterValueProvider at each evaluation, so
    /// swapping the provider changes what already parsed expressions read. Function names are matched
    /// case-insensitively; each child provider group name of the provider is also a function (ChildFunction).
    /// </summary>
    public class ExpressionEngine
    {
        /// <summary>
        /// "today" and "Today" find the same function. A later registration replaces an earlier one
        /// with the same name.
        /// </summary>
        private readonly Dictionary<string, Function> _functions = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);

        public IParameterValueProvider ParameterValueProvider { get; set; }

        public ExpressionEngine(IParameterValueProvider parameterValueProvider)
        {
            ParameterValueProvider = parameterValueProvider;

            // Built-ins are registered first, so RegisterFunction can replace any of them later.
            foreach (var function in new Function[]
            {
                new AbsFunction(), new BarCodeComponentFunction("BarCodeComponent"), new ContainsFunction(), new EndsWithFunction(),
                new FindValueFunction(this, "FindValue"), new FirstFunction(), new IsWorkingDayFunction("IsWorkingDay"), new JoinFunction(),
                new LastFunction(), new LinkedFieldFunction(this, "LinkedText", typeof(string)),
                new LinkedFieldFunction(this, "LinkedNumber", typeof(decimal)), new LinkedFieldFunction(this, "LinkedBoolean", typeof(bool)),
                new LinkedFieldFunction(this, "LinkedDate", typeof(System.DateTime)), new MaxDateFunction(), new MinDateFunction(),
                new NewLineFunction(), new PadLeftFunction(), new PadRightFunction(), new ParentFunction(this), new ReplaceFunction(),
                new RoundFunction(), new SiblingsFunction(this), new SimpleFunction("Today", () => System.DateTime.Today),
                new SimpleFunction("Now", () => System.DateTime.Now), new SingleFunction(), new SplitFunction(), new StartsWithFunction(),
                new SubStringFunction(), new ToBooleanFunction(), new ToDateFunction(), new ToNumberFunction()
            })
            {
                RegisterFunction(function);
            }
        }

        /// <summary>
        /// Adds or replaces a function, for example a CustomFunction from an IExpressionEngineInitializer.
        /// </summary>
        public void RegisterFunction(Function function)
        {
            _functions[function.Name] = function;
        }

        /// <summary>
        /// A malformed expression or an unknown function throws FormatException.
        /// </summary>
        public IExpression Parse(string expressionText)
        {
            // The variable callback reads ParameterValueProvider each time a value is needed, so
            // it uses whichever provider is set at that moment.
            var parsed = new HiSystems.Interpreter.Engine(GetFunction, name => ToLiteral(ParameterValueProvider.GetParameterValue(name))).Parse(expressionText);
            // Every name in Functions was resolved by GetFunction during parsing, and child
            // functions were registered there, so the indexer finds each one.
            return new Expression(parsed, parsed.Functions.Any(name => _functions[name] is ChildFunction));
        }

        private Function GetFunction(string name)
        {
            // A built-in wins over a child provider of the same name. A child function is created
            // on first use and registered for later parses. An unknown name gives null.
            if (!_functions.TryGetValue(name, out var function) && ParameterValueProvider.ChildProvidersNames.Contains(name))
            {
                function = new ChildFunction(this, name);
                RegisterFunction(function);
            }
            return function;
        }

        /// <summary>
        /// Null reads as empty text, enumerables as arrays and other non-text values as numbers.
        /// </summary>
        private static Literal ToLiteral(object value)
        {
            // The string case must stay before the IEnumerable case, since a string is enumerable.
            // For example, 12 gives Number 12, "12" gives Text "12", and a list [1, "a"] gives an
            // Array of a Number and a Text. A value that Convert.ToDecimal cannot handle throws.
            switch (value)
            {
                case Literal literal:
                    return literal;
                case null:
                    return new Text("");
                case string text:
                    return new Text(text);
                case bool b:
                    return new Boolean(b);
                case System.DateTime dateTime:
                    return new DateTime(dateTime);
                case IEnumerable items:
                    return new Array(items.Cast<object>().Select(ToLiteral).ToArray());
                default:
                    return new Number(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
            }
        }

        private class Expression : IExpression
        {
            private readonly HiSystems.Interpreter.Expression _expression;

            public Expression(HiSystems.Interpreter.Expression expression, bool useChildFunction)
            {
                _expression = expression;
                UseChildFunction = useChildFunction;
            }

            public ICollection<string> Variables => _expression.Variables;
            public ICollection<string> Functions => _expression.Functions;
            public bool UseChildFunction { get; }

            public object Evaluate() => _expression.Transform();
            /// <summary>
            /// The cast throws InvalidCastException when the result is another literal type, for
            /// example EvaluateNumber on a Text result.
            /// </summary>
            public bool EvaluateBoolean() => (bool)(Boolean)_expression.Transform();
            public System.DateTime EvaluateDateTime() => (System.DateTime)(DateTime)_expression.Transform();
            public decimal EvaluateNumber() => (decimal)(Number)_expression.Transform();
            /// <summary>
            /// Works for any result type, through ToString.
            /// </summary>
            public string EvaluateText() => _expression.Transform().ToString();
            public bool[] EvaluateBooleanArray() => EvaluateArray(l => (bool)(Boolean)l);
            public System.DateTime[] EvaluateDateTimeArray() => EvaluateArray(l => (System.DateTime)(DateTime)l);
            public decimal[] EvaluateNumberArray() => EvaluateArray(l => (decimal)(Number)l);
            public string[] EvaluateTextArray() => EvaluateArray(l => (string)(Text)l);

            /// <summary>
            /// Each element is transformed before it is converted. A result that is not an Array
            /// throws on the cast.
            /// </summary>
            private T[] EvaluateArray<T>(Func<Literal, T> convert) => ((Array)_expression.Transform()).Select(c => convert(c.Transform())).ToArray();
        }
    }
}
