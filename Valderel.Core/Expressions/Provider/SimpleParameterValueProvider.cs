/*
 * Answers parameter lookups from a dictionary passed to the constructor, and optionally keeps a
 * reference to a parent provider. It also holds named groups of child providers. Value lookups
 * throw or return false when a key is missing, while type lookups fall back to string, so callers
 * get different failure behaviour depending on the method they use. Both events accept subscribers
 * but discard them. Registering a child group renames each SimpleParameterValueProvider in it to
 * the group name, so a child's Name reports the group it belongs to.
 */
using System;
using System.Collections.Generic;

namespace Valderel.Core.Expressions.Provider
{
    /// <summary>
    /// Provide already evaluated parameters.
    /// </summary>
    public class SimpleParameterValueProvider : IParameterValueProvider
    {
        public SimpleParameterValueProvider(IDictionary<string, object> variables, IParameterValueProvider parentProvider = null)
        {
            // A fresh GUID string gives each instance a distinct name until AddChildProvider
            // overwrites it with a group name.
            Name = Guid.NewGuid().ToString();
            Variables = variables;
            ParentProvider = parentProvider;
        }
        /// <summary>
        /// Both accessors are empty, so subscribing and unsubscribing succeed but no handler is
        /// ever stored or invoked.
        /// </summary>
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<GetListenersEventArgs> GetListeners
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Only the reference is stored, so later changes the caller makes to the dictionary show
        /// up in every lookup.
        /// </summary>
        IDictionary<string, object> Variables { get; }

        public string Name { get; private set; }

        public IParameterValueProvider ParentProvider { get; }

        public IEnumerable<string> ChildProvidersNames
        {
            get { return ChildProviders.Keys; }
        }

        /// <summary>
        /// Group names are unique keys; registering the same name twice makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        readonly Dictionary<string, IList<IParameterValueProvider>> ChildProviders = new Dictionary<string, IList<IParameterValueProvider>>();


        public void AddChildProvider(string name, IList<IParameterValueProvider> data)
        {
            // Children are renamed before the group is added, so they keep the new name even if
            // Add then throws for a duplicate key; children of other provider types keep their own
            // names.
            foreach (var iPvp in data)
            {
                if (iPvp is SimpleParameterValueProvider spvp)
                {
                    spvp.Name = name;
                }
            }
            ChildProviders.Add(name, data);
        }

        /// <summary>
        /// A key that is present with a null value returns null; only a missing key throws, and the
        /// exception message is the parameter name.
        /// </summary>
        public object GetParameterValue(string parameterName)
        {
            if (Variables.TryGetValue(parameterName, out var result))
                return result;
            throw new KeyNotFoundException(parameterName);
        }

        public object FindParameterValue(string parameterName, string expression)
        {
            return null;
        }

        /// <summary>
        /// Unknown parameters are reported as string. A stored null is also reported as string.
        /// </summary>
        public Type GetParameterType(string parameterName)
        {
            if (Variables.TryGetValue(parameterName, out var result) && result != null)
                return result.GetType();
            return typeof(string);
        }

        /// <summary>
        /// A key stored with a null value returns true with a null value, so only the return value
        /// tells "present but null" apart from "absent".
        /// </summary>
        public bool TryGetParameterValue(string parameterName, out object value)
        {
            if (Variables.TryGetValue(parameterName, out value))
                return true;
            value = null;
            return false;
        }

        /// <summary>
        /// Returns true in every case because GetParameterType falls back to string, so this method
        /// cannot reveal that a name is unknown.
        /// </summary>
        public bool TryGetParameterType(string parameterName, out Type type)
        {
            type = GetParameterType(parameterName);
            return true;
        }

        public T? GetParameterLinkedValue<T>(string parameterName, string propertyName) where T : struct
        {
            throw new NotImplementedException();
        }

        public string GetParameterLinkedValue(string parameterName, string propertyName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs as an iterator, so the lookup happens only when the result is enumerated; an
        /// unknown group name yields an empty sequence instead of throwing.
        /// </summary>
        public IEnumerable<IParameterValueProvider> GetChildProviders(string name)
        {
            if (ChildProviders.TryGetValue(name, out var iList))
            {
                foreach (var iParameterValueProvider in iList)
                {
                    yield return iParameterValueProvider;
                }
            }
        }

        public IParameterValueProvider GetParentProvider(string name)
        {
            throw new KeyNotFoundException(name);
        }
    }
}
