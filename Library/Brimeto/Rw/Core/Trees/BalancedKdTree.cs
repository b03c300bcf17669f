using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Trees;

namespace Brimeto.Rw.Core.Trees
{
	/// <summary>
	/// Nearest-neighbor lookup tree (k-d tree).
	/// </summary>
	/// <typeparam name="T">The type of the values to store in nodes of the tree.</typeparam>
	public class BalancedKdTree<T>
	{
		private readonly int       dimension;
		private readonly double    midgap;
		private readonly BalancedKdTree<T> lower;
		private readonly BalancedKdTree<T> upper;
		private readonly double[][]        points;
		private readonly T[]               values;
		private readonly double[]          min_bound;
		private readonly double[]          max_bound;

		/// <summary>
		/// Create a KD-Tree.
		/// </summary>
		/// <param name="data">The data for populating the tree, the tree makes a copy of the array.</param>
		/// <param name="dim">The number of dimensions of the data points. The bigger this parameter is the more memory is used.</param>
		public BalancedKdTree(NodeData<T>[]   data, int dim) : this(data, dim, 24)
		{
		}

		/// <summary>
		/// Create a KD-Tree.
		/// </summary>
		/// <param name="data">The data for populating the tree, the tree makes a copy of the array.</param>
		/// <param name="dim">The number of dimensions of the data points. The bigger this parameter is the more memory is used.</param>
		/// <param name="bucketCapacity">The maximum number of data points in a leaf node (bucket). The smaller this parameter is the bigger memory overhead the tree uses, but is faster and vice-versa.
		/// <para>A good default value is about 24 (the default if you use the other constructor).</para></param>
		public BalancedKdTree(NodeData<T>[]   data, int dim, int bucketCapacity)
		{
			// A leaf holds up to bucketCapacity points; a capacity of 1 or less would keep the
			// split condition true for two points and is rejected up front.
			if (bucketCapacity < 2)
				throw new ArgumentException("bucketCapacity must be at least 2");

			int numberOfDataPoints = data.Length;
			if (numberOfDataPoints == 0)
				throw new ArgumentException("Cannot create tree with 0 data");

			// Every node, leaf or inner, keeps the bounding box of all points below it;
			// NearestNeighbor uses it to skip subtrees.
			var minmax = GetMinAndMax(data, dim);
			min_bound = minmax[0];
			max_bound = minmax[1];

			if (numberOfDataPoints <= bucketCapacity)
			{
				// We are a leaf
				// Copy the data so the buffer can be reused
				points = new double[numberOfDataPoints][];
				values = new T[numberOfDataPoints];
				for (int i = 0; i < numberOfDataPoints; i++)
				{
					points[i] = new double[dim];
					Array.Copy(data[i].Point, points[i], dim);
					values[i] = data[i].Value;
				}
				return;
			}

			// Splits along the axis with the widest spread, which keeps boxes closer to square
			// than cycling through axes.
			var splitDim = CalculateSplitDimension(MinBound, MaxBound, dim);
			this.dimension = splitDim;

			// Sorts the caller-supplied array in place, and inner nodes sort their half-arrays
			// again on each level.
			Array.Sort(data, new AxisComparer<T>(splitDim));
			// Index of the first "upper" node, lower tree is [0, pivot_index - 1]
			// Upper tree is [pivot_index, end].
			var pivotIndex = numberOfDataPoints / 2;

			// pivotIndex is at least 1 here because more than bucketCapacity (>= 2) points remain,
			// so index pivotIndex - 1 exists.
			var lowerMax = data[pivotIndex - 1].Point[splitDim];
			var upperMin = data[pivotIndex].Point[splitDim];

			// Splitting at the midpoint of the gap between the halves; with equal coordinates at
			// the pivot, midgap equals that value and points on it may lie in either child.
			midgap = (upperMin + lowerMax) / 2.0;

			// First half the data, keep the order of elements the same.
			var lowerData = new NodeData<T>[pivotIndex];
			Array.Copy(data, lowerData, pivotIndex);

			lower = new BalancedKdTree<T>(lowerData, dim, bucketCapacity);

			var upperLength = numberOfDataPoints - pivotIndex;
			var upperData = new NodeData<T>[upperLength];
			Array.Copy(data, pivotIndex, upperData, 0, upperLength);

			// Now create an upper tree from the last half of the data, keep the order of elements the same.
			upper = new BalancedKdTree<T>(upperData, dim, bucketCapacity);
		}

