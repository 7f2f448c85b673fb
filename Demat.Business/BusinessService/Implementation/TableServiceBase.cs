/*
 * Generic table service that maps a caller-facing type IT onto a stored row type RT and hands
 * every read and write to the DataService.Instance singleton, building its SQL text from RT's
 * class name. Saves and deletes record the affected items in three lists (added, modified,
 * deleted). Outside a transaction each call creates fresh lists, writes, then raises DataChanged
 * and clears the lists. Between BeginTransaction and CommitTransaction the lists keep growing
 * across calls, and one event fires at commit, while RollbackTransaction discards them.
 * BeginTransaction must be paired with CommitTransaction or RollbackTransaction, and a second
 * BeginTransaction throws.
 */
using Demat.Business.BusinessService.Interface;
using Demat.Business.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.BusinessObject;
using Valderel.Core.Dao;
using Valderel.Core.Collections;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// IT is the type callers work with, and RT is the concrete stored type; RT must implement IT
    /// and have a parameterless constructor so CreateObject and the queries can instantiate it.
    /// </summary>
    internal abstract class TableServiceBase<IT, RT> : ITableService<IT> where IT : IBusinessObject where RT : IT, new()
    {
        #region Propriétés
        public string TableName
        {
            // Every SQL string in this class uses this name, so the table queried is whatever RT's
            // class is called.
            get { return typeof(RT).Name; }
        }
        #endregion
        #region Events
        public event EventHandler<DataChangedEventArgs<IT>> DataChanged;
        #endregion
        #region Fields
        /// <summary>
        /// While set, save and delete calls add to the existing lists instead of recreating them,
        /// and raise no event.
        /// </summary>
        private bool InTransaction { get; set; }
        /// <summary>
        /// These lists are null except during a save or delete call or an open transaction, because
        /// RaiseDataChangedEvent sets them back to null.
        /// </summary>
        private IList<IT> AddedItems { get; set; }
        private IList<IT> ModifiedItems { get; set; }
        private IList<IT> DeletedItems { get; set; }
        #endregion
        #region Méthodes
        public virtual IT CreateObject()
        {
            return new RT();
        }

        public async Task<bool> IsUpTodateAsync()
        {
            IList<RT> list = await DataService.Instance.QueryAsync<RT>("SELECT * FROM " + this.TableName + " LIMIT 1").ConfigureAwait(continueOnCapturedContext: false);
            bool result;
            if (list != null && list.Count > 0)
            {
                // Only the first row the query returns is checked, and only its date part is
                // compared with today's local date; an empty table or null result gives false.
                result = (list[0].LastUpdateDate.Date == DateTime.Now.Date);
            }
            else
            {
                result = false;
            }
            return result;
        }

        public Task<int> GetCountAsync()
        {
            return DataService.Instance.GetItemCountAsync<RT>(null);
        }

        public virtual async Task<IList<IT>> GetItemsByIDAsync(IList<int> ids)
        {
            IList<IT> items;
            // A null or empty list returns an empty result without querying; for ids 3 and 7 the
            // query reads "SELECT * FROM <RT name> WHERE ID IN (3,7)".
            if (ids != null && ids.Count != 0)
            {
                string listID = string.Join(",", ids);
                string queryString = string.Format("SELECT * FROM {0} WHERE ID IN ({1})", this.TableName, listID);
                var list = await DataService.Instance.QueryAsync<RT>(queryString).ConfigureAwait(continueOnCapturedContext: false);
                items = list.Cast<IT>().ToList();
            }
            else
            {
                items = new List<IT>();
            }
            return items;
        }

        public virtual async Task<IT> GetByIDAsync(int id)
        {
            var item = await DataService.Instance.GetItemAsync<RT>(id).ConfigureAwait(continueOnCapturedContext: false);
            return item;
        }

        public virtual IT GetByID(int id)
        {
            return DataService.Instance.GetItem<RT>(id);
        }

        public async Task<IList<IT>> GetAsync()
        {
            var catalog = await DataService.Instance.GetItemsAsync<RT, string>().ConfigureAwait(continueOnCapturedContext: false);
            // Unlike the other list methods, which cast into a new List, this result is wrapped as
            // ReadOnlyList<IT, RT>.
            IList<IT> result = new ReadOnlyList<IT, RT>(catalog);
            return result;
        }

        public virtual async Task<IList<IT>> GetRecentsItemsAsync()
        {
            // Returns at most three rows, most recently updated first.
            string queryString = string.Format("SELECT * FROM {0} ORDER BY LastUpdateDate DESC LIMIT 3", this.TableName);
            var items = await DataService.Instance.QueryAsync<RT>(queryString).ConfigureAwait(continueOnCapturedContext: false);
            IList<IT> result = items.Cast<IT>().ToList<IT>();
            return result;
        }

        public async Task SaveAsync(IT item)
        {
            if (!InTransaction)
            {
                CreateModificationLists();
            }
            // An ID of zero or less marks a new item, and a positive ID marks an existing one;
            // items are classified before the write happens.
            if (item.ID <= 0)
            {
                AddedItems.Add(item);
            }
            else
            {
                ModifiedItems.Add(item);
            }
            // The cast throws InvalidCastException if the item is an IT implementation other than
            // RT.
            await DataService.Instance.SaveItemAsync((RT)item);
            // Outside a transaction the event fires right after this single write and then clears
            // the lists.
            if (!InTransaction)
            {
                OnAfterSave();
            }
        }

        public async Task SaveAsync(IEnumerable<IT> items)
        {
            if (!InTransaction)
            {
                CreateModificationLists();
            }
            foreach (IT item in items)
            {
                if (item.ID <= 0)
                {
                    AddedItems.Add(item);
                }
                else
                {
                    ModifiedItems.Add(item);
                }
            }
            // All items are written in one call after each has been classified.
            await DataService.Instance.SaveItemsAsync<RT>(items.Cast<RT>());
            if (!InTransaction)
            {
                OnAfterSave();
            }
        }

        public Task ClearAsync()
        {
            // Clearing, like the two delete-by-ID methods, records nothing and raises no
            // DataChanged event.
            return DataService.Instance.ClearTableAsync<RT>();
        }

        public async Task DeleteByIDAsync(int idItem)
        {
            // The ?1 placeholder is bound to idItem.
            await DataService.Instance.ExecuteScalarAsync<RT>("DELETE FROM " + this.TableName + " WHERE ID = ?1", new object[]
            {
                idItem
            }).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task DeleteItemsByIDAsync(IList<int> idItems)
        {
            await DataService.Instance.DeleteItemsByIDAsync<RT>(idItems);
        }

        public async Task DeleteAsync(IEnumerable<IT> items)
        {
            if (!InTransaction)
            {
                this.CreateModificationLists();
            }
            foreach (IT item in items)
            {
                // Deleted items are recorded before the delete call, so a failing call leaves them
                // in the lists.
                this.DeletedItems.Add(item);
            }
            await DataService.Instance.DeleteItemsAsync<RT>(items.Cast<RT>());
            if (!this.InTransaction)
            {
                this.OnAfterSave();
            }
        }

        public void BeginTransaction()
        {
            if (this.InTransaction)
            {
                // Nested transactions are refused before anything is sent to the data service.
                throw new InvalidOperationException(BusinessResources.TransactionOpened);
            }
            this.InTransaction = true;
            this.CreateModificationLists();
            DataService.Instance.BeginTransaction();
        }

        public void CommitTransaction()
        {
            this.InTransaction = false;
            DataService.Instance.CommitTransaction();
            // The event fires only if some save or delete was recorded during the transaction.
            if (this.AddedItems.Count > 0 || this.ModifiedItems.Count > 0 || this.DeletedItems.Count > 0)
            {
                this.OnAfterSave();
            }
        }

        public void RollbackTransaction()
        {
            this.InTransaction = false;
            // Recorded items are dropped, so no DataChanged event reports the abandoned changes.
            this.ResetModificationLists();
            DataService.Instance.RollbackTransaction();
        }

        /// <summary>
        /// An override that skips the base call raises no event and leaves the lists uncleared.
        /// </summary>
        protected virtual void OnAfterSave()
        {
            this.RaiseDataChangedEvent();
        }

        protected void RaiseDataChangedEvent()
        {
            if (this.DataChanged != null)
            {
                // Null lists become empty arrays, and the arrays let handlers keep their contents
                // after the lists are reset below.
                IT[] addedArray = (this.AddedItems != null) ? this.AddedItems.ToArray<IT>() : new IT[0];
                IT[] modifiedArray = (this.ModifiedItems != null) ? this.ModifiedItems.ToArray<IT>() : new IT[0];
                IT[] deletedArray = (this.DeletedItems != null) ? this.DeletedItems.ToArray<IT>() : new IT[0];
                DataChangedEventArgs<IT> dataChangedEventArgs = new DataChangedEventArgs<IT>(addedArray, modifiedArray, deletedArray);
                this.DataChanged(this, dataChangedEventArgs);
            }
            // The lists are reset even when no handler is attached.
            this.ResetModificationLists();
        }

        private void CreateModificationLists()
        {
            this.AddedItems = new List<IT>();
            this.ModifiedItems = new List<IT>();
            this.DeletedItems = new List<IT>();
        }

        private void ResetModificationLists()
        {
            this.AddedItems = null;
            this.ModifiedItems = null;
            this.DeletedItems = null;
        }
        #endregion
    }
}
