using System;

namespace Valderel.Core.Utils
{
    /// <summary>
    /// Extensions available on any object.
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// Runs the action on the object and gives the object back, so that it can be set up inline.
        /// </summary>
        public static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }
}
