/*
 * A list wrapper that raises CollectionChanged after every mutation, passing the affected items as
 * object arrays: added items in NewItems, removed ones in OldItems, and both for an indexer
 * replacement. Reads and searches go straight to the inner List<T> without events. Backsight
 * relies on this to refresh its derived properties whenever observations change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.StationSetup
{
	public class ObservableCollection<T> : IList<T>
	{
		private readonly List<T> _internallist;

		/// <summary>
		/// Initialized with an empty handler so the methods can invoke it without a null check.
		/// </summary>
		public event EventHandler<CustomNotifyCollectionChangedArgs> CollectionChanged = (sender, e) => { };

		public ObservableCollection()
		{
			this._internallist = new List<T>();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _internallist.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(T item)
		{
			object[] newitems = new object[] { item };
			object[] olditems = new object[] { };
			_internallist.Add(item);
			CollectionChanged(this, new CustomNotifyCollectionChangedArgs(olditems, newitems));
		}

		public void Clear()
		{
			// Items are copied before clearing, so OldItems still lists them after the list is
			// empty.
			object[] olditems = _internallist.Select(item => (object)item).ToArray();
			object[] newitems = new object[] { };
			_internallist.Clear();
			CollectionChanged(this, new CustomNotifyCollectionChangedArgs(olditems, newitems));
		}

		public bool Contains(T item)
		{
			return _internallist.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			_internallist.CopyTo(array, arrayIndex);
		}

		public bool Remove(T item)
		{
			object[] olditems = new object[] { item };
			object[] newitems = new object[] { };
			bool result = _internallist.Remove(item);
			// The event is raised whether or not the item was present; callers learn the outcome
			// only from the returned flag.
			CollectionChanged(this, new CustomNotifyCollectionChangedArgs(olditems, newitems));
			return result;
		}

		public int Count
		{
			get { return _internallist.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public int IndexOf(T item)
		{
			return _internallist.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			object[] newitems = new object[] { item };
			object[] olditems = new object[] { };
			_internallist.Insert(index, item);
			CollectionChanged(this, new CustomNotifyCollectionChangedArgs(olditems, newitems));
		}

		public void RemoveAt(int index)
		{
			var item = _internallist[index];
			object[] olditems = new object[] { item };
			object[] newitems = new object[] { };
			_internallist.RemoveAt(index);
			CollectionChanged(this, new CustomNotifyCollectionChangedArgs(olditems, newitems));
		}

		public T this[int index]
		{
			get { return _internallist[index]; }
			set
			{
				object[] newitems = new object[] { value };
				// The old value is captured before it is overwritten, so OldItems holds the
				// replaced item.
				object[] olditems = new object[] { _internallist[index] };
				_internallist[index] = value;
				CollectionChanged(this, new CustomNotifyCollectionChangedArgs(olditems, newitems));
			}
		}
	}
}
