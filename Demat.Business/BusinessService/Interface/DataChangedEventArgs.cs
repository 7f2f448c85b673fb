using Valderel.Core.BusinessObject;
using System;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Event args to indicate data has been changed in the database.
    /// </summary>
    public class DataChangedEventArgs<T> : EventArgs where T : IBusinessObject
    {
        /// <summary>
        /// Each array holds the items of one kind of change; the constructor stores whatever it is
        /// given, including null, without copying.
        /// </summary>
        public T[] AddedItems { get; private set; }
        public T[] ModifiedItems { get; private set; }
        public T[] DeletedItems { get; private set; }

        /// <summary>
        /// Internal, so only this assembly can raise a data change.
        /// </summary>
        internal DataChangedEventArgs(T[] addedItems, T[] modifiedItems, T[] deletedItems)
        {
            AddedItems = addedItems;
            ModifiedItems = modifiedItems;
            DeletedItems = deletedItems;
        }
    }
}
