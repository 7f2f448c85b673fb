/*
 * Declares a contract for objects that carry a readable and writable string ID.
 */
using System;

namespace Demat.Business.WebService.Object
{
    interface IRemoteObjectBase
    {
        string ID { get; set; }
    }
}
