/*
 * Exposes a non-generic list and an event that signals the list has changed.
 */
using System;
using System.Collections;

namespace Valderel.Core.Forms.Interfaces
{
    public interface IListProvider
    {
        event EventHandler ListChanged;

        IList List { get; }
    }
}
