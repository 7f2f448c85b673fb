using System;
using System.Collections;
using System.Collections.Generic;

namespace Valderel.Core.Collections
{
    /// <summary>
    /// List of groups, as returned by the group builders.
    /// </summary>
    public interface IGroupList<T> : IList<IGroup<T>>
    {
    }

    public class GroupList<T> : List<IGroup<T>>, IGroupList<T>
    {
    }

    /// <summary>
    /// Empty group standing for one letter of the alphabet, so that every letter appears in an
    /// alphabetical list even when no item starts with it.
    /// </summary>
    public class EmptyAlphaKeyGroup<T> : List<T>, IGroup<T>
    {
        private const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public static IEnumerable<IGroup<T>> TypedEmptyGroups
        {
            get
            {
                foreach (var letter in Letters)
                {
                    yield return new EmptyAlphaKeyGroup<T> { Key = letter.ToString(), Caption = letter.ToString() };
                }
            }
        }

        public string Key { get; private set; }

        public string Caption { get; set; }

        public bool IsEmptyList => true;

        /// <summary>
        /// Groups are compared by Key ignoring case, as SqliteGroup does.
        /// </summary>
        public bool Equals(IGroup other)
        {
            return other != null && string.Equals(Key, other.Key, StringComparison.OrdinalIgnoreCase);
        }

        public bool Equals(IGroup<T> other)
        {
            return Equals(other as IGroup);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IGroup);
        }

        /// <summary>
        /// Constant, as SqliteGroup's, so hashed comparisons fall back to Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public int CompareTo(IGroup other)
        {
            return Key.CompareTo(other.Key);
        }

        public int CompareTo(IGroup<T> other)
        {
            return CompareTo(other as IGroup);
        }
    }
}
