using System;
using System.Collections.Generic;

namespace Valderel.Core.Utils
{
    /// <summary>
    /// Searches in lists kept sorted by a key.
    /// </summary>
    public static class ListUtils
    {
        /// <summary>
        /// Binary search of the item whose key equals <paramref name="key"/> in a list sorted by that key;
        /// returns null when none matches. A null comparer takes the key type's default comparer.
        /// </summary>
        public static T BinarySearch<T, TKey>(this IList<T> list, TKey key, Func<T, TKey> selector, IComparer<TKey> comparer)
            where T : class
        {
            comparer = comparer ?? Comparer<TKey>.Default;
            int min = 0, max = list.Count - 1;
            while (min <= max)
            {
                int mid = min + (max - min) / 2;
                int comparison = comparer.Compare(selector(list[mid]), key);
                if (comparison == 0)
                {
                    return list[mid];
                }
                if (comparison < 0)
                {
                    min = mid + 1;
                }
                else
                {
                    max = mid - 1;
                }
            }
            return null;
        }
    }
}
