/*
 * Non-generic enumerator over a SqliteList that steps through positions by index and fetches each
 * item through the list's GetItem whenever Current is read.
 */
using System;
using System.Collections;

namespace Valderel.Core.Collections
{
    internal class SqliteListEnumerator<IT, RT> : IEnumerator
        where RT : class, IT, new()
    {
        #region Instance properties

        private SqliteList<IT, RT> SqliteList { get; set; }

        /// <summary>
        /// Starts before the first item, and Reset returns here, so MoveNext must be called before
        /// Current is read.
        /// </summary>
        private int Index { get; set; } = -1;

        #endregion

        #region Constructor

        public SqliteListEnumerator(SqliteList<IT, RT> sqliteList)
        {
            SqliteList = sqliteList;
        }

        #endregion

        #region IEnumerator implementation

        public object Current => SqliteList.GetItem(Index);

        public bool MoveNext()
        {
            Index++;
            return Index < SqliteList.Count;
        }

        public void Reset()
        {
            Index = -1;
        }

        #endregion
    }
}
