/*
 * A value computed from an expression, exposed both untyped and typed. It lists its variables,
 * raises ValueChanged and can be recomputed through UpdateValue. It also tells whether a given
 * variable or child provider is referenced.
 */
using System;
using System.Collections.Generic;

namespace Valderel.Core.Expressions.DynamicValue
{
    public interface IDynamicValue<out T> : IDynamicValue
    {
        new T Value { get; }
    }

    public interface IDynamicValue
    {
        IEnumerable<string> Variables { get; }

        event EventHandler<EventArgs> ValueChanged;

        string ExpressionText { get; }
        object Value { get; }
        bool IsConstant { get; }

        void UpdateValue();
        bool IsChildProviderCalled(string name);
        bool IsChildProviderCalled();
        bool IsVariableCalled(string name);
    }
}
