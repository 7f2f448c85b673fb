/*
 * Looks up a value of a named parameter through the engine's parameter value provider and returns
 * it as an interpreter literal. The first argument must be a variable construct and is used only
 * for its name; the second is the text value to search for. FindParameterValue supplies the value,
 * and GetParameterType decides which literal type to build. The function name is given at
 * construction, so this class can be registered under different names.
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
    /// Implements the FindValue Function
    /// </summary>
    internal class FindValueFunction : Function
    {
        private string _name;

        #region Expression Engine Dependency

        private ExpressionEngine Engine { get; set; }

        #endregion

        #region Constructor

        public FindValueFunction(ExpressionEngine engine, string name)
        {
            Engine = engine;
            _name = name;
        }

        #endregion

        #region Function Implementation

        public override string Name
        {
            get { return _name; }
        }

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIs(arguments, 2);

            // The first argument is taken as written rather than transformed, so only its variable
            // name reaches the provider; any other construct, such as a literal, is rejected.
            var varParam = arguments[0] as Variable;

            if (varParam == null)
            {
                throw new BusinessException(
                    string.Format(Resources.VariableArgumentRequired, 0), null, true);
            }

            var valueToFind = (String)GetTransformedArgument<Text>(arguments, 1);

            var parameterValue = Engine.ParameterValueProvider.FindParameterValue(varParam.Name, valueToFind);
            var parameterType = Engine.ParameterValueProvider.GetParameterType(varParam.Name);

            // Each supported type maps to one literal. A value that is null, or not boxed as that
            // exact type, falls back to "", 0, false or DateTime.MinValue, so a boxed long for an
            // int parameter yields 0.
            if (parameterType == typeof(string))
            {
                return new Text(parameterValue as String ?? "");
            }

            if (parameterType == typeof(int))
            {
                var typedParameterValue = parameterValue as int?;
                return new Number(typedParameterValue ?? 0);
            }

            if (parameterType == typeof(decimal))
            {
                var typedParameterValue = parameterValue as decimal?;
                return new Number(typedParameterValue ?? 0);
            }

            if (parameterType == typeof(bool))
            {
                var typedParameterValue = parameterValue as bool?;
                return new Boolean(typedParameterValue ?? false);
            }

            if (parameterType == typeof(DateTime))
            {
                var typedParameterValue = parameterValue as DateTime?;
                return new HiSystems.Interpreter.DateTime(typedParameterValue ?? System.DateTime.MinValue);
            }

            // Any other declared type, such as long, is rejected with the type name as the
            // message.
            throw new NotSupportedException(parameterType.ToString());
        }

        #endregion
    }
}
