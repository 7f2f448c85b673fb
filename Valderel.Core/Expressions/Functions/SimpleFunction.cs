/*
 * Wraps a delegate as an expression function under a given name; the delegate either takes no
 * parameters or takes one text argument. Execute checks which kind of delegate was stored,
 * enforces the matching argument count and calls it. It then converts the returned object into a
 * Text, Boolean, DateTime or Number literal.
 */
using System;
using HiSystems.Interpreter;
using Boolean = HiSystems.Interpreter.Boolean;
using DateTime = HiSystems.Interpreter.DateTime;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements a Function object that either calls a function with zero arguments or a function with only one string argument.
    /// </summary>
    internal class SimpleFunction : Function
    {
        private string _name;

        public override string Name
        {
            get
            {
                return _name;
            }
        }

        #region Delegate Function

        /// <summary>
        /// Held as object so both delegate kinds fit; Execute tells them apart by type test.
        /// </summary>
        private object InternalFunction { get; }

        #endregion

        #region Constructors

        public SimpleFunction(string name, Func<object> function)
        {
            _name = name;
            InternalFunction = function;
        }

        public SimpleFunction(string name, Func<string, object> function)
        {
            _name = name;
            InternalFunction = function;
        }

        #endregion

        #region Function Implementation

        public override Literal Execute(IConstruct[] arguments)
        {
            object result = null;

            Func<object> parameterlessFunction;
            if ((parameterlessFunction = InternalFunction as Func<object>) != null)
            {
                EnsureArgumentCountIs(arguments, 0);
                result = parameterlessFunction.Invoke();
            }
            else
            {
                Func<string, object> parameterizedFunction;
                if ((parameterizedFunction = InternalFunction as Func<string, object>) != null)
                {
                    EnsureArgumentCountIs(arguments, 1);
                    result = parameterizedFunction.Invoke((String)GetTransformedArgument<Text>(arguments, 0));
                }
                else
                {
                    throw new NotSupportedException();
                }
            }

            // Types are tested in order, and anything else goes through Convert.ToDecimal. A
            // returned int 5 becomes Number 5, and a null result, even from a string-returning
            // delegate, fails the string test and becomes 0. A type with no decimal conversion
            // throws InvalidCastException.
            if (result is string)
            {
                return new Text((String)result);
            }

            if (result is bool)
            {
                return new Boolean((bool)result);
            }

            if (result is System.DateTime)
             {
                return new DateTime((System.DateTime)result);
            }

            return new Number(Convert.ToDecimal(result));
        }

        #endregion
    }
}
