// Remplaçant de HiSystems.Interpreter (paquet non servi ici) : éléments d'une expression et valeurs littérales.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HiSystems.Interpreter
{
    /// <summary>Élément d'une expression, qui se réduit à une valeur littérale.</summary>
    public interface IConstruct
    {
        Literal Transform();
    }

    /// <summary>Valeur littérale ; deux littéraux sont égaux s'ils sont du même type et de même valeur.</summary>
    public abstract class Literal : IConstruct
    {
        public Literal Transform()
        {
            return this;
        }

        public abstract object GetValue();

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == GetType() && Equals(GetValue(), ((Literal)obj).GetValue());
        }

        public override int GetHashCode()
        {
            return GetValue()?.GetHashCode() ?? 0;
        }
    }

    /// <summary>Nombre décimal.</summary>
    public class Number : Literal
    {
        private readonly decimal _value;

        public Number(decimal value)
        {
            _value = value;
        }

        public override object GetValue() => _value;

        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);

        public static explicit operator decimal(Number number) => number._value;
    }

    /// <summary>Texte.</summary>
    public class Text : Literal
    {
        private readonly string _value;

        public Text(string value)
        {
            _value = value;
        }

        public override object GetValue() => _value;

        public override string ToString() => _value;

        public static explicit operator string(Text text) => text._value;
    }

    /// <summary>Booléen.</summary>
    public class Boolean : Literal
    {
        private readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        public override object GetValue() => _value;

        public override string ToString() => _value ? "true" : "false";

        public static explicit operator bool(Boolean boolean) => boolean._value;
    }

    /// <summary>Date et heure ; son texte est au format XML, relu tel quel par ToDate.</summary>
    public class DateTime : Literal
    {
        private readonly System.DateTime _value;

        public DateTime(System.DateTime value)
        {
            _value = value;
        }

        public override object GetValue() => _value;

        public override string ToString() => _value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        public static explicit operator System.DateTime(DateTime dateTime) => dateTime._value;
    }

    /// <summary>Tableau d'éléments ; sa valeur est le tableau des valeurs de ses éléments.</summary>
    public class Array : Literal, IEnumerable<IConstruct>
    {
        private readonly IConstruct[] _items;

        public Array(IConstruct[] items)
        {
            _items = items;
        }

        public override object GetValue() => _items.Select(i => i.Transform().GetValue()).ToArray();

        public override bool Equals(object obj) => obj is Array array && _items.Select(i => i.Transform()).SequenceEqual(array._items.Select(i => i.Transform()));

        public override int GetHashCode() => _items.Length;

        public IEnumerator<IConstruct> GetEnumerator() => ((IEnumerable<IConstruct>)_items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Variable nommée ; sa valeur est lue à chaque évaluation.</summary>
    public class Variable : IConstruct
    {
        private readonly System.Func<string, Literal> _getValue;

        public Variable(string name, System.Func<string, Literal> getValue)
        {
            Name = name;
            _getValue = getValue;
        }

        public string Name { get; }

        public Literal Transform() => _getValue(Name);
    }
}
