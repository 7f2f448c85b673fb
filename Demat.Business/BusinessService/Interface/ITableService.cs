using Valderel.Core.BusinessObject;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Interface générique d'un service de persistence
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ITableService<T> where T : IBusinessObject
    {
        #region Propriétés

        /// <summary>
        /// Nom de la table gérée par le service
        /// </summary>
        string TableName { get; }

        #endregion

        #region Evénements

        /// <summary>
        /// Evénement relancé si la table a été modifiée
        /// </summary>
        event EventHandler<DataChangedEventArgs<T>> DataChanged;

        #endregion

        #region Méthodes

        /// <summary>
        /// Builds a new, unsaved instance of the table's type.
        /// </summary>
        T CreateObject();

        Task<bool> IsUpTodateAsync();

        Task<int> GetCountAsync();

        Task<IList<T>> GetAsync();

        /// <summary>
        /// Fetches all items whose id is in the given list.
        /// </summary>
        Task<IList<T>> GetItemsByIDAsync(IList<int> ids);

        Task<IList<T>> GetRecentsItemsAsync();

        Task<T> GetByIDAsync(int id);

        /// <summary>
        /// Synchronous counterpart to GetByIDAsync.
        /// </summary>
        T GetByID(int id);
        
        Task SaveAsync(T item);

        /// <summary>
        /// Saves every item in the sequence.
        /// </summary>
        Task SaveAsync(IEnumerable<T> items);

        /// <summary>
        /// Removes every row of the table.
        /// </summary>
        Task ClearAsync();

        Task DeleteByIDAsync(int idItem);

        Task DeleteItemsByIDAsync(IList<int> idItems);

        Task DeleteAsync(IEnumerable<T> items);

        #region Gestion de transaction

        /// <summary>
        /// Begin, Commit and Rollback have to be called as a matched pair around a group of writes.
        /// </summary>
        void BeginTransaction();

        void CommitTransaction();

        void RollbackTransaction();

        #endregion

        #endregion
    }
}
