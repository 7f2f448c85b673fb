/*
 * A named source of parameter values for expressions, forming a tree through a parent and named
 * children. Values can be read directly or tried without throwing, and changes are announced
 * through ParameterValueChanged.
 */
using System;
using System.Collections.Generic;

namespace Valderel.Core.Expressions.Provider
{
    public interface IParameterValueProvider
    {
        string Name { get; }
        IParameterValueProvider ParentProvider { get; }

        event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;
        event EventHandler<GetListenersEventArgs> GetListeners;

        object GetParameterValue(string parameterName);
        object FindParameterValue(string parameterName, string expression);
        Type GetParameterType(string parameterName);

        /// <summary>
        /// The Try forms report a missing name through false instead of throwing, as the DataRow
        /// provider does.
        /// </summary>
        bool TryGetParameterValue(string parameterName, out object value);
        bool TryGetParameterType(string parameterName, out Type type);

        T? GetParameterLinkedValue<T>(string parameterName, string propertyName) where T : struct;
        string GetParameterLinkedValue(string parameterName, string propertyName);

        IEnumerable<string> ChildProvidersNames { get; }
        IEnumerable<IParameterValueProvider> GetChildProviders(string name);
        IParameterValueProvider GetParentProvider(string name);
    }
}
