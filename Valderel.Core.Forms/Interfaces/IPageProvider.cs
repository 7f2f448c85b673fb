/*
 * Contract for paged navigation: a settable current index, a page count, step methods and an
 * index-change event.
 */
using System;

namespace Valderel.Core.Forms.Interfaces
{
    public interface IPageProvider
    {
        event EventHandler CurrentIndexChanged;

        void MoveNext();
        void MovePrevious();


        int CurrentIndex { get; set; }
        int PageCount { get; }
    }

}
