/*
 * Keeps the most recent items in a fixed-size array, overwriting the oldest once it is full.
 * _start holds the physical slot of the oldest item, and the indexer maps a logical position to
 * (_start + index) % Capacity, so every read and write sees items from oldest to newest. _index is
 * a version number that Add and Clear increase; the enumerator records it when created and throws
 * from MoveNext or Reset once it has changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Brimeto.Rw.Core.Collections
{
	public sealed class RingBuffer <T> : ICollection <T>
	{
		private readonly T [] _buffer;
		private int _start;
		/// <summary>
		/// A version stamp rather than a position; only the enumerator compares it.
		/// </summary>
		private int _index;
		private int _count;

		public RingBuffer (int capacity)
		{
			// A capacity of zero would make the modulo in the indexer and in Add divide by zero.
			if (capacity <= 0)
				throw new ArgumentOutOfRangeException (nameof (capacity));
			_buffer = new T [capacity];
			Count = 0;
		}

		public T this [int index]
		{
			get => _buffer [(_start + index) % Capacity];
			private set => _buffer [(_start + index) % Capacity] = value;
		}

		public int Capacity => _buffer.Length;

		public int Count
		{
			get => _count;
			private set => _count = value;
		}

		public bool IsReadOnly => false;

		public void Add(T item)
		{
			_index++;
			int start = _start;
			int count = Count;
			int capacity = Capacity;
			// Writes to the slot just past the newest item, which is the oldest item's slot when
			// full. Example: capacity 3 holding 1, 2, 3 from start 0; adding 4 writes slot 0 and
			// moves start to 1, so the items now read 2, 3, 4.
			_buffer [(start + count) % capacity] = item;
			if (count < capacity)
				Count = count + 1;
			else
				_start = (start + 1) % capacity;
		}

		public void Clear ()
		{
			_index++;
			Array.Clear(_buffer, 0, Capacity);
			_start = 0;
			Count = 0;
		}

		public bool Contains (T item)
		{
			for (var i = 0; i < Count; i++)
			{
				if (EqualityComparer <T>.Default.Equals (this [i], item))
					return true;
			}

			return false;
		}

		public bool Remove (T item)
		{
			for (var i = 0; i < Count; i++)
			{
				if (!EqualityComparer <T>.Default.Equals (this [i], item))
					continue;
				// Later items move down one place; the freed last slot is cleared.
				for (var j = i; j < Count - 1; j++)
					this [j] = this [j + 1];
				this [Count - 1] = default;
				Count--;
				return true;
			}

			return false;
		}

		public void CopyTo (T [] array, int arrayIndex)
		{
			if (array == null)
				throw new ArgumentNullException (nameof (array));
			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException (nameof (arrayIndex));
			// Stops when the target array runs out, so a short array gets only the oldest items
			// that fit.
			for (var i = 0; i < Count && arrayIndex < array.Length; i++, arrayIndex++)
			{
				array [arrayIndex] = this [i];
			}
		}

		public IEnumerator <T> GetEnumerator () => new Enumerator2(this);

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator();

		public override string ToString ()
		{
			var sb = new StringBuilder ("[");
			for (var i = 0; i < Count; i++)
			{
				sb.Append (this [i]);
				if (i < Count - 1)
					sb.Append (", ");
			}

			// The text ends with the count on its own line after the bracketed items, for example
			// "[1, 2]" and then "2".
			sb.Append (']');
			sb.AppendLine();
			sb.Append (Count);
			return sb.ToString();
		}

		private struct Enumerator2 : IEnumerator <T>
		{
			private readonly RingBuffer <T> _parent;
			private readonly int          _version;
			private          int          _index;
			private          T            _current;

			internal Enumerator2 (RingBuffer <T> buffer)
			{
				_parent  = buffer;
				// Captured once, so any later Add or Clear on the parent is caught by MoveNext.
				_version = buffer._index;
				_index   = 0;
				_current = default;
			}

			public T Current
			{
				get => _current;
				private set => _current = value;
			}

			object IEnumerator.Current => Current;

			public bool MoveNext ()
			{
				if (_parent._index != _version)
					throw new InvalidOperationException
						("Invalid operation during enumeration.  The enumeration operation may not proceed due to changes made to the collection");
				if (_index < _parent.Count)
				{
					// Reads through the parent's indexer, so items come out oldest first.
					Current = _parent [_index++];
					return true;
				}

				Current = default;
				return false;
			}

			public void Reset()
			{
				if (_parent._index != _version)
					throw new InvalidOperationException("Out of sync.");
				_index = 0;
				Current = default;
			}

			public void Dispose ()
			{
			}
		}
	}
}
