/*
 * Declares a single event that an implementer raises when it gains focus.
 */
using System;

namespace Valderel.Core.Forms.Interfaces
{
    public interface IFocusContainer
    {
        event EventHandler<EventArgs> GotFocus;
    }
}
