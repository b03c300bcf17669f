using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Core.Clustering
{
    /// <summary>
    /// DBSCAN, Density based spatial clustering of applications with noise
    /// </summary>
    /// <typeparam name="T">The type of the objects in the population</typeparam>
    /// <remarks>
    /// http://en.wikipedia.org/wiki/DBSCAN
    /// </remarks>
    public class Dbscan<T>
    {
        #region Public Methods

        /// <summary>
        /// Count the neighbors of an object
        /// </summary>
        /// <param name="target">Target object</param>
        /// <param name="epsilon">Maximal distance between object </param>
        /// <param name="distanceMetric">Function that calculates distance between two objects</param>
        /// <param name="points">Collection to search the neighbors in</param>
        public static int CountNeighborsAt(T target, double epsilon, Func<T, T, double> distanceMetric,
                                           IEnumerable<T> points) =>
            points.Count(point => distanceMetric(target, point) <= epsilon);

        /// <summary>
        /// Creates a new instance of the DBSCAN clustering
        /// </summary>
        /// <param name="epsilon">Maximal distance between object </param>
        /// <param name="distanceMetric">Function that calculates distance between two similar objects</param>
        /// <param name="minPoints">minimal size of a cluster</param>
        /// <param name="points">The population to run the clustering algorithm on</param>
        public Dbscan(double epsilon, Func<T, T, double> distanceMetric, int minPoints, IList<T> points)
        {
            // Epsilon must be finite and at least 1e-10, and minPoints at least 3; otherwise
            // construction fails before any state is set.
            if (double.IsNaN(epsilon) || double.IsInfinity(epsilon) || epsilon < 1e-10 || minPoints < 3)
                throw new ArgumentOutOfRangeException();

            this.distanceMetric = distanceMetric;
            this.epsilon        = epsilon;
            this.minPoints      = minPoints;
            int size = points.Count;
            this.points = new ClusterPoint<T>[size];
            // Each item is wrapped with its own label slot, so duplicate values in the input are
            // labeled independently.
            for (int index = 0; index < size; index++)
            {
                T point = points[index];
                this.points[index] = new ClusterPoint<T>(point);
            }
        }

        /// <summary>
        /// Maximal distance between objects.
        /// </summary>
        public double Epsilon => epsilon;

        /// <summary>
        /// Minimal size of a cluster
        /// </summary>
        public int MinPoints => minPoints;

        /// <summary>
        /// Enumerate all clusters in the population
        /// </summary>
        public IEnumerable<T[]> EnumerateClusters()
        {
            if (!ComputePoints())
                throw new InvalidOperationException("Clusters can not be generated due to internal error in DBSCAN algorithm.");

            // Cluster ids run from 1 upward and are assigned consecutively, so the first empty id
            // ends enumeration; 255 is reserved for noise.
            for (var generation = (byte) 1; generation < InvalidLabel; generation++)
            {
                T[] cluster = (from p in points
                               where p.ClusterId == generation
                               select p.Value).ToArray();
                if (cluster.Length == 0)
                    yield break;
                yield return cluster;
            }
        }

        /// <summary>
        /// Enumerate a particular cluster containing a point
        /// </summary>
        /// <param name="target">The point that is part of the cluster</param>
        /// <remarks>
        /// DBSCAN is a DAG of cluster points.  The algorithm can parse a cluster from any point in it because each
        /// point in the cluster is reachable from any other point in the cluster by density.
        /// </remarks>
        public IEnumerable<T> EnumerateClusterAt(T target)
        {
            // Any earlier run leaves labels behind, so they are reset; this discards a completed
            // result and the next full enumeration recomputes it.
            if (state != ClusterState.Initial)
            {
                ClearLabels();
                state = ClusterState.Running;
            }

            Queue<ClusterPoint<T>> seedSet = GetNeighborsAt(target);
            // The neighbor count includes the target itself when it is in the population, since
            // its distance to itself is normally 0.
            if (seedSet.Count < MinPoints)
                yield break;

            // Marks labels as dirty so a later EnumerateClusters starts from cleared labels.
            state = ClusterState.Running;
            while (seedSet.Count > 0)
            {
                ClusterPoint<T> point = seedSet.Dequeue();

                // 222 is used here only as a visited mark and is distinct from cluster ids
                // assigned by ComputePoints during this walk.
                if (point.ClusterId == 222) continue;

                yield return point.Value;
                point.ClusterId = 222;

                Queue<ClusterPoint<T>> tempPointSet = GetNeighborsAt(point.Value);
                // Expansion needs MinPoints neighbors, the same as the seed check above.
                if (tempPointSet.Count < MinPoints) continue;

                Enqueue(seedSet, tempPointSet.Where(p => p.ClusterId != 222));
            }
        }

        #endregion

        #region Private Data

        private enum ClusterState
        {
            Initial,
            Running,
            Overflowed,
            Completed
        }

        /// <summary>
        /// Label 0 means unvisited, 255 means noise, and 1 to 254 are cluster ids.
        /// </summary>
        private const byte NotLabeled = 0;
        private const byte InvalidLabel = 255;

        private readonly Func<T, T, double> distanceMetric;
        private readonly ClusterPoint<T>[]  points;   // A list of the points to compute
        private ClusterState state;                   // Current state, used when guard against infinite loop occurs.
        private readonly double  epsilon;            // Neighborhood radius
        private readonly int     minPoints;          // Core point minimal dense

        #endregion

        #region Private Methods

        /// <summary>
        /// Computes DBSCAN points.
        /// </summary>
        /// <returns>True if computable</returns>
        private bool ComputePoints()
        {
            // Completed results are reused; an overflow is permanent; an interrupted
            // single-cluster walk is cleared first.
            switch (state)
            {
                case ClusterState.Completed:
                    return true;
                case ClusterState.Overflowed:
                    return false;
                case ClusterState.Running:
                    ClearLabels();
                    break;
            }

            byte counter = 0;
            ClusterPoint<T>[] points = this.points;

            for (int i = 0, length = points.Length; i < length; i++)
            {
                ClusterPoint<T> point = points[i];
                if (point.ClusterId == NotLabeled)
                {
                    Queue<ClusterPoint<T>> neighbors = GetNeighborsAt(point.Value);
                    if (neighbors.Count < MinPoints)
                    {
                        // A point labeled noise here is relabeled as a border point if a later
                        // cluster reaches it.
                        point.ClusterId = InvalidLabel; // InvalidLabel => NOISE
                    }
                    else
                    {
                        counter++;
                        // Only 254 cluster ids fit in a byte; reaching the 255th cluster aborts
                        // the whole run.
                        if (counter == InvalidLabel)
                        {
                            state = ClusterState.Overflowed;
                            return false;
                        }
                        point.ClusterId = counter;
                        // The neighbor queue includes the seed point itself, which is skipped
                        // because it is already labeled.
                        MergeNeighborsWithCluster(neighbors, counter);
                    }
                }
            }

            state = ClusterState.Completed;
            return true;
        }

        /// <summary>
        /// Get the matching neighbors of a particular target in the population (Using Nieghborhood radius)
        /// </summary>
        /// <param name="target">target object</param>
        private Queue<ClusterPoint<T>> GetNeighborsAt(T target)
        {
            var neighbors = new Queue <ClusterPoint<T>>();
            foreach (ClusterPoint<T> point in points)
                if (distanceMetric(target, point.Value) <= Epsilon)
                    neighbors.Enqueue(point);
            return neighbors;
        }

        /// <summary>
        /// Mark all points that are not already part of cluster and are neighbors of the queue elements
        /// as part of that cluster.
        /// </summary>
        /// <param name="seedSet">Queue (With elements that are marked as part of the cluster)</param>
        /// <param name="clusterLabel">Label for the cluster</param>
        private void MergeNeighborsWithCluster(Queue<ClusterPoint<T>> seedSet, byte clusterLabel)
        {
            while (seedSet.Count > 0)
            {
                ClusterPoint<T> point = seedSet.Dequeue();

                // Skips points already in any cluster; points marked noise are taken in as
                // border points.
                if (point.ClusterId > NotLabeled && point.ClusterId != InvalidLabel)
                    continue;

                // Set as cluster.
                point.ClusterId = clusterLabel;

                Queue<ClusterPoint<T>> neighbors = GetNeighborsAt(point.Value);
                // Border points get the label but do not spread the cluster further.
                if (neighbors.Count < MinPoints)
                    continue;
                
                // Only unlabeled or noise neighbors are queued; duplicates can still be queued and are
                // skipped when dequeued.
                Enqueue(seedSet, neighbors.Where(p => p.ClusterId <= 0 || p.ClusterId == InvalidLabel));
            }
        }

        /// <summary>
        /// Clears lables of all points
        /// </summary>
        private void ClearLabels()
        {
            foreach (ClusterPoint<T> point in points)
                point.ClusterId = NotLabeled;
        }

        /// <summary>
        /// Performs <see cref="Queue{T}.Enqueue"/> from collection to queue.
        /// </summary>
        private static void Enqueue(Queue <ClusterPoint<T>> queue, IEnumerable <ClusterPoint<T>> source)
        {
            foreach (ClusterPoint<T> point in source)
                queue.Enqueue(point);
        }

        #endregion
    }
}
