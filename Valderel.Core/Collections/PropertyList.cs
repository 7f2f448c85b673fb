using System;
using System.Collections.Generic;

namespace Valderel.Core.Collections
{
    /// <summary>
    /// A named value read from or written to property XML, with an optional caption.
    /// </summary>
    public class Property
    {
        public Property(string key, object value, bool isVisible) : this(key, null, value, isVisible)
        {
        }

        public Property(string key, string caption, object value, bool isVisible)
        {
            Key = key;
            Caption = caption;
            Value = value;
            IsVisible = isVisible;
        }

        public string Key { get; }

        public string Caption { get; }

        public object Value { get; }

        public bool IsVisible { get; }

        /// <summary>
        /// True when the property carries on the previous one, without a header of its own.
        /// </summary>
        public bool IsContinuation { get; set; }

        public T GetValue<T>()
        {
            return Value is T ? (T)Value : default(T);
        }
    }

    /// <summary>
    /// Ordered list of properties.
    /// </summary>
    public class PropertyList : List<Property>
    {
        public void Add(string key, object value, bool isVisible)
        {
            Add(new Property(key, value, isVisible));
        }

        /// <summary>
        /// Adds the property only when its value is not null.
        /// </summary>
        public void AddNotNull(string key, object value, bool isVisible)
        {
            AddNotNull(key, null, value, isVisible);
        }

        public void AddNotNull(string key, string caption, object value, bool isVisible)
        {
            if (value != null)
            {
                Add(new Property(key, caption, value, isVisible));
            }
        }
    }
}
