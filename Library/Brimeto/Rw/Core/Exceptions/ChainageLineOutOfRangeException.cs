using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Exceptions
{
    /// <summary>
    /// This exception is thrown if a calculated chainage line that is used for displaying graphs does not cover
    /// the complete graph or would display a too small/large region for the graph.
    /// </summary>
    [Serializable]
    public sealed class ChainageLineOutOfRangeException : Exception
    {
        /// <summary>
        /// The values are held in readonly fields, so they cannot change after construction.
        /// </summary>
        private readonly bool _isStart;
        private readonly double _distance;
        private readonly double _projectionAngleRad;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="isStart">True if the chainage line is exceeded at the start, false if at the end.</param>
        /// <param name="distance">Distance by which the chainage line is exceeded.</param>
        /// <param name="projectionAngleRad">Projection angle in [rad].</param>
        public ChainageLineOutOfRangeException(bool isStart, double distance, double projectionAngleRad)
            : base(GetMessage(isStart, distance))
        {
            // The projection angle is kept for handlers only and is not included in the message.
            _isStart = isStart;
            _distance = distance;
            _projectionAngleRad = projectionAngleRad;
        }

        private static string GetMessage(bool isStart, double distance)
        {
            // This chooses which end of the chainage line the message names, based on isStart.
            string from = isStart ? "start" : "end";

            // The invariant format gives the same decimal separator on any culture.
            return string.Format(NumberFormatInfo.InvariantInfo, @"Calculated chainage line is too short or too long; it starts at {0} with distance {1}. The geometry may be too short.", from, distance);
        }

        /// <summary>
        /// Boolean value if chainage line is exceeding the line at the start (true) or end (false).
        /// </summary>
        public bool IsStart
        {
            get { return _isStart; }
        }

        /// <summary>
        /// Distance by which the chainage line start or end is exceeded.
        /// </summary>
        public double Distance
        {
            get { return _distance; }
        }

        /// <summary>
        /// By how much was the projection of the geometry to the chainage line perpendicular at the chainage line start or end.
        /// </summary>
        public double ProjectionAngleRad
        {
            get { return _projectionAngleRad; }
        }
    }
}
