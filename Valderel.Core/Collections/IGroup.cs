/*
 * A keyed, captioned group of items that can be used as a typed or untyped list, compared and
 * equated with other groups, and can report being an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valderel.Core.Collections
{
    public interface IGroup<T> : IList<T>, IGroup, IEquatable<IGroup<T>>, IComparable<IGroup<T>>
    {
        int Count { get; }
    }

    public interface IGroup : IList, IEquatable<IGroup>, IComparable<IGroup>, IEmptyList
    {
        string Key { get; }
        string Caption { get; set; }
        int Count { get; }
    }

    public interface IEmptyList
    {
        bool IsEmptyList { get; }
    }
}
