/*
 * Provides a data-access layer over a SQLite database through the sqlite-net library, with
 * synchronous and asynchronous create, read, update, delete and raw-query operations on business
 * objects. All work goes through one lazily created SQLiteAsyncConnection. Synchronous calls run
 * against its underlying SQLiteConnection while holding that connection's lock, through Execute or
 * ExecuteQuery. Asynchronous calls use the async API directly. Filter and ordering expressions
 * pass through a visitor before sqlite-net translates them, and loaded results go to OnLoaded so
 * each business object can run its post-load hook. Subclasses supply the database path, creation
 * and file removal, plus a key/value store that also holds the schema version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using SQLite;

using Valderel.Core.BusinessObject;
using Valderel.Core.Exceptions;
using Valderel.Core.Properties;

namespace Valderel.Core.Dao
{
    public abstract class DataServiceBase : IDataService
    {
        #region Constants

        /// <summary>
        /// Key under which DatabaseVersion reads and writes the schema version in the subclass's
        /// value store.
        /// </summary>
        protected const string DatabaseVersionSettingsKey = "DatabaseVersion";

        #endregion

        #region Private properties

        /// <summary>
        /// Backing field for AsyncConnection; it stays null until the property is first read.
        /// </summary>
        private SQLiteAsyncConnection _asyncConnection;
        /// <summary>
        /// A single static instance is shared; the visitor declares no fields of its own.
        /// </summary>
        private static ExpressionRepairVisitor ExpressionUpdateVisitor { get; } = new ExpressionRepairVisitor();

        /// <summary>
        /// Rewrites an expression tree by replacing each Quote node whose type is assignable to
        /// IBusinessObject with the expression it wraps; every other node is visited unchanged by
        /// the base class.
        /// </summary>
        private class ExpressionRepairVisitor : ExpressionVisitor
        {
            protected override Expression VisitUnary(UnaryExpression node)
            {
                // Both conditions must hold: a Quote over a non-business-object type is left for
                // the base visitor.
                if ((node.NodeType == ExpressionType.Quote) && typeof(IBusinessObject).GetTypeInfo().IsAssignableFrom(node.Type.GetTypeInfo()))
                {
                    return node.Operand;
                }

                return base.VisitUnary(node);
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Path passed to the connection the first time AsyncConnection is read.
        /// </summary>
        protected abstract string DataBasePath { get; }
        /// <summary>
        /// Called only from Initialize.
        /// </summary>
        protected abstract void CreateDatabase();

        #endregion

        #region Abstract methods

        /// <summary>
        /// DropDatabase calls this after resetting the connection pool and before resetting the
        /// stored version.
        /// </summary>
        protected abstract void DropDatabaseFile();
        protected abstract void DeleteAllValues();

        /// <summary>
        /// DatabaseVersion turns a null result from this overload into -1.
        /// </summary>
        public abstract T? LoadValue<T>(string key)
            where T : struct;

        public abstract string LoadValue(string key);

        public abstract void SaveValue<T>(string key, T? value)
            where T : struct;

        public abstract void SaveValue(string key, string value);

        #endregion

        #region Public Events

        /// <summary>
        /// Raised last in DropDatabase, after the file and the stored values have been handled.
        /// </summary>
        public event EventHandler<EventArgs> DatabaseDropped;

        #endregion

        #region Public Properties

        /// <summary>
        /// Reads -1 when no version is stored; setting it writes through SaveValue under
        /// DatabaseVersionSettingsKey.
        /// </summary>
        public int DatabaseVersion
        {
            get
            {
                return LoadValue<int>(DatabaseVersionSettingsKey) ?? -1;
            }
            set
            {
                SaveValue<int>(DatabaseVersionSettingsKey, value);
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The false argument is sqlite-net's storeDateTimeAsTicks flag, so DateTime columns are
        /// stored as text rather than ticks.
        /// </summary>
        private SQLiteAsyncConnection AsyncConnection
        {
            get
            {
                if (_asyncConnection == null)
                {
                    _asyncConnection = new SQLiteAsyncConnection(DataBasePath, false);
                }

                return _asyncConnection;
            }
        }

        private int TransactionCount { get; set; }

        #endregion

        #region Public methods

        public DataServiceBase()
        {
            TransactionCount = 0;
        }

        public void Initialize()
        {
            CreateDatabase();
        }

        /// <summary>
        /// Begin, commit and rollback each take the lock only for their own call; the transaction
        /// covers later synchronous calls because those run on the same underlying connection.
        /// </summary>
        public void BeginTransaction()
        {
            Execute(c => c.BeginTransaction());
        }

        public void CommitTransaction()
        {
            Execute(c => c.Commit());
        }

        public void RollbackTransaction()
        {
            Execute(c => c.Rollback());
        }

        /// <summary>
        /// OnLoaded(object) wraps the value, so scalar results such as numbers pass through
        /// untouched and only business objects get their hook.
        /// </summary>
        public async Task<T> ExecuteScalarAsync<T>(string query, params object[] args)
        {
            T result = await AsyncConnection.ExecuteScalarAsync<T>(query, args).ConfigureAwait(false);

            OnLoaded(result);

            return result;
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            T result = ExecuteQuery(c => c.ExecuteScalar<T>(query, args));

            OnLoaded(result);

            return result;
        }

        /// <summary>
        /// Returns only the affected-row count, so there is nothing to pass to OnLoaded.
        /// </summary>
        public Task<int> ExecuteAsync(string query, params object[] args)
        {
            return AsyncConnection.ExecuteAsync(query, args);
        }

        public async Task<IList<T>> QueryAsync<T>(string query, params object[] args) where T : new()
        {
            List<T> result = await AsyncConnection.QueryAsync<T>(query, args).ConfigureAwait(false);

            OnLoaded(result);

            return result;
        }

        public IList<T> Query<T>(string query, params object[] args) where T : new()
        {
            List<T> result = ExecuteQuery(c => c.Query<T>(query, args));

            OnLoaded(result);

            return result;
        }

        /// <summary>
        /// The pool is reset first so open connections are released before the subclass removes the
        /// file; the version is then set to -1, stored values are deleted and listeners are
        /// notified, in that order.
        /// </summary>
        public void DropDatabase()
        {
            SQLiteAsyncConnection.ResetPool();
            DropDatabaseFile();
            DatabaseVersion = -1;
            DeleteAllValues();
            DatabaseDropped?.Invoke(this, EventArgs.Empty);
        }

        public async Task<T> GetItemAsync<T>(int id) where T : IBusinessObject, new()
        {
            // The cast to IBusinessObject lets the generic lambda reach ID; Update strips the
            // resulting Quote node before translation. FirstOrDefault yields null when no row
            // matches, and OnLoaded skips it.
            T result = await AsyncConnection.Table<T>().Where(Update<Expression<Func<T, bool>>>((x => ((IBusinessObject)x).ID == id))).FirstOrDefaultAsync().ConfigureAwait(false);

            OnLoaded(result);

            return result;
        }

        public T GetItem<T>(int id) where T : IBusinessObject, new()
        {
            // Same lookup as GetItemAsync, but the query runs under the connection lock.
            Expression<Func<T, bool>> filter = x => ((IBusinessObject)x).ID == id;
            T result = ExecuteQuery(c => c.Table<T>().Where(Update(filter)).FirstOrDefault());

            OnLoaded(result);

            return result;
        }

        public async Task<T> GetItemByGuidAsync<T>(Guid guid) where T : IBusinessObject, new()
        {
            T result = await AsyncConnection.Table<T>().Where(Update<Expression<Func<T, bool>>>((x => ((IBusinessObject)x).GUID == guid))).FirstOrDefaultAsync().ConfigureAwait(false);

            OnLoaded(result);

            return result;
        }

        public T GetItemByGuid<T>(Guid guid) where T : IBusinessObject, new()
        {
            Expression<Func<T, bool>> filter = x => ((IBusinessObject)x).GUID == guid;
            T result = ExecuteQuery(c => c.Table<T>().Where(Update(filter)).FirstOrDefault());

            OnLoaded(result);

            return result;
        }

        /// <summary>
        /// The table name is the type name. ExecuteScalar yields 0 when no row matches, so an ID of
        /// 0 or less maps to null: no match gives 0 and then null, while ID 7 gives 7.
        /// </summary>
        public int? GetItemIDByGuid<T>(Guid guid) where T : IBusinessObject, new()
        {
            int id = ExecuteQuery(c => c.ExecuteScalar<int>(String.Format("SELECT ID FROM {0} WHERE GUID = ?", typeof(T).Name), guid));

            return (id > 0 ? (int?)id : null);
        }

        public Guid? GetItemGuidByID<T>(int id)
        {
            // A missing row reads as Guid.Empty, which is mapped to null.
            Guid guid = ExecuteQuery(c => c.ExecuteScalar<Guid>(String.Format("SELECT GUID FROM {0} WHERE ID = ?", typeof(T).Name), id));

            return (guid != Guid.Empty ? (Guid?)guid : null);
        }

        public async Task<Guid?> GetItemGuidByIDAsync<T>(int id)
        {
            Guid guid = await AsyncConnection.ExecuteScalarAsync<Guid>(String.Format("SELECT GUID FROM {0} WHERE ID = ?", typeof(T).Name), id).ConfigureAwait(false);

            return (guid != Guid.Empty ? (Guid?)guid : null);
        }

        /// <summary>
        /// Builds a literal IN list; with two GUIDs the text becomes SELECT GUID, ID FROM Item
        /// WHERE GUID IN('g1','g2') ORDER BY GUID, each value being Guid.ToString output.
        /// </summary>
        public IList<GuidMapping> GetItemIdsByGuids<T>(IEnumerable<Guid> guids) where T : IBusinessObject, new()
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT GUID, ID FROM {0} WHERE GUID IN(", typeof(T).Name);
            // Stays true until the first GUID is appended; it both decides whether a comma is
            // needed and records whether the input was empty.
            bool firstValue = true;
            foreach (Guid guid in guids)
            {
                if (!firstValue)
                {
                    query.Append(",");
                }
                else
                {
                    firstValue = false;
                }
                query.Append("'");
                query.Append(guid.ToString());
                query.Append("'");
            }
            query.Append(") ORDER BY GUID");

            // For an empty sequence no query runs and the shared empty list is returned.
            return (!firstValue ? ExecuteQuery(c => c.Query<GuidMapping>(query.ToString())) : GuidMapping.EmptyList);
        }

        public Task<IList<T>> GetItemsAsync<T, O>(Expression<Func<T, O>> orderBy) where T : IBusinessObject, new()
        {
            // Ordering-only overload; a null filter means every row is returned.
            return GetItemsAsync<T, O>(null, orderBy);
        }

        /// <summary>
        /// Either argument may be null; with both null the whole table is loaded unsorted.
        /// </summary>
        public async Task<IList<T>> GetItemsAsync<T, O>(Expression<Func<T, bool>> filter = null, Expression<Func<T, O>> orderBy = null) where T : IBusinessObject, new()
        {
            var query = AsyncConnection.Table<T>();

            if (filter != null)
            {
                query = query.Where(Update<Expression<Func<T, bool>>>(filter));
            }
            if (orderBy != null)
            {
                query = query.OrderBy<O>(Update<Expression<Func<T, O>>>(orderBy));
            }

            List<T> result = await query.ToListAsync().ConfigureAwait(false);

            OnLoaded(result);

            return result;
        }

        public async Task<IList<T>> GetItemsAsync<T, O>(Expression<Func<T, bool>> filter, IEnumerable<Expression<Func<T, O>>> orderByList) where T : IBusinessObject, new()
        {
            var query = AsyncConnection.Table<T>();

            if (filter != null)
            {
                query = query.Where(Update<Expression<Func<T, bool>>>(filter));
            }
            if (orderByList != null)
            {
                // sqlite-net appends each OrderBy as a further sort key, so the first expression
                // is the primary sort. All keys must share the one type O.
                foreach (var orderBy in orderByList)
                {
                    query = query.OrderBy<O>(Update<Expression<Func<T, O>>>(orderBy));
                }
            }

            List<T> result = await query.ToListAsync().ConfigureAwait(false);

            OnLoaded(result);

            return result;
        }

        public IList<T> GetItems<T, O>(Expression<Func<T, bool>> filter = null, Expression<Func<T, O>> orderBy = null) where T : IBusinessObject, new()
        {
            // The query is built and run entirely inside the lock held by ExecuteQuery.
            List<T> result = ExecuteQuery(delegate(SQLiteConnection c)
                                            {
                                                var query = c.Table<T>();
                                                if (filter != null)
                                                {
                                                    query = query.Where(Update<Expression<Func<T, bool>>>(filter));
                                                }
                                                if (orderBy != null)
                                                {
                                                    query = query.OrderBy<O>(Update<Expression<Func<T, O>>>(orderBy));
                                                }
                                                return query.ToList();
                                            });

            OnLoaded(result);

            return result;
        }

        /// <summary>
        /// No objects are materialized, so OnLoaded is not called.
        /// </summary>
        public async Task<int> GetItemCountAsync<T>(Expression<Func<T, bool>> filter = null) where T : IBusinessObject, new()
        {
            var query = AsyncConnection.Table<T>();

            if (filter != null)
            {
                query = query.Where(Update<Expression<Func<T, bool>>>(filter));
            }

            return await query.CountAsync().ConfigureAwait(false);
        }

        public async Task<int> SaveItemAsync<T>(T item) where T : IBusinessObject
        {
            // An ID above 0 marks an existing row: it is stamped with the current time and
            // updated, and its ID is returned.
            if (item.ID > 0)
            {
                item.LastUpdateDate = DateTime.Now;
                await AsyncConnection.UpdateAsync(item).ConfigureAwait(false);
                return item.ID;
            }
            else
            {
                // On insert, a LastUpdateDate already set by the caller is kept; only the unset
                // MinValue is replaced with now.
                if (item.LastUpdateDate == DateTime.MinValue)
                {
                    item.LastUpdateDate = DateTime.Now;
                }
                // The insert branch returns whatever InsertAsync returns.
                return (await AsyncConnection.InsertAsync(item).ConfigureAwait(false));
            }
        }

        /// <summary>
        /// The whole batch runs in one transaction. currentItem records the item being written and
        /// is reset after each success, so a failure can name the item that caused it.
        /// </summary>
        public async Task SaveItemsAsync<T>(IEnumerable<T> items) where T : IBusinessObject
        {
            T currentItem = default(T);
            try
            {
                await AsyncConnection.RunInTransactionAsync(c =>
                {
                    foreach (T item in items)
                    {
                        currentItem = item;
                        if (item.ID > 0)
                        {
                            item.LastUpdateDate = DateTime.Now;
                            c.Update(item);
                        }
                        else
                        {
                            if (item.LastUpdateDate == DateTime.MinValue)
                            {
                                item.LastUpdateDate = DateTime.Now;
                            }
                            c.Insert(item);
                        }
                        currentItem = default(T);
                    }
                }).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                // A failure tied to an item is wrapped in a BusinessException carrying the type
                // name, ID and message, with a property dump under the Data key "Item". Any other
                // failure is rethrown with its original stack.
                if (currentItem != null)
                {
                    throw new BusinessException(
                        String.Format(Resources.Update_Erreur, new object[]
                            {
                                currentItem.GetType().Name, currentItem.ID, exception.Message
                            }), 
                            exception, true)
                        {
                            Data =
                            {
                                { "Item", ObjectToString(currentItem) }
                            }
                        };
                }

                throw;
            }
        }

        /// <summary>
        /// Produces one "Name: value" line per runtime property. Null values print as "(null)", and
        /// a getter that throws contributes its exception message, so one failing property does not
        /// abort the dump.
        /// </summary>
        private static string ObjectToString(object obj)
        {
            StringBuilder sb = new StringBuilder();
            foreach (PropertyInfo property in obj.GetType().GetRuntimeProperties())
            {
                string value = "";
                try
                {
                    value = (property.GetValue(obj, null) ?? "(null)").ToString();
                }
                catch (Exception ex)
                {
                    value = ex.Message;
                }
                sb.AppendLine(property.Name + ": " + value);
            }

            return sb.ToString();
        }

        public int SaveItem<T>(T item) where T : IBusinessObject
        {
            // Unlike SaveItemAsync, this always overwrites LastUpdateDate, including on insert.
            item.LastUpdateDate = DateTime.Now;
            if (item.ID > 0)
            {
                Execute(c => c.Update(item));

                return item.ID;
            }
            else
            {
                return ExecuteQuery(c => c.Insert(item));
            }
        }

        /// <summary>
        /// Every item is stamped before the split. IDs above 0 go to UpdateAll and IDs equal to 0
        /// go to InsertAll; items with a negative ID fall in neither list.
        /// </summary>
        public void SaveItems<T>(IEnumerable<T> items) where T : IBusinessObject
        {
            foreach (T item in items)
            {
                item.LastUpdateDate = DateTime.Now;
            }

            List<T> updatedItems = items.Where(i => i.ID > 0).ToList();
            if (updatedItems.Count > 0)
            {
                Execute(c => c.UpdateAll(updatedItems));
            }

            List<T> insertedItems = items.Where(i => i.ID == 0).ToList();
            if (insertedItems.Count > 0)
            {
                Execute(c => c.InsertAll(insertedItems));
            }
        }

        public async Task<int> DeleteItemAsync<T>(T item) where T : IBusinessObject
        {
            // sqlite-net deletes by the item's primary key and returns the number of rows removed.
            return await AsyncConnection.DeleteAsync(item).ConfigureAwait(false);
        }

        public async Task ClearTableAsync<T>() where T : IBusinessObject
        {
            // Removes every row of the table named after T in one transaction; the statement is
            // issued through ExecuteScalar and its result is discarded.
            await AsyncConnection.RunInTransactionAsync(c => c.ExecuteScalar<int>(String.Format("DELETE FROM {0}", typeof(T).Name))).ConfigureAwait(false);
        }

        public async Task DeleteItemsAsync<T>(IEnumerable<T> items) where T : IBusinessObject
        {
            // One transaction for the batch, so a failing delete rolls back the earlier ones.
            await AsyncConnection.RunInTransactionAsync(c =>
            {
                foreach (T item in items)
                {
                    c.Delete(item);
                }
            }).ConfigureAwait(false);
        }

        public async Task DeleteItemsByIDAsync<T>(IEnumerable<int> idItems) where T : IBusinessObject
        {
            await AsyncConnection.RunInTransactionAsync(c =>
            {
                foreach (int item in idItems)
                {
                    // Deletes by primary key value, so the items need not be loaded first.
                    c.Delete<T>(item);
                }
            }).ConfigureAwait(false);
        }

        public int DeleteItem<T>(T item) where T : IBusinessObject
        {
            return ExecuteQuery(c => c.Delete(item));
        }

        /// <summary>
        /// Each delete takes the lock separately and has no enclosing transaction of its own;
        /// unless the caller began one, a failure leaves earlier deletions in place.
        /// </summary>
        public void DeleteItems<T>(IEnumerable<T> items) where T : IBusinessObject
        {
            foreach (T item in items)
            {
                Execute(c => c.Delete(item));
            }
        }


        // used to repair Query.GetValue's method call objects
        // slighty modified version of the workaround from https://bugzilla.xamarin.com/show_bug.cgi?id=10504
        // ref : https://forums.xamarin.com/discussion/29041/entityframework-lambdaexpression-compile-working-in-dotnet-but-not-monoandroid/p1
        private static T Update<T>(T expression) where T : Expression
        {
            // The visitor only replaces inner Quote nodes, so the root keeps its type and the cast
            // back to T holds.
            return (T)ExpressionUpdateVisitor.Visit(expression);
        }

        private void OnLoaded(object obj)
        {
            // A single value is wrapped in a one-element array, so a null result becomes one null
            // element that the type check skips.
            OnLoaded(new[] { obj });
        }

        private void OnLoaded(IEnumerable objects)
        {
            foreach (object obj in objects)
            {
                // Non-business values, such as scalars or plain mapped rows, are ignored.
                if (obj is IBusinessObject)
                {
                    ((IBusinessObject)obj).OnLoaded();
                }
            }
        }

        private void Execute(Action<SQLiteConnection> action)
        {
            // The lock is taken on the connection that the action then uses, so synchronous work
            // on the shared connection is serialized.
            using (AsyncConnection.GetConnection().Lock())
            {
                action(AsyncConnection.GetConnection());
            }
        }

        private T ExecuteQuery<T>(Func<SQLiteConnection, T> action)
        {
            // Same pattern as Execute, but the action's result is returned from inside the lock.
            using (AsyncConnection.GetConnection().Lock())
            {
                return action(AsyncConnection.GetConnection());
            }
        }

        #endregion
    }
}
