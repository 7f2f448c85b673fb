using System;
using System.Collections.Generic;
using Demat.Business.WebService.Service.Implementation;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Converts server objects of type RT into local objects of type T.
    /// </summary>
    public interface IRemoteObjectConverter<RT, T>
    {
        /// <summary>
        /// Updates the given local list in place from the remote list instead of returning a new
        /// list.
        /// </summary>
        void UpdateLocalObjects(IList<T> localObjects, IList<RT> remoteObjects);
    }
}
