/*
 * Evaluates an expression once for each child parameter provider of the parent engine and returns
 * the results as an array, keeping only children for which every condition expression is true. One
 * child ExpressionEngine is created on first use and then repointed at each child provider in
 * turn, so CreateOrUpdateEngine must run before any parsing. Parsed expressions are cached by
 * their text for the life of the instance.
 */
using Valderel.Core.Expressions.Engine;
using Valderel.Core.Expressions.Provider;
using Valderel.Core.Properties;
using Valderel.Core.Utils;
using HiSystems.Interpreter;
using System.Collections.Generic;
using System.Linq;

namespace Valderel.Core.Expressions.Functions
{
    internal class ChildFunction : Function
    {
        private string _name;
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        #region cache
        private Dictionary<string, IExpression> _expressionCache;
        private Dictionary<string, IExpression> ExpressionCache
        {
            get
            {
                if (_expressionCache == null)
                {
                    _expressionCache = new Dictionary<string, IExpression>();
                }
                return _expressionCache;
            }
        }
        #endregion

        #region propriétés
        private ExpressionEngine ParentEngine
        {
            get;
            set;
        }
        private ExpressionEngine Engine
        {
            get;
            set;
        }
        #endregion

        #region Constructeur
        public ChildFunction(ExpressionEngine parentEngine,string name)
        {
            _name = name;
            ParentEngine = parentEngine;
        }
        #endregion

        #region méthodes

        /// <summary>
        /// The first argument is the expression text; any further arguments are condition texts.
        /// Children come from GetChildProviders called with this function's Name, so the name given
        /// at construction selects the child set. With no children the result is an empty array,
        /// and the child engine is never created.
        /// </summary>
        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsAtLeast(arguments, 1);

            string expressionText = (string)GetTransformedArgument<Text>(arguments, 0);

            List<string> conditions = new List<string>();
            for (int i = 1; i < arguments.Length; i++)
            {
                conditions.Add((string)GetTransformedArgument<Text>(arguments, i));
            }

            List<IConstruct> resultats = new List<IConstruct>();
            foreach(IParameterValueProvider provider in this.ParentEngine.ParameterValueProvider.GetChildProviders(this.Name))
            {
                // on met à jour le provider
                CreateOrUpdateEngine(provider);
                // on vérifie qu'il remplit toutes les conditions
                if (CheckConditions(conditions))
                {
                    // on ajoute le résultat de l'évaluation de l'expression 
                    resultats.Add(GetExpression(expressionText).Evaluate() as IConstruct);
                }
            }

            // on retourne un tableau de résusltats, valeurs évaluées pour chaque enfant ayant vérifié les conditions
            return new Array(resultats.ToArray());
        }

        private void CreateOrUpdateEngine(IParameterValueProvider provider)
        {
            if (this.Engine == null)
            {
                this.Engine = new ExpressionEngine(provider);
            }
            else
            {
                this.Engine.ParameterValueProvider = provider;
            }
        }
        /// <summary>
        /// Stops at the first condition that evaluates false. With no conditions, every child
        /// passes.
        /// </summary>
        private bool CheckConditions(IList<string> conditions)
        {
            foreach (string condition in conditions)
            {
                if (!(GetExpression(condition).EvaluateBoolean()))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Parsing uses the engine that exists when a text is first seen. Later calls with the same
        /// text reuse that parsed expression.
        /// </summary>
        private IExpression GetExpression(string expressionText)
        {
            IExpression expression;
            if (!(ExpressionCache.TryGetValue(expressionText, out expression)))
            {
                expression = this.Engine.Parse(expressionText);
                ExpressionCache.Add(expressionText, expression);
            }
            return expression;
        }
    }
    #endregion
}
