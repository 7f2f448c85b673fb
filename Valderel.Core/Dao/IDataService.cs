using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Valderel.Core.BusinessObject;

namespace Valderel.Core.Dao
{
    /// <summary>
    /// Expose all methods performing CRUD operations in the database based on the type of business object
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// Event triggered when DropDatabase has been triggered
        /// </summary>
        event EventHandler<EventArgs> DatabaseDropped;

        /// <summary>
        /// Gets or sets the database version.
        /// </summary>
        /// <value>
        /// The database version.
        /// </value>
        int DatabaseVersion { get; set; }

        /// <summary>
        /// Begins the transaction.
        /// </summary>
        /// <exception cref="DatabaseAccessException"></exception>
        void BeginTransaction();

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        /// <exception cref="DatabaseAccessException"></exception>
        void CommitTransaction();

        /// <summary>
        /// Rolls back the transaction.
        /// </summary>
        /// <exception cref="DatabaseAccessException"></exception>
        void RollbackTransaction();

        /// <summary>
        /// Executes the scalar.
        /// </summary>
        /// <typeparam name="T">The type to return</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>The first column of the first row of the result</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<T> ExecuteScalarAsync<T>(string query, params object[] args);

        /// <summary>
        /// Executes the scalar.
        /// </summary>
        /// <typeparam name="T">The type to return</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>The first column of the first row of the result</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        T ExecuteScalar<T>(string query, params object[] args);

        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>The driver's result</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<int> ExecuteAsync(string query, params object[] args);

        /// <summary>
        /// Queries the specified query.
        /// </summary>
        /// <typeparam name="T">The type of objects to return</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>The list of all rows</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<IList<T>> QueryAsync<T>(string query, params object[] args)
            where T : new();

        /// <summary>
        /// Queries the specified query.
        /// </summary>
        /// <typeparam name="T">The type of objects to return</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>The list of all rows</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        IList<T> Query<T>(string query, params object[] args)
            where T : new();

        /// <summary>
        /// Drops the database.
        /// </summary>
        /// <exception cref="DatabaseAccessException"></exception>
        void DropDatabase();

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="id">The id.</param>
        /// <returns>The only object with the given id</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<T> GetItemAsync<T>(int id)
            where T : IBusinessObject, new();

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="id">The id.</param>
        /// <returns>The only object with the given id</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        T GetItem<T>(int id)
            where T : IBusinessObject, new();

        /// <summary>
        /// Gets the item by unique identifier.
        /// </summary>
        /// <typeparam name="T">The real type of the business object</typeparam>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>The only object with the given unique identifiant; null if not found</returns>
        Task<T> GetItemByGuidAsync<T>(Guid guid)
            where T : IBusinessObject, new();

        /// <summary>
        /// Gets the item by unique identifier.
        /// </summary>
        /// <typeparam name="T">The real type of the business object</typeparam>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>The only object with the given unique identifiant; null if not found</returns>
        T GetItemByGuid<T>(Guid guid)
            where T : IBusinessObject, new();

        /// <summary>
        /// Gets the item ID for a business object identified by its GUID
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="guid"></param>
        /// <returns></returns>
        int? GetItemIDByGuid<T>(Guid guid)
            where T : IBusinessObject, new();

        /// <summary>
        /// Gets the item GUID for a business object identified by its ID
        /// </summary>
        /// <typeparam name="RT">Type of the row.</typeparam>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        Guid? GetItemGuidByID<RT>(int id);

        /// <summary>
        /// Gets the item GUID for a business object identified by its ID
        /// </summary>
        /// <typeparam name="RT">Type of the row.</typeparam>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        Task<Guid?> GetItemGuidByIDAsync<RT>(int id);

        /// <summary>
        /// Gets the item ids by GUIDs.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="guids">The guids.</param>
        /// <returns></returns>
        IList<GuidMapping> GetItemIdsByGuids<T>(IEnumerable<Guid> guids)
            where T : IBusinessObject, new();

        /// <summary>
        /// Returns all the objects according to an ordering.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <typeparam name="O">The type of the property used for sorting.</typeparam>
        /// <param name="orderBy">The property and order to sort the objects. Can be Null.</param>
        /// <returns>All the objects, in the requested order</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<IList<T>> GetItemsAsync<T, O>(Expression<Func<T, O>> orderBy)
            where T : IBusinessObject, new();

