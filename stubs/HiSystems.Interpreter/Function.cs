// Remplaçant de HiSystems.Interpreter (paquet non servi ici) : fonction appelable dans une expression.
using System;
using System.Linq;

namespace HiSystems.Interpreter
{
    /// <summary>Fonction d'expression ; elle reçoit ses arguments non évalués.</summary>
    public abstract class Function
    {
        public abstract string Name { get; }

        public abstract Literal Execute(IConstruct[] arguments);

        protected void EnsureArgumentCountIs(IConstruct[] arguments, int count)
        {
            EnsureArgumentCountIsBetween(arguments, count, count);
        }

        protected void EnsureArgumentCountIsBetween(IConstruct[] arguments, int minimum, int maximum)
        {
            if (arguments.Length < minimum || arguments.Length > maximum)
                throw new ArgumentException(string.Format("{0} : {1} argument(s) attendu(s), {2} reçu(s).", Name, minimum == maximum ? minimum.ToString() : minimum + " à " + maximum, arguments.Length));
        }

        protected void EnsureArgumentCountIsAtLeast(IConstruct[] arguments, int minimum)
        {
            EnsureArgumentCountIsBetween(arguments, minimum, int.MaxValue);
        }

        protected T GetTransformedArgument<T>(IConstruct[] arguments, int index) where T : Literal
        {
            var literal = arguments[index].Transform();
            if (literal is T result)
                return result;
            throw new InvalidCastException(string.Format("{0} : l'argument {1} n'est pas de type {2}.", Name, index, typeof(T).Name));
        }

        protected T[] GetTransformedArgumentArray<T>(IConstruct[] arguments, int index) where T : Literal
        {
            return GetTransformedArgument<Array>(arguments, index).Select(item => item.Transform() as T
                ?? throw new InvalidCastException(string.Format("{0} : le tableau {1} ne contient pas que des {2}.", Name, index, typeof(T).Name))).ToArray();
        }

        /// <summary>Tout littéral se convertit en Text par son texte ; les autres types doivent déjà correspondre.</summary>
        protected T CastArgumentToType<T>(IConstruct argument, int index) where T : Literal
        {
            var literal = argument.Transform();
            if (literal is T result)
                return result;
            if (typeof(T) == typeof(Text))
                return (T)(Literal)new Text(literal.ToString());
            throw new InvalidCastException(string.Format("{0} : l'argument {1} n'est pas de type {2}.", Name, index, typeof(T).Name));
        }
    }
}
