namespace Brimeto.Rw.Core.Track.Metadata.Generic.ChainageScalePoints
{
    using System;
    using System.Collections.Generic;

    using Brimeto.Rw.Core.Interpolation.Parametric;
    using Brimeto.Rw.Core.Track.Chainage;

    /// <summary>
    /// A point that relates distance along (a parametric location, or chainage) to offset.
    /// </summary>
    /// <remarks>
    /// Note that while <see cref="ParametricLocation"/> is a location, this class is not called
    /// <code>ChainageOffsetLocation</code> because that term is used in M4. Also, the &quot;point&quot; in
    /// <code>ChainageOffsetPoint</code> is easily confused to be a 3D or even 2D coordinate by those unfamiliar
    /// with Bentley InRoads.
    /// </remarks>
    public readonly struct ChainageScalePoint : IEquatable<ChainageScalePoint>
    {
        /// <summary>
        /// Attempt to create a scale point for the start implied by a scale schedule.
        /// </summary>
        /// <param name="chainage">
        /// The chainage line where the scale schedule is applied.
        /// </param>
        /// <param name="scalePoints">
        /// The non empty ordered sequence of scale points in the scale schedule.
        /// </param>
        /// <param name="start">
        /// Receives the implicit start scale point. When no valid scale point exists, the default instance
        /// is returned.
        /// </param>
        /// <returns>
        /// Returns <code>true</code> when a valid implicit start scale point was created.
        /// </returns>
        /// <remarks>
        /// No implicit start is implied when the scale schedule starts at the start of the chainage line.
        /// </remarks>
        public static bool TryCreateImplicitStart(ChainageLine chainage, IList<ChainageScalePoint> scalePoints, out ChainageScalePoint start)
        {
            start = default(ChainageScalePoint);
            if (scalePoints == null || scalePoints.Count == 0)
            {
                return false;
            }
            BSpline spline = chainage.Spline;
            // The first knot is taken as the parametric start of the chainage line.
            double num = spline.Knots[0];
            ChainageScalePoint chainageScalePoint = scalePoints[0];
            // A first point at or before the first knot means the schedule already covers the
            // start of the line.
            if (chainageScalePoint.ParametricLocation <= num)
            {
                return false;
            }
            double num2 = spline.Length2D(num, chainageScalePoint.ParametricLocation);
            // Gaps of 0.001 or less in plan length are treated as the schedule already touching
            // the start, so no implicit point is made. The negated test also rejects a NaN length.
            if (!(num2 > 0.001))
            {
                return false;
            }
            // ValidateScalePoints throws when the schedule has fewer than two points, so a single
            // point schedule that passes the checks above still ends in an ArgumentException here.
            // Rising stations mean the start lies below the first station. For example, first
            // station 100.0 with a 25.0 gap gives 75.0, and falling stations give 125.0.
            double internalStation = ((!ValidateScalePoints(scalePoints)) ? (chainageScalePoint.InternalStation + num2) : (chainageScalePoint.InternalStation - num2));
            start = new ChainageScalePoint(num, internalStation);
            return true;
        }

        /// <summary>
        /// Attempt to create a scale point for the end implied by a scale schedule.
        /// </summary>
        /// <param name="chainage">
        /// The chainage line where the scale schedule is applied.
        /// </param>
        /// <param name="scalePoints">
        /// The non empty ordered sequence of scale points in the scale schedule.
        /// </param>
        /// <param name="end">
        /// Receives the implicit end scale point. When no valid scale point exists, the default instance
        /// is returned.
        /// </param>
        /// <returns>
        /// Returns <code>true</code> when a valid implicit end scale point was created.
        /// </returns>
        /// <remarks>
        /// No implicit end is implied when the scale schedule ends at the end of the chainage line.
        /// </remarks>
        public static bool TryCreateImplicitEnd(ChainageLine chainage, IList<ChainageScalePoint> scalePoints, out ChainageScalePoint end)
        {
            end = default(ChainageScalePoint);
            if (scalePoints == null || scalePoints.Count == 0)
            {
                return false;
            }
            BSpline spline = chainage.Spline;
            // The last knot is taken as the parametric end of the chainage line.
            double num = spline.Knots[spline.Knots.Length - 1];
            ChainageScalePoint chainageScalePoint = scalePoints[scalePoints.Count - 1];
            // A last point at or after the final knot means the schedule already covers the end of
            // the line.
            if (chainageScalePoint.ParametricLocation >= num)
            {
                return false;
            }
            double num2 = spline.Length2D(chainageScalePoint.ParametricLocation, num);
            // The same 0.001 threshold as the start case keeps a near zero tail from adding an
            // extra point.
            if (!(num2 > 0.001))
            {
                return false;
            }
            // This mirrors the start case. With rising stations the end lies above the last
            // station, so a last station of 500.0 and a 40.0 gap gives 540.0, and falling stations
            // give 460.0.
            double internalStation = ((!ValidateScalePoints(scalePoints)) ? (chainageScalePoint.InternalStation - num2) : (chainageScalePoint.InternalStation + num2));
            end = new ChainageScalePoint(num, internalStation);
            return true;
        }

        /// <summary>
        /// Validate that the scale points are ordered by parametric location and that their internal stations
        /// consistently increase or decrease.
        /// </summary>
        /// <param name="scalePoints">
        /// The ordered sequence of non empty scale points.
        /// </param>
        /// <returns>
        /// Returns <code>true</code> when the internal stations increase, and <code>false</code> when the
        /// internal stations decrease.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="scalePoints"/> is <code>null</code>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="scalePoints"/> does not contain at least two scale points, when two
        /// scale points are in the wrong order or the same parametric location, or when the internal stations
        /// change direction.
        /// </exception>
        internal static bool ValidateScalePoints(IList<ChainageScalePoint> scalePoints)
        {
            if (scalePoints == null)
            {
                throw new ArgumentNullException("scalePoints");
            }
            // At least two points are needed, because the direction is taken from the first and
            // last points.
            if (scalePoints.Count -1 < 1)
            {
                throw new ArgumentException(scalePoints.Count.ToString(), "scalePoints");
            }
            // The direction comes from comparing the first and last stations only. The loop then
            // requires every step to follow that direction, so a schedule with equal end stations
            // is checked as falling and any rise inside it throws.
            bool flag = (scalePoints[0].InternalStation < scalePoints[scalePoints.Count - 1].InternalStation);
            for (int i = 1; i < scalePoints.Count; i++)
            {
                ChainageScalePoint chainageScalePoint = scalePoints[i - 1];
                ChainageScalePoint chainageScalePoint2 = scalePoints[i];
                // Parametric locations must strictly increase, so a duplicate location is rejected
                // as well as a reversed one.
                if (chainageScalePoint.ParametricLocation >= chainageScalePoint2.ParametricLocation)
                {
                    throw new ArgumentException("The parametric location of a scale point is not exceeding the location of the prior point.");
                }
                // Equal neighbouring stations are rejected in both directions, because the tests
                // use >= and <=.
                if (flag && chainageScalePoint.InternalStation >= chainageScalePoint2.InternalStation)
                {
                    throw new ArgumentException("The internal station of a scale point is not exceeding the station of the prior point.");
                }
                if (!flag && chainageScalePoint.InternalStation <= chainageScalePoint2.InternalStation)
                {
                    throw new ArgumentException("The internal station of a scale point is not less than the station of the prior point.");
                }
            }
            return flag;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChainageScalePoint"/> <code>struct</code>.
        /// </summary>
        /// <param name="parametricLocation">
        /// The parametric location.
        /// </param>
        /// <param name="internalStation">
        /// The reference station.
        /// </param>
        public ChainageScalePoint(double parametricLocation, double internalStation)
        {
            ParametricLocation = parametricLocation;
            InternalStation = internalStation;
        }

        /// <summary>
        /// The parametric location.
        /// </summary>
        public readonly double ParametricLocation;

        /// <summary>
        /// The reference station.
        /// </summary>
        public readonly double InternalStation;

        /// <inheritdoc/>
        public override string ToString()
        {
            // The "p" format multiplies by 100 again after the explicit scaling. For example, a
            // location of 0.25 prints as 2,500.00 % and not as 25 %.
            return string.Format(
                System.Globalization.NumberFormatInfo.InvariantInfo,
                "{0:p}={1:F4}", 
                100.0 * this.ParametricLocation, 
                this.InternalStation);
        }

        /// <inheritdoc/>
        public bool Equals(ChainageScalePoint other)
        {
            var x = ParametricLocation;
            // double.Equals treats NaN as equal to NaN, unlike ==, so points holding NaN still
            // compare equal to themselves and match their hash code.
            if (x.Equals(other.ParametricLocation))
            {
                return InternalStation.Equals(other.InternalStation);
            }
            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = ParametricLocation.GetHashCode();
                // The 397 multiplier mixes the two fields so that swapped values usually hash
                // differently. Unchecked lets the product wrap on overflow instead of throwing.
                hashCode = (hashCode * 397) ^ InternalStation.GetHashCode();
                return hashCode;
            }
        }
        
        /// <inheritdoc/>
        public static bool operator ==(ChainageScalePoint left, ChainageScalePoint right)
        {
            return left.Equals(right);
        }

        /// <inheritdoc/>
        public static bool operator !=(ChainageScalePoint left, ChainageScalePoint right)
        {
            return !left.Equals(right);
        }
    }
}
