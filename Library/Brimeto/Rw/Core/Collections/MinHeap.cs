using System;
using System.Linq;

#pragma warning disable 1584,1570
namespace Brimeto.Rw.Core.Collections
#pragma warning restore 1584,1570
{
  /// <summary>
  /// A Minimum Heap contains a structure where the minimum key is the root of the tree.
  /// Properties: The root element has the smallest value
  ///             Its left and right subtrees are also Minimum Heaps.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <remarks>
  /// Accumulates O(logN) for Add & RemoveMin.
  /// Adapted to double keys.
  /// </remarks>
  public sealed class MinHeap<T>
  {
    /// <summary>
    /// The default capacity is 64.
    /// </summary>
    public const int DefaultCapacity = 64;

    /// <summary>
    /// The values.
    /// </summary>
    private T[] _values;
    /// <summary>
    /// The keys.
    /// </summary>
    private double[] _keys;
    /// <summary>
    /// Number of elements in MinHeap.
    /// </summary>
    private int _count;

    /// <summary>
    /// Memory allocated.
    /// </summary>
    private int _capacity;


    /// <summary>
    /// Initializes a new instance of the <see cref="MinHeap{T}" /> class.
    /// </summary>
    public MinHeap()
      : this(DefaultCapacity)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MinHeap{T}"/> class.
    /// </summary>
    /// <param name="capacity">The capacity.</param>
    public MinHeap(int capacity)
    {
      // Zero or negative capacity is rejected; doubling from zero would never grow the arrays.
      if (capacity < 1)
      {
        throw new ArgumentException(nameof(capacity));
      }
      _values = new T[capacity];
      _keys = new double[capacity];
      Capacity = capacity;
    }


    /// <summary>
    /// Gets the elements count.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
      get { return _count; }
      private set { _count = value; }
    }


    /// <summary>
    /// Gets the capacity.
    /// </summary>
    /// <value>The capacity.</value>
    public int Capacity
    {
      get { return _capacity; }
      private set { _capacity = value; }
    }


    /// <summary>
    /// Gets the value of the element with minimum key.
    /// </summary>
    /// <value>The min value.</value>
    public T MinValue
    {
      get
      {
        if (Count == 0)
        {
          throw new InvalidOperationException(nameof(Count));
        }
        return _values[0];
      }
    }


    /// <summary>
    /// Gets the minimum key.
    /// </summary>
    /// <value>The min key.</value>
    public double MinKey
    {
      get
      {
        if (Count == 0)
        {
          throw new InvalidOperationException(nameof(Count));
        }
        return _keys[0];
      }
    }


    /// <summary>
    /// Adds an element with the provided key and value to the Heap.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public void Add(double key, T value)
    {
      int count = Count;

      // When full, both arrays double together so keys and values stay at matching indices.
      // Example: 64 becomes 128.
      if (count >= Capacity)        // and array is not large enough
      {
        int newCapacity = Capacity * 2;

        Capacity = newCapacity;
        {                           // this allocates more array space
          T[] temp = new T[Capacity];
          System.Array.Copy(_values, temp, _values.Length);
          _values = temp;             // temp is T[] new size copy

          double[] temp2 = new double[Capacity];
          System.Array.Copy(_keys, temp2, _keys.Length);
          _keys = temp2;
        }
      }
      // The new item goes in the first free slot; Count still excludes it here, so propagateUp
      // indexes correctly.
      _values[Count] = value;

      _keys[Count] = key;           // insert

      propagateUp(Count);           // propagate up to proper location

      // The count is raised only after the heap order is restored.
      Count = count + 1;
    }


    /// <summary>
    /// Removes the element with minimum key from the Heap.
    /// </summary>
    /// <returns></returns>
    public T RemoveMin()
    {
      if (Count == 0)
      {
        throw new InvalidOperationException(nameof(Count));
      }
      // Decrementing first makes Count the index of the last item, which is moved to the root.
      Count--;

      T minValue = _values[0];
      // The vacated slot at Count still holds its old value and key; only the first Count entries
      // count as the heap.
      _values[0] = _values[Count];  // temporarily put bottom item in root

      _keys[0] = _keys[Count];      // move the key

      propagateDown(0);             // Propagate root down to proper location

      return minValue;
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
      T[] valueArray = this._values;
      // Only the used part is cleared, which releases references held by the values.
      Array.Clear(valueArray, 0, Count);
      Array.Clear(this._keys, 0, Count);
      Count = 0;
    }


    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Lists values in array order, not sorted order.
      string tokens = string.Join(",", _values.Take(Count).Select(s => s.ToString()).ToArray());
      return String.Format(@"tokens: {0}, Count = {1}", tokens, Count);
    }


    /// <summary>
    /// Propagates up.
    /// </summary>
    /// <param name="idx">The idx.</param>
    private void propagateUp(int idx)   // from idx up to the root if needed
    {
      // Parent of index i is (i-1)/2. Example: 5 and 6 both map to 2.
      int parent = (idx - 1) / 2;

      while (idx != 0)       // while not at the root
      {
        // A strict less-than means equal keys are not swapped, so ties keep their order along the
        // path.
        if (_keys[idx] < _keys[parent]) // if OUT of order...
        {
          {                      // swap
            T temp = _values[parent];
            _values[parent] = _values[idx];
            _values[idx] = temp;     // swap values
          }

          {
            double temp = _keys[parent];
            _keys[parent] = _keys[idx];
            _keys[idx] = temp;      // swap keys
          }


          idx = parent;              // then go to the parent

          parent = (idx - 1) / 2;

        }
        else
        {
          break;
        }
      }
    }


    /// <summary>
    /// Propagates down.
    /// </summary>
    /// <param name="idx">The idx.</param>
    private void propagateDown(int idx)    // from idx down if needed
    {
      // Children of index i are 2i+1 and 2i+2; the left child is the default minimum.
      int minChild = idx * 2 + 1;                  // find the smaller child first

      while (minChild < Count)  // if it is within heap
      {
        int otherChild = minChild + 1;
        // The right child is chosen only if it exists and has a strictly smaller key.
        if (otherChild < Count && _keys[minChild] > _keys[otherChild])
        {
          minChild = otherChild;                      // which one's the min child
        }

        if (_keys[idx] > _keys[minChild])          // if node is out of order...
        {
          {
            T temp = _values[minChild];            // swap MIN child with node
            _values[minChild] = _values[idx];      // swap values
            _values[idx] = temp;
          }

          {
            double temp = _keys[minChild];            // swap MIN child with node
            _keys[minChild] = _keys[idx];          // swap keys
            _keys[idx] = temp;
          }

          idx = minChild;                              // keep going

          minChild = idx * 2 + 1;                      // first child again...
        }
        else
        {
          break;
        }
      }
    }
  }
}
