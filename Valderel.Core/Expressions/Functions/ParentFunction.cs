/*
 * Evaluates an expression against a parent of the current engine's parameter provider and returns
 * the result. With one argument the default ParentProvider is used; with two, the first text is a
 * prefix passed to GetParentProvider. One ExpressionEngine is kept per prefix, and parsed
 * expressions are cached per prefix and expression text. Repeated calls therefore reuse both and
 * only swap in the provider for the current context.
 */
using System;
using System.Collections.Generic;
using HiSystems.Interpreter;
using Valderel.Core.Expressions.Engine;
using Valderel.Core.Expressions.Provider;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Implements the Parent function.
    /// </summary>
    internal class ParentFunction : Function
    {
        private Dictionary<string, IExpression> _expressionCache;

        public override string Name
        {
            get { return "Parent"; }
        }

        #region Expression Engine Dependency

        private IParameterValueProvider Provider
        {
            get { return Engine.ParameterValueProvider; }
        }

        private ExpressionEngine Engine { get; set; }

        private Dictionary<string, IExpression> ExpressionCache
        {
            get { return _expressionCache ?? (_expressionCache = new Dictionary<string, IExpression>()); }
        }

        /// <summary>
        /// Keyed by prefix ignoring case, while ExpressionCache keys are case-sensitive, so the
        /// prefixes "A" and "a" share one engine but get separate parsed expressions.
        /// </summary>
        private Dictionary<string, ExpressionEngine> Engines { get; } = new Dictionary<string, ExpressionEngine>(StringComparer.OrdinalIgnoreCase); 

        #endregion

        #region Constructor

        public ParentFunction(ExpressionEngine engine)
        {
            Engine = engine;
        }

        #endregion

        #region Function Implementation

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 1, 2);

            var prefix = "";
            String obtainExpression = null;
            if (arguments.Length == 1)
            {
                obtainExpression = (String)GetTransformedArgument<Text>(arguments, 0);
            }
            else
            {
                prefix = (String)GetTransformedArgument<Text>(arguments, 0);
                obtainExpression = (String)GetTransformedArgument<Text>(arguments, 1);
            }

            // The dot keeps the same expression text under different prefixes apart, for example
            // ".Total" and "Order.Total".
            var exprCacheKey = prefix + "." + obtainExpression;

            var provider = prefix == "" ? Provider.ParentProvider : Provider.GetParentProvider(prefix);

            ExpressionEngine engine;
            if (Engines.TryGetValue(prefix, out engine) == false)
            {
                engine = new ExpressionEngine(provider);
                Engines.Add(prefix, engine);
            }
            else
            {
                // Reassigning the provider on every call lets the reused engine follow whatever
                // parent the current provider has now.
                engine.ParameterValueProvider = provider;
            }

            IExpression expression;
            if (!ExpressionCache.TryGetValue(exprCacheKey, out expression))
            {
                expression = engine.Parse(obtainExpression);
                ExpressionCache.Add(exprCacheKey, expression);
            }

            // A result that is not a Literal becomes null.
            return expression.Evaluate() as Literal;
        }

        #endregion
    }
}