        /// <summary>
        /// Returns all the objects according to a filter and an ordering.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <typeparam name="O">The type of the property used for sorting.</typeparam>
        /// <param name="filter">The filter to filter the objects. Can be Null.</param>
        /// <param name="orderBy">The property and order to sort the objects. Can be Null.</param>
        /// <returns>The objects matching the filter, in the requested order</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<IList<T>> GetItemsAsync<T, O>(Expression<Func<T, bool>> filter = null, Expression<Func<T, O>> orderBy = null)
            where T : IBusinessObject, new();

        /// <summary>
        /// Returns all the objects according to a filter and an ordering.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <typeparam name="O">The type of the property used for sorting.</typeparam>
        /// <param name="filter">The filter to filter the objects.</param>
        /// <param name="orderByList">The list of ordering that will be used</param>
        /// <returns>The objects matching the filter, in the requested order</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<IList<T>> GetItemsAsync<T, O>(Expression<Func<T, bool>> filter, IEnumerable<Expression<Func<T, O>>> orderByList)
            where T : IBusinessObject, new();

        /// <summary>
        /// Returns all the objects according to a filter and an ordering.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <typeparam name="O">The type of the property used for sorting.</typeparam>
        /// <param name="filter">The filter to filter the objects. Can be Null.</param>
        /// <param name="orderBy">The property and order to sort the objects. Can be Null.</param>
        /// <returns>The objects matching the filter, in the requested order</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        IList<T> GetItems<T, O>(Expression<Func<T, bool>> filter = null, Expression<Func<T, O>> orderBy = null)
            where T : IBusinessObject, new();

        /// <summary>
        /// Returns the number of objects matching a filter.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="filter">The filter. Can be Null.</param>
        /// <returns>The number of objects matching the filter</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<int> GetItemCountAsync<T>(Expression<Func<T, bool>> filter = null)
            where T : IBusinessObject, new();

        /// <summary>
        /// Saves the item.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="item">The item to save</param>
        /// <returns>The ID of the newly saved object</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<int> SaveItemAsync<T>(T item)
            where T : IBusinessObject;

        /// <summary>
        /// Saves the items.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="items">The list of items to save</param>
        /// <exception cref="DatabaseAccessException"></exception>
        Task SaveItemsAsync<T>(IEnumerable<T> items)
            where T : IBusinessObject;

        /// <summary>
        /// Deletes the item.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="item">The item to delete</param>
        /// <returns>The driver's result</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        Task<int> DeleteItemAsync<T>(T item)
            where T : IBusinessObject;

        /// <summary>
        /// Removes all items from a table
        /// </summary>
        /// <typeparam name="T"></typeparam>
        Task ClearTableAsync<T>()
            where T : IBusinessObject;

        /// <summary>
        /// Deletes the items.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="items">The list of items to delete</param>
        /// <exception cref="DatabaseAccessException"></exception>
        Task DeleteItemsAsync<T>(IEnumerable<T> items)
            where T : IBusinessObject;

        /// <summary>
        /// Deletes the items.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="idItems">The list of ids of the items to delete</param>
        /// <exception cref="DatabaseAccessException"></exception>
        Task DeleteItemsByIDAsync<T>(IEnumerable<int> idItems)
            where T : IBusinessObject;

        /// <summary>
        /// Saves the item.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="item">The item to save</param>
        /// <returns>The ID of the newly saved object</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        int SaveItem<T>(T item)
            where T : IBusinessObject;

        /// <summary>
        /// Saves the items.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="items">The list of items to save</param>
        /// <exception cref="DatabaseAccessException"></exception>
        void SaveItems<T>(IEnumerable<T> items)
            where T : IBusinessObject;

        /// <summary>
        /// Deletes the item.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="item">The item to delete</param>
        /// <returns>The driver's result</returns>
        /// <exception cref="DatabaseAccessException"></exception>
        int DeleteItem<T>(T item)
            where T : IBusinessObject;

        /// <summary>
        /// Deletes the items.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="items">The list of items to delete</param>
        /// <exception cref="DatabaseAccessException"></exception>
        void DeleteItems<T>(IEnumerable<T> items)
            where T : IBusinessObject;

        /// <summary>
        /// Loads a saved info
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        T? LoadValue<T>(string key)
            where T : struct;

        /// <summary>
        /// loads a saved value
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string LoadValue(string key);

        /// <summary>
        /// Saves an info
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void SaveValue<T>(string key, T? value)
            where T : struct;

        /// <summary>
        /// Saves an info
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void SaveValue(string key, string value);
    }
}