		/// <summary>
		/// The bounding box min bounds.
		/// </summary>
		public double[]    MinBound => min_bound;

	    /// <summary>
		/// The bounding box max bounds.
		/// </summary>
		public double[]    MaxBound => max_bound;

	    /// <summary>
	    /// Count the number of values in the tree.
	    /// </summary>
	    public int CountData()
	    {
	        if (IsLeaf) return points.Length;
	        return lower.CountData() + upper.CountData();
	    }

	    /// <summary>
	    /// Count the number of nodes in the tree.
	    /// </summary>
	    public int CountNodes()
	    {
	        if (IsLeaf) return 1;
	        return lower.CountNodes() + upper.CountNodes();
	    }

	    /// <summary>
	    /// Call an action for each node in the tree.
	    /// </summary>
	    /// <remarks>Use to build you own tree visualizer, debugger or exporter, etc.</remarks>
        public void DepthFirst(Action<BalancedKdTree<T>, int> visitorAction)
	    {
	        DepthFirst(visitorAction, 0);
	    }

        /// <summary>
        /// Call an action for each node in the tree.
        /// </summary>
        /// <remarks>Use to build you own tree visualizer, debugger or exporter, etc.</remarks>
	    public void DepthFirst(Action<BalancedKdTree<T>, int> visitorAction, int depth)
	    {
	        visitorAction(this, depth);
	        // Only inner nodes have children, so the null checks end the recursion at leaves.
	        lower?.DepthFirst(visitorAction, depth + 1);
	        upper?.DepthFirst(visitorAction, depth + 1);
	    }

	    /// <summary>
		/// Find the closest node.
		/// </summary>
		/// <param name="searchPoint">Location to match against.</param>
		///<returns>Closest object.</returns>
		public T       NearestNeighbor(double[] searchPoint)
		{
			// Distances throughout are squared, compared with squared box distances, so no square
			// root is taken.
			var closestDist = double.MaxValue;
			var closestValue = default(T);

			var pqueue = new Collections.MinHeap<BalancedKdTree<T>>();
			pqueue.Add(0, this);
			while (pqueue.Count > 0)
			{
				// The heap is keyed by each subtree's squared distance to the search point; once
				// the nearest box is no closer than the best hit, no remaining subtree can hold a
				// closer point.
				if (pqueue.MinKey >= closestDist)
					break; // Nothing closer
				var node = pqueue.RemoveMin();

				// Go through the tree until we hit a leaf.
				// On the way collecting points of interest.
				while (!node.IsLeaf)
				{
					var pointdifference = searchPoint[node.dimension];
					BalancedKdTree<T> other;
					// Descends to the side of midgap containing the search point; the other side
					// is queued only if its box could still hold a point within closestDist.
					if (pointdifference > node.midgap) // Search upper branch
					{
						other = node.lower;
						node = node.upper;
					}
					else
					{
						other = node.upper;
						node = node.lower;
					}

					var mindifference = AabbDistance(searchPoint, other.MinBound, other.MaxBound);
					if (mindifference <= closestDist)
						pqueue.Add(mindifference, other);
				}

				// We are in a leaf, do a brute force search
				var points = node.points;
				var pointslength = points.Length;
				var nodevalues = node.values;
				for (var i = 0; i < pointslength; i++)
				{
					var distance = SquaredEuclideanDistance(points[i], searchPoint);
					// Using <= means ties keep the last point examined. If all distances overflow
					// to infinity, default(T) is returned.
					if (distance <= closestDist)
					{
						closestDist  = distance;
						closestValue = nodevalues[i];
					}
				}
			}

			return closestValue;
		}

