/*
 * Reads a linked value of a parameter through the engine's provider and wraps it in a literal
 * whose type was fixed when the function was constructed. The first argument must be a variable
 * construct and is used for its name; the second text names the linked item passed to
 * GetParameterLinkedValue. Because the name and data type come from the constructor, this class
 * can back several functions, each returning a different type.
 */
using System;
using HiSystems.Interpreter;
using Valderel.Core.Exceptions;
using Valderel.Core.Expressions.Engine;
using Valderel.Core.Properties;
using Boolean = HiSystems.Interpreter.Boolean;
using DateTime = System.DateTime;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the LinkedField function.
    /// </summary>
    internal class LinkedFieldFunction : Function
    {
        private string _name;

        #region Expression Engine Dependency

        private ExpressionEngine Engine { get; set; }

        public override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Chooses the literal built by Execute. Only string, decimal, bool and DateTime are
        /// handled, so int here causes NotSupportedException.
        /// </summary>
        private Type DataType { get; set; }

        #endregion

        #region Constructor

        public LinkedFieldFunction(ExpressionEngine engine, string name, Type dataType)
        {
            Engine = engine;
            _name = name;
            DataType = dataType;
        }

        #endregion

        #region Function Implementation

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 2);

            var varParam = arguments[0] as Variable;

            if (varParam == null)
            {
                throw new BusinessException(
                    string.Format(Resources.VariableArgumentRequired, 0), null, true);
            }

            var paramName = (String)GetTransformedArgument<Text>(arguments, 1);

            if (DataType == typeof(string))
            {
                return new Text(Engine.ParameterValueProvider.GetParameterLinkedValue(varParam.Name, paramName));
            }

            // The typed overloads return nullable values, and a missing value becomes 0, false or
            // DateTime.MinValue instead of null.
            if (DataType == typeof(decimal))
            {
                return new Number(Engine.ParameterValueProvider.GetParameterLinkedValue<decimal>(varParam.Name, paramName) ?? 0);
            }

            if (DataType == typeof(bool))
            {
                return new Boolean(Engine.ParameterValueProvider.GetParameterLinkedValue<bool>(varParam.Name, paramName) ?? false);
            }

            if (DataType == typeof(DateTime))
            {
                return new HiSystems.Interpreter.DateTime(Engine.ParameterValueProvider.GetParameterLinkedValue<DateTime>(varParam.Name, paramName) ?? System.DateTime.MinValue);
            }

            throw new NotSupportedException(DataType.ToString());
        }

        #endregion
    }
}
