using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Async;
using Valderel.Core.Dao;

namespace Valderel.Core.Collections
{
    /// <summary>
    ///     One group is susceptible to handle very very large amount of data.
    ///     It inherits from SqliteList and implements specific logic to handle paging.
    /// </summary>
    public class SqliteGroup<IT, RT> : SqliteList<IT, RT>, IGroup<IT>
        where RT : class, IT, new()
    {
        /// <summary>
        /// The empty argument array is passed to the SqliteList base; each group's own paging
        /// arguments come from GetQueryArguments, not from this array.
        /// </summary>
        public SqliteGroup() : base(new object[0])
        {
        }

        #region Static member

        /// <summary>
        ///     Creates the groups async.
        ///     This function is a special version for database structures where group's key
        ///     are always the first letter of the element being grouped.
        /// </summary>
        /// <returns>The groups async.</returns>
        /// <param name="groupQuery">Group query.</param>
        /// <param name="detailQuery">Detail query.</param>
        /// <param name="specificDetailQueries">Specific detail queries.</param>
        /// <param name="asyncTaskCaller">Async task caller.</param>
        public static Task<IGroupList<IT>> CreateAlphaKeyGroupsAsync(string groupQuery,
            string detailQuery, Dictionary<string, string> specificDetailQueries = null,
            IAsyncTaskCaller asyncTaskCaller = null)
        {
            // An empty parameter array stands in for a group query that takes no parameters.
            return CreateAlphaKeyGroupsAsync(groupQuery, new object[0], detailQuery, specificDetailQueries,
                asyncTaskCaller);
        }

        /// <summary>
        ///     Creates the groups async.
        ///     This function is a special version for database structures where group's key
        ///     are always the first letter of the element being grouped.
        /// </summary>
        /// <returns>The groups async.</returns>
        /// <param name="groupQuery">Group query.</param>
        /// <param name="groupQueryParam">Group query parameters.</param>
        /// <param name="detailQuery">Detail query.</param>
        /// <param name="specificDetailQueries">Specific detail queries.</param>
        /// <param name="asyncTaskCaller">Async task caller.</param>
        public static async Task<IGroupList<IT>> CreateAlphaKeyGroupsAsync(string groupQuery,
            object[] groupQueryParam,
            string detailQuery, Dictionary<string, string> specificDetailQueries = null,
            IAsyncTaskCaller asyncTaskCaller = null)
        {
            // Progress is reported only when a caller is given; the task is registered before the
            // query and unregistered after the groups are built.
            IAsyncTask asyncTask = null;
            if (asyncTaskCaller != null)
            {
                asyncTask = new GenericAsyncTask(GenericAsyncTaskType.Loading);
                asyncTaskCaller.RegisterAsyncTask(asyncTask);
            }

            // ConfigureAwait(false) lets the rest of this method run off the calling context, so
            // the loop below must not touch UI state.
            var list = await DataService.Instance.QueryAsync<SqliteGroup<IT, RT>>(groupQuery, groupQueryParam)
                .ConfigureAwait(false);
            foreach (var group in list)
            {
                string query;
                // A group whose Key has an entry in specificDetailQueries uses that query; every
                // other group, or all of them when the dictionary is null, falls back to
                // detailQuery.
                if (specificDetailQueries == null || !specificDetailQueries.TryGetValue(group.Key, out query))
                {
                    query = detailQuery;
                }

                group.Query = query;
                group.AsyncTaskCaller = asyncTaskCaller;
            }

            // Union drops an empty letter group wherever a loaded group has the same Key ignoring
            // case, so each letter appears once. This relies on GetHashCode returning a constant,
            // which makes Union compare every pair with Equals.
            var groups =
                list.Union<IGroup<IT>>(EmptyAlphaKeyGroup<IT>.TypedEmptyGroups)
                    .ToList();
            // Sorting uses CompareTo on Key, so the empty letter groups fall into place among the
            // loaded ones.
            groups.Sort();

            var returnGroups = new GroupList<IT>();
            returnGroups.AddRange(groups);

            // If the query throws, this line is never reached and the task stays registered with
            // the caller.
            if (asyncTaskCaller != null)
            {
                asyncTaskCaller.UnregisterAsyncTask(asyncTask);
            }

            return returnGroups;
        }

        /// <summary>
        ///     Creates the groups async.
        /// </summary>
        /// <returns>The groups async.</returns>
        /// <param name="groupQuery">Group query.</param>
        /// <param name="detailQuery">Detail query.</param>
        /// <param name="specificDetailQueries">Specific detail queries.</param>
        /// <param name="asyncTaskCaller">Async task caller.</param>
        public static Task<IGroupList<IT>> CreateGroupsAsync(string groupQuery,
            string detailQuery, Dictionary<string, string> specificDetailQueries = null,
            IAsyncTaskCaller asyncTaskCaller = null)
        {
            return CreateGroupsAsync(groupQuery, new object[0], detailQuery, specificDetailQueries,
                null, asyncTaskCaller);
        }

        /// <summary>
        ///     Creates the groups async.
        /// </summary>
        /// <returns>The groups async.</returns>
        /// <param name="groupQuery">Group query.</param>
        /// <param name="groupQueryParam">Group query parameters.</param>
        /// <param name="detailQuery">Detail query.</param>
        /// <param name="specificDetailQueries">Specific detail queries.</param>
        /// <param name="getQueryArgumentsFunction">Extra Function to compute query arguments.</param>
        /// <param name="asyncTaskCaller">Async task caller.</param>
        public static async Task<IGroupList<IT>> CreateGroupsAsync(string groupQuery,
            object[] groupQueryParam,
            string detailQuery, Dictionary<string, string> specificDetailQueries = null,
            Func<int, int, string, object[]> getQueryArgumentsFunction = null,
            IAsyncTaskCaller asyncTaskCaller = null)
        {
            IAsyncTask asyncTask = null;
            if (asyncTaskCaller != null)
            {
                asyncTask = new GenericAsyncTask(GenericAsyncTaskType.Loading);
                asyncTaskCaller.RegisterAsyncTask(asyncTask);
            }

            // A null parameter array is replaced by an empty one here; the alphabetical variant
            // passes groupQueryParam through unchanged.
            var list = await DataService.Instance.QueryAsync<SqliteGroup<IT, RT>>(groupQuery, groupQueryParam ?? new object[0])
                .ConfigureAwait(false);
            foreach (var group in list)
            {
                string query;
                if (specificDetailQueries == null || !specificDetailQueries.TryGetValue(group.Key, out query))
                {
                    query = detailQuery;
                }

                group.Query = query;
                // The same delegate is shared by every group; it receives each group's own Key at
                // call time.
                group.GetQueryArgumentsFunction = getQueryArgumentsFunction;
                group.AsyncTaskCaller = asyncTaskCaller;
            }

            // Unlike the alphabetical variant, no empty groups are added and the database order is
            // kept.
            var returnGroups = new GroupList<IT>();
            returnGroups.AddRange(list);

            if (asyncTaskCaller != null)
            {
                asyncTaskCaller.UnregisterAsyncTask(asyncTask);
            }

            return returnGroups;
        }

        #endregion

        public string Key { get; set; }

        public string Caption { get; set; }

        public Func<int, int, string, object[]> GetQueryArgumentsFunction { get; set; }

        /// <summary>
        /// Two SqliteGroup instances are equal only when they are the same reference. Any other
        /// IGroup is compared by Key, ignoring case, so a loaded group equals an empty letter group
        /// with the same letter.
        /// </summary>
        public bool Equals(IGroup other)
        {
            if (other is SqliteGroup<IT, RT>)
            {
                return this == (SqliteGroup<IT, RT>) other;
            }

            return string.Equals(Key, other.Key, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj is IGroup)
            {
                return Equals((IGroup) obj);
            }

            return base.Equals(obj);
        }

        public override string ToString()
        {
            return Key + " - " + Caption;
        }

        /// <summary>
        /// A constant hash keeps hash codes consistent with the cross-type, case-insensitive Equals
        /// above, at the cost of every hashed lookup degrading to a linear scan.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// This uses culture-sensitive, case-sensitive comparison, unlike Equals, and throws when
        /// Key is null.
        /// </summary>
        public int CompareTo(IGroup other)
        {
            return Key.CompareTo(other.Key);
        }

        /// <summary>
        ///     Gets the query arguments.
        ///     When a delegate function is specified,
        ///     the child group instance will use it to compute query arguments.
        ///     Otherwise, the default argument computing is used.
        /// </summary>
        /// <returns>The query arguments.</returns>
        /// <param name="count">Count.</param>
        /// <param name="startIndex">Start index.</param>
        protected override object[] GetQueryArguments(int count, int startIndex)
        {
            if (GetQueryArgumentsFunction != null)
            {
                return GetQueryArgumentsFunction(count, startIndex, Key);
            }

            // The default order is count, startIndex, Key, so detail queries must declare their
            // parameters in that order, for example LIMIT ? OFFSET ? with the key bound third.
            return new object[] {count, startIndex, Key};
        }

        public bool Equals(IGroup<IT> other)
        {
            return Equals(other as IGroup);
        }

        public int CompareTo(IGroup<IT> other)
        {
            return CompareTo(other as IGroup);
        }
    }
}