        /// <summary>
        /// Get a textual representation of this tree.
        /// </summary>
        public override string ToString()
        {
            var result = string.Join(Environment.NewLine, Print(0).ToArray());
            return result;
        }

		private bool IsLeaf => points != null;

	    private IEnumerable<string> Print(int level)
	    {
	        var prefix = string.Empty;
	        var childPrefix = string.Empty;
	        if (level > 0)
	        {
	            prefix = "--";
	            childPrefix = "--";
	        }

	        if (IsLeaf)
	        {
	            // Leaves print their point count; inner nodes print the split dimension and
	            // midgap.
	            yield return prefix + "[" + points.Length + "]";
	        }
	        else
	        {
	            // Invariant culture keeps the decimal separator independent of the current locale.
	            yield return string.Format(CultureInfo.InvariantCulture, "{0}{1}(Mid: {2})", prefix, dimension, midgap);
	        }

	        if (lower != null)
	        {
	            foreach (var child in lower.Print(level + 1))
	                yield return childPrefix + child;
	        }

	        if (upper != null)
	        {
	            foreach (var child in upper.Print(level + 1))
	                yield return childPrefix + child;
	        }
	    }

		private static double SquaredEuclideanDistance(double[] a, double[] b)
		{
			double distance = 0.0;
			for (var i = 0; i < a.Length; i++)
			{
				var dif = a[i] - b[i];
				distance += dif * dif;
			}
			return distance;
		}

		private static double AabbDistance(double[] point, double[] mins, double[] maxes)
		{
			double distance = 0;
			// Axes where the point lies inside the box add nothing, so a point inside the box has
			// distance 0. Example: point (5,0), box x 0..2, y 0..1 gives 3*3 = 9.
			for (var i = 0; i < point.Length; i++)
			{
				if (point[i] < mins[i])
				{
					var jump  = point[i] - mins[i];
					distance += jump * jump;
					continue;
				}
				if (point[i] > maxes[i])
				{
					var jump  = point[i] - maxes[i];
					distance += jump * jump;
				}
			}
			return distance;
		}

		private static double[][] GetMinAndMax(NodeData<T>[] data, int dimension)
		{
			var min = new double[dimension];
			var max = new double[dimension];
			for (var j = 0; j < dimension; j++)
			{
				// Seeded with the extremes so the first point always replaces both values.
				min[j] =  double.MaxValue;
				max[j] =  double.MinValue;
			}


			foreach (var node in data)
			{
				var p = node.Point;
				for (var j = 0; j < dimension; j++)
				{
					if (p[j] < min[j])
					{ min[j] = p[j]; }
					if (p[j] > max[j])
					{ max[j] = p[j]; }
				}
			}

			return new [] {min,max};
		}

		private static int CalculateSplitDimension(double[] min, double[] max, int dim)
		{
			// Ties keep the lower axis because only a strictly larger spread replaces it.
			var split = max[0] - min[0];
			var dimension = 0;
			for (var i = 1; i < dim; i++)
			{
				var delta = max[i] - min[i];

				if (delta > split)
				{
					split = delta;
					dimension = i;
				}
			}
			return dimension;
		}
	}

	/// <summary>
	/// Point format containing both an N-dimensional point and data. A list of these is used to construct a kd-tree.
	/// </summary>
	public class NodeData<T>
	{
	    /// <summary>
	    /// Create a KD-Tree point.
	    /// </summary>
	    /// <param name="point">The N-dimensional coordinate/point in space</param>
	    public NodeData(double[] point, T value)
		{
			Point = point;
			Value = value;
		}

	    /// <summary>
	    /// The point in space.
	    /// </summary>
	    public double[] Point { get; private set; }

	    /// <summary>
	    /// The value for the point.
	    /// </summary>
	    public T Value { get; private set; }
	}
}

internal class AxisComparer<T0> : IComparer<NodeData<T0>>
{
	private readonly int dimension;
    internal AxisComparer(int dimension)
    {
        this.dimension = dimension;
    }

    public int Compare(NodeData<T0> a, NodeData<T0> b)
    {
        return a.Point[dimension].CompareTo(b.Point[dimension]);
    }
}
