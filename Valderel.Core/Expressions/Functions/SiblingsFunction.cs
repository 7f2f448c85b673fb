/*
 * Collects the value of one expression from each sibling of the current parameter provider that
 * passes every condition, and returns the values as an array. Siblings are the parent's child
 * providers for the current provider's name, minus the current provider itself. A single
 * SiblingsEngine is pointed at each sibling in turn. Parsed expressions are cached by text, so the
 * obtain expression and the conditions are parsed once and reused for all siblings.
 */
using System;
using System.Collections.Generic;
using HiSystems.Interpreter;
using Valderel.Core.Expressions.Engine;
using Valderel.Core.Expressions.Provider;
using Array = HiSystems.Interpreter.Array;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Siblings function.
    /// </summary>
    internal class SiblingsFunction : Function
    {
        private Dictionary<string, IExpression> _expressionCache;

        #region Function Implementation

        public override string Name
        {
            get { return "Siblings"; }
        }

        #endregion

        #region Expression Engine Dependency

        private ExpressionEngine Engine { get; }

        private ExpressionEngine SiblingsEngine { get; set; }

        private Dictionary<string, IExpression> ExpressionCache
        {
            get { return _expressionCache ?? (_expressionCache = new Dictionary<string, IExpression>()); }
        }

        #endregion

        #region Constructor

        public SiblingsFunction(ExpressionEngine engine)
        {
            Engine = engine;
        }

        #endregion

        #region Function Implementation

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsAtLeast(arguments, 1);

            var obtainExpression = (String)GetTransformedArgument<Text>(arguments, 0);

            // Variables are kept unevaluated so CheckConditions can read their names; every other
            // extra argument is evaluated to text and later treated as a boolean expression.
            var conditions = new List<IConstruct>();
            for (var i = 1; i < arguments.Length; i++)
            {
                if (arguments[i] is Variable)
                {
                    conditions.Add(arguments[i]);
                }
                else
                {
                    conditions.Add((IConstruct)GetTransformedArgument<Text>(arguments, i));
                }
            }

            var results = new List<IConstruct>();
            foreach (var siblingProvider in Engine.ParameterValueProvider.ParentProvider.GetChildProviders(Engine.ParameterValueProvider.Name))
            {
                // Interface == compares references, so only the provider instance of the current
                // context is skipped.
                if (siblingProvider == Engine.ParameterValueProvider)
                {
                    continue;
                }

                // The engine must point at this sibling before any condition or expression is
                // evaluated, since both go through SiblingsEngine.
                CreateOrUpdateSiblingsEngine(siblingProvider);

                if (CheckConditions(conditions))
                {
                    results.Add(GetSiblingsExpression(obtainExpression).Evaluate() as IConstruct);
                }
            }

            // With no matching siblings the array is empty; with no conditions, every other
            // sibling contributes one value.
            return new Array(results.ToArray());
        }

        #endregion

        private void CreateOrUpdateSiblingsEngine(IParameterValueProvider provider)
        {
            if (SiblingsEngine == null)
            {
                SiblingsEngine = new ExpressionEngine(provider);
            }
            else
            {
                SiblingsEngine.ParameterValueProvider = provider;
            }
        }

        /// <summary>
        /// Returns false at the first failing condition, and true when all pass or the list is
        /// empty. A variable condition matches when the sibling's value of the same name equals the
        /// current one, so Siblings("Amount", Category) keeps siblings whose Category equals this
        /// one's.
        /// </summary>
        private bool CheckConditions(IList<IConstruct> conditions)
        {
            foreach (var condition in conditions)
            {
                Variable variable;
                if ((variable = condition as Variable) != null)
                {
                    // Both sides are compared as literals, after the same conversion, so equal
                    // values match even when they are distinct instances or boxed types.
                    if (!object.Equals(variable.Transform(), GetSiblingsExpression(variable.Name).Evaluate()))
                    {
                        return false;
                    }
                }
                else
                {
                    Text text;
                    if ((text = condition as Text) != null)
                    {
                        if (GetSiblingsExpression((string)text).EvaluateBoolean() == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Parses text with SiblingsEngine on first use and reuses the result afterwards, so
        /// CreateOrUpdateSiblingsEngine must have run first. The cache is keyed by text alone and
        /// is shared by all siblings.
        /// </summary>
        private IExpression GetSiblingsExpression(string expressionText)
        {
            IExpression expression;
            if (!ExpressionCache.TryGetValue(expressionText, out expression))
            {
                expression = SiblingsEngine.Parse(expressionText);
                ExpressionCache.Add(expressionText, expression);
            }

            return expression;
        }
    }
}
