/*
 * A read-only, fixed-size list whose slots are filled in blocks from a SQLite query when they are
 * first read. Setting Count allocates an empty backing array. GetItem picks a window of up to
 * QueryRowCount unfilled slots around the requested index, fills them with a shared placeholder
 * and starts LoadAsync without waiting for it. LoadAsync runs Query with the block size, the start
 * index and any constructor arguments, writes the rows into the array and raises one Replace
 * notification for the block. Add, Insert, Remove and Clear throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Async;
using Valderel.Core.Dao;

namespace Valderel.Core.Collections
{
	/// <summary>
	/// Lazy loading list of rows from SQLite database, cached in memory.
	/// 
	/// Results are loaded in background, while dummy items are provided in
	/// their place. CollectionChanged event is raised after actual items are loaded.
	/// </summary>
	public class SqliteList<IT, RT> : IList, IList<IT>, IEmptyList, INotifyCollectionChanged
		where RT : class, IT, new()
	{
		public const int QueryRowCount = 50;

		private static RT _emptyItem;

		private static RT EmptyItem
		{
			get
			{
				// Created on first use; every slot waiting for its row shares this one instance,
				// one per closed generic type.
				if (_emptyItem == null)
				{
					_emptyItem = new RT();
				}

				return _emptyItem;
			}
		}

		public object[] AdditionalArguments { get; private set; }

		private int _count;
		public int Count
		{
			get
			{
				return _count;
			}
			set
			{
				_count = value;
				// All loaded rows are dropped here, and a load still running sees a different
				// array and discards its result.
				InnerArray = new RT[_count];
			}
		}

		public string Query { get; set; }

		private RT[] InnerArray { get; set; }

		public bool IsEmptyList
		{
			get
			{
				return Count == 0;
			}
		}

		public IAsyncTaskCaller AsyncTaskCaller { get; set; }

		public SqliteList(params object[] additionalArguments)
		{
			AdditionalArguments = additionalArguments;
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public IEnumerator GetEnumerator()
		{
			// Returns null until Count has been set.
			return InnerArray != null ? new SqliteListEnumerator<IT, RT>(this) : null;
		}

		public int Add(object value)
		{
			throw new NotSupportedException();
		}

		public bool Contains(object value)
		{
			// Searches the raw array, so it never triggers loading.
			return InnerArray.Contains(value);
		}

		public int IndexOf(object value)
		{
			if (value is IT)
			{
				return IndexOf((IT)value);
			}
			return Array.IndexOf(InnerArray, value);
		}

		public void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		public bool IsFixedSize
		{
			get
			{
				return true;
			}
		}

		public void Remove(object value)
		{
			throw new NotSupportedException();
		}

		public object this[int index]
		{
			get
			{
				return GetItem(index);
			}
			// Goes through the generic indexer, so the value is stored and a Replace event is
			// raised; a value that is not IT throws InvalidCastException.
			set
			{
				((IList<IT>)this)[index] = (IT)value;
			}
		}

		public void CopyTo(Array array, int index)
		{
			InnerArray.CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public object SyncRoot { get
		{
			return null;
		} }

		public override int GetHashCode()
		{
			return 0;
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		private void RaiseCollectionChangedEvent(RT newItem, RT oldItem, int index)
		{
			if (CollectionChanged != null)
			{
				NotifyCollectionChangedEventArgs args =
					new NotifyCollectionChangedEventArgs(
						NotifyCollectionChangedAction.Replace,
						newItem,
						oldItem,
						index);
				CollectionChanged(this, args);
			}
		}

		private void RaiseCollectionChangedEvent(IList newItems, IList oldItems, int index)
		{
			if (CollectionChanged != null)
			{
				NotifyCollectionChangedEventArgs args =
					new NotifyCollectionChangedEventArgs(
						NotifyCollectionChangedAction.Replace,
						newItems,
						oldItems,
						index);
				CollectionChanged(this, args);
			}
		}

		public IT GetItem(int index)
		{
			// A null slot has never been requested; a placeholder slot is already loading and is
			// returned as it is.
			RT item = InnerArray[index];
			if (item != null)
			{
				return item;
			}

			int minIndex = index;
			// With Count 120 and index 100, the window starts as 100..119.
			int maxIndex = Math.Min(minIndex + QueryRowCount - 1, InnerArray.Length - 1);
			// Moves the end down past filled slots at the top; if 110..119 are filled, the window
			// becomes 100..109.
			while (maxIndex > minIndex && InnerArray[maxIndex] != null)
			{
				maxIndex -= 1;
			}

			// Grows the window backwards over unrequested slots up to 50 rows; with 60..99 null,
			// minIndex reaches 60.
			while (maxIndex - minIndex + 1 < QueryRowCount && minIndex > 0 && InnerArray[minIndex - 1] == null)
			{
				minIndex -= 1;
			}

			for (int i = minIndex; i <= maxIndex; ++i)
			{
				// Marking the slots first keeps later reads of them from starting a second query.
				InnerArray[i] = EmptyItem;
			}

			// The caller gets the placeholder at once; the real item arrives with the
			// CollectionChanged event.
			LoadAsync(minIndex, maxIndex - minIndex + 1).IgnoreResult();
			return InnerArray[index];
		}

		public async Task LoadAsync(int startIndex, int count)
		{
			IAsyncTask task = null;
			if (AsyncTaskCaller != null)
			{
				task = new GenericAsyncTask(GenericAsyncTaskType.Loading, false);
				AsyncTaskCaller.RegisterAsyncTask(task);
			}

			try
			{
				// The block size comes first, then the start index; constructor arguments are
				// appended after both.
				object[] regularArguments = GetQueryArguments(count, startIndex);
				object[] queryArguments;
				if (AdditionalArguments != null && AdditionalArguments.Length > 0)
				{
					queryArguments = new object[regularArguments.Length + AdditionalArguments.Length];
					Array.Copy(regularArguments, queryArguments, regularArguments.Length);
					Array.Copy(
						AdditionalArguments,
						0,
						queryArguments,
						regularArguments.Length,
						AdditionalArguments.Length);
				}
				else
				{
					queryArguments = regularArguments;
				}

				RT[] targetArray = InnerArray;
				var result = await DataService.Instance.QueryAsync<RT>(Query, queryArguments).ConfigureAwait(false);
				// Count was set during the query, so these rows belong to a discarded array.
				if (!ReferenceEquals(targetArray, InnerArray))
				{
					return;
				}

				RT[] oldItems = new RT[result.Count];
				RT[] newItems = new RT[result.Count];
				// Loops over the returned rows, so if fewer come back, the remaining slots keep
				// the placeholder.
				for (int i = 0; i < result.Count; ++i)
				{
					oldItems[i] = InnerArray[startIndex + i];
					newItems[i] = result[i];

					InnerArray[startIndex + i] = result[i];
				}
				RaiseCollectionChangedEvent(newItems, oldItems, startIndex);
			}
			catch (Exception)
			{
				// nothing
			}
			finally
			{
				if (AsyncTaskCaller != null)
				{
					AsyncTaskCaller.UnregisterAsyncTask(task);
				}
			}
		}

		protected virtual object[] GetQueryArguments(int count, int startIndex)
		{
			// Subclasses override this to change the arguments passed to Query.
			return new object[] {count, startIndex};
		}

		public int IndexOf(IT item)
		{
			return Array.IndexOf(InnerArray, item);
		}

		public void Insert(int index, IT item)
		{
			throw new NotSupportedException();
		}

		IT IList<IT>.this[int index]
		{
			get
			{
				return GetItem(index);
			}
			set
			{
				// The value is cast to RT, so an IT that is not an RT throws.
				var oldItem = InnerArray[index];

				InnerArray[index] = (RT)value;

				RaiseCollectionChangedEvent((RT)value, oldItem, index);
			}
		}

		public void Add(IT item)
		{
			throw new NotSupportedException();
		}

		public bool Contains(IT item)
		{
			return InnerArray.Contains(item);
		}

		public void CopyTo(IT[] array, int arrayIndex)
		{
			InnerArray.CopyTo(array, arrayIndex);
		}

		public bool Remove(IT item)
		{
			throw new NotSupportedException();
		}

		IEnumerator<IT> IEnumerable<IT>.GetEnumerator()
		{
			// Yields the raw array, with null for unrequested slots, and never triggers loading,
			// unlike GetItem.
			return ((IEnumerable<RT>)InnerArray).GetEnumerator();
		}
	}
}
