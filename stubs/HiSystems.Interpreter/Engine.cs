// Remplaçant de HiSystems.Interpreter (paquet non servi ici) : analyse d'une expression en éléments évaluables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HiSystems.Interpreter
{
    /// <summary>
    /// Analyse le texte d'une expression : nombres (point décimal), textes entre ' ou ", true/false, variables,
    /// appels Nom(a, b), parenthèses et opérateurs (du moins au plus prioritaire) OR, AND, NOT,
    /// = &lt;&gt; &lt; &gt; &lt;= &gt;=, + - &amp;, * /, moins unaire. Une expression mal formée lève FormatException.
    /// </summary>
    public class Engine
    {
        private readonly Func<string, Function> _getFunction;
        private readonly Func<string, Literal> _getVariable;
        private List<string> _tokens;
        private List<int> _positions;
        private int _index;
        private Expression _expression;

        /// <param name="getFunction">Fonction d'un nom, ou null si inconnue.</param>
        /// <param name="getVariable">Valeur d'une variable, lue à chaque évaluation.</param>
        public Engine(Func<string, Function> getFunction, Func<string, Literal> getVariable)
        {
            _getFunction = getFunction;
            _getVariable = getVariable;
        }

        public Expression Parse(string text)
        {
            Tokenize(text);
            _index = 0;
            _expression = new Expression();
            _expression.Root = ParseBinary(0);
            if (Peek != null)
                throw Error("fin d'expression attendue");
            return _expression;
        }

        private static readonly string[][] Levels =
        {
            new[] { "OR" }, new[] { "AND" }, new[] { "=", "<>", "<", ">", "<=", ">=" }, new[] { "+", "-", "&" }, new[] { "*", "/" }
        };

        private string Peek => _index < _tokens.Count ? _tokens[_index] : null;

        private bool Accept(string token)
        {
            if (Peek == null || !string.Equals(Peek, token, StringComparison.OrdinalIgnoreCase))
                return false;
            _index++;
            return true;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
                throw Error("'" + token + "' attendu");
        }

        private FormatException Error(string message)
        {
            var position = _index < _positions.Count ? _positions[_index] + 1 : _positions.LastOrDefault() + 1;
            return new FormatException(string.Format("Expression mal formée, {0} (position {1}).", message, position));
        }

        private IConstruct ParseBinary(int level)
        {
            if (level == Levels.Length)
                return ParseUnary();
            if (level == 2 && Accept("NOT"))
                return new Operation("NOT", ParseBinary(level), null);
            var left = ParseBinary(level + 1);
            string op;
            while ((op = Levels[level].FirstOrDefault(Accept)) != null)
                left = new Operation(op, left, ParseBinary(level + 1));
            return left;
        }

        private IConstruct ParseUnary()
        {
            if (Accept("-"))
                return new Operation("-", new Number(0), ParseUnary());
            if (Accept("("))
            {
                var inner = ParseBinary(0);
                Expect(")");
                return inner;
            }
            var token = Peek ?? throw Error("valeur attendue");
            if (token[0] == '\'' || token[0] == '"')
            {
                _index++;
                return new Text(token.Substring(1, token.Length - 2));
            }
            if (char.IsDigit(token[0]))
            {
                _index++;
                return new Number(decimal.Parse(token, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));
            }
            if (!char.IsLetter(token[0]) && token[0] != '_')
                throw Error("valeur attendue au lieu de '" + token + "'");
            if (_index + 1 < _tokens.Count && _tokens[_index + 1] == "(")
            {
                var function = _getFunction(token) ?? throw Error("fonction inconnue '" + token + "'");
                _index += 2;
                var arguments = new List<IConstruct>();
                if (!Accept(")"))
                {
                    do arguments.Add(ParseBinary(0)); while (Accept(","));
                    Expect(")");
                }
                _expression.Functions.Add(function.Name);
                return new FunctionCall(function, arguments.ToArray());
            }
            _index++;
            if (string.Equals(token, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(token, "false", StringComparison.OrdinalIgnoreCase))
                return new Boolean(string.Equals(token, "true", StringComparison.OrdinalIgnoreCase));
            _expression.Variables.Add(token);
            return new Variable(token, _getVariable);
        }

        private void Tokenize(string text)
        {
            _tokens = new List<string>();
            _positions = new List<int>();
            for (var i = 0; i < text.Length;)
            {
                var c = text[i];
                var start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '\'' || c == '"')
                {
                    i = text.IndexOf(c, i + 1);
                    if (i < 0)
                    {
                        _index = _positions.Count;
                        _positions.Add(start);
                        throw Error("texte non terminé");
                    }
                    i++;
                }
                else if (char.IsDigit(c))
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                else if (char.IsLetter(c) || c == '_')
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                else if (i + 1 < text.Length && (text.Substring(i, 2) == "<>" || text.Substring(i, 2) == "<=" || text.Substring(i, 2) == ">="))
                    i += 2;
                else
                    i++;
                _tokens.Add(text.Substring(start, i - start));
                _positions.Add(start);
            }
        }
    }

    /// <summary>Expression analysée, avec les noms de variables et de fonctions qu'elle utilise.</summary>
    public class Expression : IConstruct
    {
        internal IConstruct Root { get; set; }

        public ICollection<string> Variables { get; } = new HashSet<string>();

        public ICollection<string> Functions { get; } = new HashSet<string>();

        public Literal Transform() => Root.Transform();
    }

    /// <summary>Appel d'une fonction ; les arguments lui sont passés non évalués.</summary>
    internal class FunctionCall : IConstruct
    {
        private readonly Function _function;
        private readonly IConstruct[] _arguments;

        public FunctionCall(Function function, IConstruct[] arguments)
        {
            _function = function;
            _arguments = arguments;
        }

        public Literal Transform() => _function.Execute(_arguments);
    }

    /// <summary>
    /// Opérateur : + additionne des nombres ou joint des textes, &amp; joint des textes, les comparaisons portent sur
    /// des valeurs de même type, AND et OR n'évaluent le second membre que s'il le faut.
    /// </summary>
    internal class Operation : IConstruct
    {
        private readonly string _operator;
        private readonly IConstruct _left;
        private readonly IConstruct _right;

        public Operation(string op, IConstruct left, IConstruct right)
        {
            _operator = op.ToUpperInvariant();
            _left = left;
            _right = right;
        }

        public Literal Transform()
        {
            var left = _left.Transform();
            switch (_operator)
            {
                case "NOT": return new Boolean(!(bool)As<Boolean>(left));
                case "AND": return new Boolean((bool)As<Boolean>(left) && (bool)As<Boolean>(_right.Transform()));
                case "OR": return new Boolean((bool)As<Boolean>(left) || (bool)As<Boolean>(_right.Transform()));
            }
            var right = _right.Transform();
            switch (_operator)
            {
                case "&": return new Text(left.ToString() + right.ToString());
                case "+": return left is Number && right is Number ? new Number((decimal)(Number)left + (decimal)(Number)right) : (Literal)new Text(left.ToString() + right.ToString());
                case "-": return new Number((decimal)As<Number>(left) - (decimal)As<Number>(right));
                case "*": return new Number((decimal)As<Number>(left) * (decimal)As<Number>(right));
                case "/": return new Number((decimal)As<Number>(left) / (decimal)As<Number>(right));
                case "=": return new Boolean(left.Equals(right));
                case "<>": return new Boolean(!left.Equals(right));
            }
            if (left.GetType() != right.GetType() || !(left.GetValue() is IComparable comparable))
                throw new InvalidCastException(string.Format("Comparaison {0} impossible entre {1} et {2}.", _operator, left.GetType().Name, right.GetType().Name));
            var order = comparable.CompareTo(right.GetValue());
            return new Boolean(_operator == "<" ? order < 0 : _operator == ">" ? order > 0 : _operator == "<=" ? order <= 0 : order >= 0);
        }

        private T As<T>(Literal literal) where T : Literal
        {
            return literal as T ?? throw new InvalidCastException(string.Format("L'opérateur {0} attend un {1}, reçu {2}.", _operator, typeof(T).Name, literal.GetType().Name));
        }
    }
}
