/*
 * Exposes one DataRow to the expression engine as a parameter provider. Each column name reads
 * that row's value, and "Visible" reads its visibility flag. Values never change, so both events
 * accept and discard handlers and are never raised. The provider has no children, and its name is
 * the owning array's Name.
 */
using Valderel.Core.Expressions.Provider;
using Valderel.Core.Utils;
using System;
using System.Collections.Generic;

namespace Valderel.Core.Arrays
{
    public class DataRowParameterValueProvider : IParameterValueProvider
    {
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged
        {
            add
            {
                // this provider cannot find any ParameterValueChanged events (value cannot change)
            }
            remove
            {
                // this provider cannot find any ParameterValueChanged events (value cannot change)
            }
        }

        public event EventHandler<GetListenersEventArgs> GetListeners
        {
            add
            {
                // this provider cannot find any ParameterValueChanged events (value cannot change)
            }
            remove
            {
                // this provider cannot find any ParameterValueChanged events (value cannot change)
            }
        }

        private DataRow DataRow { get; set; }
        public string Name { get { return DataRow.Array.Name; } }
        /// <summary>
        /// Stored from the constructor; no lookup here uses it.
        /// </summary>
        public IParameterValueProvider ParentProvider { get; private set; }
        public IEnumerable<string> ChildProvidersNames
        {
            get
            {
                yield break;
            }
        }

        public DataRowParameterValueProvider(DataRow dataRow, IParameterValueProvider parentProvider)
        {
            DataRow = dataRow;
            ParentProvider = parentProvider;
        }

        /// <summary>
        /// Column names are searched before "Visible", so a column named Visible shadows the row
        /// flag. A name matching neither throws KeyNotFoundException.
        /// </summary>
        public object GetParameterValue(string parameterName)
        {
            if (DataRow.Array != null)
            {
                foreach (DataColumn column in DataRow.Array.Columns)
                {
                    if (StringUtils.Equals(column.Name, parameterName))
                    {
                        return DataRow.Values[column.Index];
                    }
                }
            }
            if (StringUtils.Equals(parameterName, "Visible"))
            {
                return DataRow.Visible;
            }
            throw new KeyNotFoundException(parameterName);
        }

        public object FindParameterValue(string parameterName, string expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports string for every name, known or not, so TryGetParameterType always succeeds.
        /// </summary>
        public Type GetParameterType(string parameterName)
        {
            return typeof(string);
        }

        /// <summary>
        /// Uses the same lookup order as GetParameterValue, but returns false with a null value
        /// instead of throwing. A column whose index lies past the row's values still counts as
        /// found and gives null.
        /// </summary>
        public bool TryGetParameterValue(string parameterName, out object value)
        {
            if (DataRow.Array != null)
            {
                foreach (DataColumn column in DataRow.Array.Columns)
                {
                    if (StringUtils.Equals(column.Name, parameterName))
                    {
                        value = column.Index < DataRow.Values.Length ? DataRow.Values[column.Index] : null;
                        return true;
                    }
                }
            }
            if (StringUtils.Equals(parameterName, "Visible"))
            {
                value = DataRow.Visible;
                return true;
            }
            value = null;
            return false;
        }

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
        /// Yields nothing, as ChildProvidersNames does.
        /// </summary>
        public IEnumerable<IParameterValueProvider> GetChildProviders(string name)
        {
            // Do not expect any child provider
            yield break;
        }

        /// <summary>
        /// Always throws KeyNotFoundException with the given name; lookup of a parent by name is
        /// not supported here.
        /// </summary>
        public IParameterValueProvider GetParentProvider(string name)
        {
            throw new KeyNotFoundException(name);
        }
    }
}
