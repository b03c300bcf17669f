/*
 * Minimizes a function of a Vector by the downhill simplex method. Minimize builds
 * dimension-plus-one vertices around the start, then alternates BestVertex, which ranks vertices
 * by cached function value, with Iteration. Iteration moves the worst vertex by reflecting,
 * expanding or contracting it through the centroid of the others, or shrinks all vertices toward
 * the best. Reflect updates _mean incrementally, so any other change to _vertices must be followed
 * by RecalculateMean.
 */
using System;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Optimization.SimplexMinimizer
{
    /// <summary>
    /// Nelder–Mead (downhill simplex) minimizer class
    /// </summary>
    public class Simplex
    {
        private readonly int _dim;
        private readonly Func<Vector, double> _function;
        private readonly double[] _functionValues;
        private readonly double _tolerance;
        private readonly Vector[] _vertices;
        /// <summary>
        /// Holds the sum of all vertices, not their average; Reflect divides by _dim itself.
        /// </summary>
        private Vector _mean;

        public static Vector
            Minimize(Vector start, double range, Func<Vector, double> function, double tolerance = 1e-15,
                int maxIterations = 100000)
        {
            if (start == null) throw new ArgumentNullException("start");
            //generating vertices
            var setup = new Vector[start.Dimension() + 1];
            // Each further vertex is start offset by range along one axis, so start (0,0) with
            // range 1 gives (0,0), (1,0), (0,1).
            setup[0] = start;

            for (var i = 1; i < setup.Length; i++)
            {
                Vector updated = new Vector(start.Dimension());
                updated[i - 1] = range;
                updated += start;
                setup[i] = updated;
            }

            var simplex = new Simplex(setup, function, tolerance);

            simplex.BestVertex(out int worst, out int nextWorst, out int best);

            // Returns the best vertex once the best and worst values agree within tolerance, and
            // null if the loop ends first.
            for (var i = 0; i <= maxIterations; i++)
            {
                if (simplex.IsWithinTolerance(best, worst))
                {
                    return simplex._vertices[best];
                }
                simplex.Iteration(worst, best, nextWorst);
                simplex.BestVertex(out worst, out nextWorst, out best);
            }

            return null;
        }

        private Simplex(Vector[] vertices, Func<Vector, double> function, double tolerance)
        {
            // An n-dimensional simplex has n+1 vertices, so every vertex must have dimension one
            // less than the vertex count.
            _dim = vertices.Length - 1;

            foreach (var v in vertices)
            {
                int dim = v.Dimension();
                if (dim != _dim)
                {
                    throw new InvalidDataException
                        (string.Format("Vector dimension is {0}, should be {1}.", dim, _dim));
                }
            }

            _vertices = vertices;
            RecalculateMean();

            _function = function;
            _functionValues = _vertices.Select(MakeWork).ToArray();
            _tolerance = tolerance;
        }

        private void Iteration(int worst, int best, int nextWorst)
        {
            double pro = Reflect(worst, -1.0);

            // Reflection is at least as good as the best vertex
            if (pro <= _functionValues[best])
            {
                // When the reflection was accepted, index worst now holds it, so 2.0 tries a point
                // twice as far from the centroid, kept only if lower still.
                Reflect(worst, 2.0);
                return;
            }

            // The reflection beat the next-worst vertex, so it is kept without expansion.
            if (pro < _functionValues[nextWorst])
            {
                return;
            }

            // Reflection is not better than the next worst vertex
            double pos = _functionValues[worst];
            if (Reflect(worst, 0.5) < pos)
            {
                return;
            }

            // Contraction failed, so every other vertex moves halfway toward the best; the sum is
            // then rebuilt because Reflect's incremental update does not cover this step.
            for (var i = 0; i < _vertices.Length; i++)
            {
                if (i != best)
                {
                    _vertices[i] = 0.5 * (_vertices[i] + _vertices[best]);
                    _functionValues[i] = _function(_vertices[i]);
                }
            }
            RecalculateMean();
        }

        private void BestVertex(out int worst, out int nextWorst, out int best)
        {
            // Find the worst, next worst, and best vertices in the simplex.
            // Iteration will try to replace the worst vertex with a better one.
            worst = 0;
            best = 0;
            // Seeding from vertices 0 and 1 needs at least two vertices, so the start vector must
            // have dimension at least one.
            nextWorst = 1;

            if (_functionValues[0] > _functionValues[1])
            {
                worst = 1;
                nextWorst = 0;
            }

            for (var i = 0; i < _functionValues.Length; i++)
            {
                double value = _functionValues[i];
                if (value > _functionValues[worst])
                {
                    nextWorst = worst;
                    worst = i;
                }
                else if (value > _functionValues[nextWorst] && i != worst)
                {
                    nextWorst = i;
                }

                if (value < _functionValues[best])
                {
                    best = i;
                }
            }
        }

        private bool IsWithinTolerance(int best, int worst)
        {
            // The relative spread is 2|fb-fw|/(|fb|+|fw|); for 1 and 1.001 it is about 0.001. The
            // 1e-20 term prevents division by zero when both values are zero.
            double epsilon = Math.Abs(_functionValues[best]) + Math.Abs(_functionValues[worst]);
            double difference = Math.Abs(_functionValues[best] - _functionValues[worst]);
            return 2.0 * difference / (epsilon + 1.0e-20) < _tolerance;
        }

        private double Reflect(int dimension, double reflectionCoefficient)
        {
            // With c the centroid of the other vertices and w this vertex, the candidate works out
            // to (1-a)c + a·w. So a=-1 reflects, 2 expands and 0.5 contracts; for others (0,0) and
            // (2,0) with w at (1,2), a=-1 gives (1,-2).
            double scale = (1 - reflectionCoefficient) / _dim;
            var coefficient = (scale - reflectionCoefficient);
            Vector reflectionVertex = _mean * scale - _vertices[dimension] * coefficient;
            double reflection = _function(reflectionVertex);
            // The candidate replaces the vertex only if it is lower, updating the sum in place.
            // The value is returned either way so Iteration can compare it.
            if (reflection < _functionValues[dimension])
            {
                _mean -= _vertices[dimension];
                _mean += reflectionVertex;
                _vertices[dimension] = reflectionVertex;
                _functionValues[dimension] = reflection;
            }

            return reflection;
        }

        private void RecalculateMean()
        {
            _mean = new Vector(_dim);
            foreach (var v in _vertices)
            {
                _mean += v;
            }
        }

        private double MakeWork(Vector vector)
        {
            return _function(vector);
        }
    }
}
