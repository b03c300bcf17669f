namespace Brimeto.Rw.Core.Interpolation.Parametric
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using VectorMath;
    using Utils;
    using Serialization;

    /// <summary>
    /// Represents a B-Spline which can be evaluated by any given parametric station.
    /// Follows the implementation as described in 'THE NURBS BOOK'.
    /// </summary>
    /// <summary>
    /// The B-Spline parameterization allows for more  finely detailed movements in the curve's shape by constraining it to be single-valued relative to its independent variable.
    /// The cubic spline form of a B-Spline is a C2 continuous function that offers greater flexibility and control over approximation compared to a plain cubic spline.
    /// Control points are multidimensional shape points which can influence the whole B-Spline shape using a local impact mechanism.
    /// B-Spline curves are often constructed from many control points, which makes the shape very flexible.
    /// Constrolling a BSpline curves shape can be done by moving one or multiple controlpoints.
    /// </summary>
    public sealed class BSpline : IEquatable<BSpline>
    {
        internal const int Degree = 3; // The knot vector definition possesses one knot multiplicity at each end (Equal with NURBS Book definition p = 3) 
        internal const int Order = Degree + 1; // Number of extra knot values is degree + 1 (Equal with NURBS Book definition) 

        public const double DefaultMinimumPointDistance = 3.0; // meter

        private const string SerializerTagName = "BSpline";
        private static readonly byte[] serializerTag = ByteConverter.ConvertSerializerTag(SerializerTagName);

        // the original datapoints number
        private readonly int numDataPoints;

        // The individual pieces over which the function is defined are joined together smoothly by a vector of ’knots’.
        // In addition to the control points, there is one more parameter that governs the way a B-spline is put together.
        // This is the **knot vector**.
        // Note that this knot vector defines at which point (station) we are on the curve and hen evaluated to the point on the curve.
        // http://www.idav.ucdavis.edu/education/CAGDNotes/CAGDNotes/NUBS-with-Easy-Inserti/NUBS-with-Easy-Inserti.html
        private readonly double[] knots;

        // Control points (or De Boor Points or de Boor-Cox points or de Casteljau Points)
        // In the case of computer-aided geometric design (CAGD), control points are features of a B-Spline Curve.
        // Control point coordinates are those of a B-Spline, and four-dimensional control point coordinates are those of a NURBS curve.
        // A “control polygon” is formed by simply joining up the control points with straight lines in their natural order.
        // The resulting shape can then be used by other functions to describe the actual curve shape of the B-Spline.
        // De Casteljau vertices are determined by De Casteljau's Algorithm, which is a recursive definition for the definition of a Bezier curve using an algebraic approach.
        // http://www.idav.ucdavis.edu/education/CAGDNotes/CAGDNotes/Control-Polygon-default.html
        // https://ia802908.us.archive.org/26/items/TheNURBSBOOK/TheNURBSBOOK.pdf
        private readonly Point3D[] controlPoints;

        // table mapping knot indices a linearized knot value
        private double[] linearizedKnots = null;

        // approximated length or NaN when not (yet) computed
        private double maxLinearizationError = 0.0005;
        private double cachedLength = double.NaN;

        private double cachedLength2D = double.NaN;

        /// <summary>
        /// <param name="points">A set of defining points from which  the controlpoints must be constructed.   
        /// Consecutive datapoint must not be more than 50cm apart.
        /// Duplicate points will automaticly be removed.
        /// </param>
        /// </summary>
        public BSpline(IEnumerable<Point3D> points, double minimumPointDistance)
            : this(points.VerifyContinousDirection().FilterMinDistance(minimumPointDistance))
        {
        }

        internal BSpline(IEnumerable<Point3D> datapoints)
        {
            // Consecutive datapoints must not be more than 50cm apart and no duplicate points.
            if ( datapoints == null )
            {
                throw new ArgumentNullException(nameof(datapoints));
            }

            Point3D[] points = datapoints.VerifyContinousDirection().ToArray();
            if ( points.Length < 2 )
            {
                throw new ArgumentException(nameof(points));
            }

            // construct B-Spline
            numDataPoints = points.Length;
            // The fitter fills the knot vector through the out parameter; knots and control points
            // must stay paired, since evaluation indexes both together.
            controlPoints = new BSplineFitter().InterpolatePoints(points, out double[] fittedKnots);
            knots = fittedKnots;
        }

        internal BSpline(double[] knots, Point3D[] controlpoints)
        {
            if ( knots == null || controlpoints == null )
            {
                throw new ArgumentNullException();
            }

            int numberOfControlpoints = controlpoints.Length;
            int numberOfKnots = knots.Length;
            // The knot vector is one value longer than the number of controlpoints plus the degree of the curve:
            if ( numberOfKnots != (numberOfControlpoints + Order) )
            {
                throw new ArgumentException("The numer of knot values needs to be the num of control points + ClassDefinitionFactor (i.e. 4) ");
            }

            // With n data points the fitted knot vector has n + 6 entries (n + 2 control points
            // plus Order 4), so this recovers n.
            int numberOfDatapoints = numberOfKnots - 6; // giving `n'
            if ( numberOfDatapoints < 2 )
            {
                throw new ArgumentException(nameof(knots));
            }

            this.knots = knots;
            controlPoints = controlpoints;
            numDataPoints = numberOfDatapoints;
        }
        /// <summary>
        /// Creates a deep copy of the given B-Spline.
        /// </summary>
        private BSpline(BSpline original)
        {
            numDataPoints = original.NumDataPoints;
            maxLinearizationError = original.MaxLinearizationError;

            int len = original.Knots.Length;
            knots = new double[len];
            // Copies the arrays so the copy and the original can be reversed independently. Cached
            // lengths and samples start empty and are recomputed on demand.
            Array.Copy(original.Knots, Knots, len);
            len = original.ControlPoints.Length;
            controlPoints = new Point3D[len];
            Array.Copy(original.ControlPoints, ControlPoints, len);
        }

        /// <summary>
        /// The original number of individual observations used to construct the spline.
        /// This could for instance be one per second, so each of these points has a status
        /// from setting that is not associated with a unique control point.
        /// </summary>
        public int NumDataPoints => numDataPoints;

        /// <summary>
        /// The control points are points of reference which the actual B-Spline is defined by.
        /// A control polygon is formed by simply joining up the control points with straight lines in their natural order.
        /// The resulting shape can then be used by other functions to describe the actual curve shape of the B-Spline.
        /// http://www.idav.ucdavis.edu/education/CAGDNotes/CAGDNotes/Control-Polygon-default.html
        /// </summary>
        public Point3D[] ControlPoints => controlPoints;

        /// <summary>
        /// The knot vector is used to uniquely identify a real number (the knot value) associated with each control point.
        /// The knot value is not controlled by the client. The knot value is simply a float field and has no real predefined meaning.
        /// The knot vector is a list of controlPoints.Length + 4 double values that are used in the spline math, and are usually uniformly increasing.
        /// Knots on a B-Spline curve are relative to the numbering of the control points.
        /// Knot locations are also sometimes determined by which basis function they are associated with.
        /// </summary>
        /// <summary>
        /// 1.  The knot vector indicates where and how the control points affect the curve.
        /// 2.  Together with the degree (in a spline math sense of the word) of the curve it also determines how the curve evaluates the control points.
        /// </summary>
        public double[] Knots => knots;

        /// <summary>
        /// Maximum linearization error allowed. The recursion will stop when two neighbouring linearized knots
        /// are closer to each other than this given amount. Setting this property will also clear out the cached
        /// linearized knot cache.
        /// </summary>
        public double MaxLinearizationError
        {
            get => maxLinearizationError;
            set
            {
                if ( value <= 0.0 )
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Maximum linearization should be greater than zero. Value provide = " + value);
                }

                maxLinearizationError = value;

                // Cached lengths and samples depend on the tolerance, so they are cleared to force
                // a recomputation with the new value.
                cachedLength = double.NaN;
                cachedLength2D = double.NaN;

                linearizedKnots = null;
            }
        }

        #region Evaluation


        public Point3D EvaluateAtIndex(int index)
        {
            double t = KnotValueForIndex(index);
            return EvaluateAtParametric(t);
        }

        public Point3D EvaluateAtIndex(int index, out Vector3D tangent)
        {
            double t = KnotValueForIndex(index);
            return EvaluateAtParametric(t, out tangent);
        }

        public Point3D EvaluateAtParametric(double t)
        {
            // Permits a small tolerance of 0.0001 outside [0, 1] for rounding; values that pass
            // but lie beyond the end knots are clamped by the checks below.
            CheckStationBounds(t);

            // before the first datapoint?
            if ( t <= Knots[0] )
            {
                return ControlPoints[0];
            }

            // came beyond the last data point?
            if ( t >= Knots[Knots.Length - 1] )
            {
                return ControlPoints[ControlPoints.Length - 1];
            }

            // In the knot vector we need to find the index key in the knot vector, so that we evaluate the curve based on control points our t sample is inbetween 
            // Leverage a binary search to quickly find the best match knot value
            int key = ArrayUtils.BinarySearchIndexBefore(Knots, t, Degree, Knots.Length - Degree);

            return EvaluateSegment(t, key, Knots, ControlPoints, out Vector3D tangent, out Vector3D curvatureVector);
        }

        public Point3D EvaluateAtParametric(double t, out Vector3D tangent)
        {
            CheckStationBounds(t);

            // before the first datapoint?
            if ( t <= Knots[0] )
            {
                // At the ends the tangent is the direction of the first or last control polygon
                // leg, which matches the clamped curve's end tangent.
                Point3D point0 = ControlPoints[0];
                Point3D point1 = ControlPoints[1];
                tangent = new Vector3D(point0, point1).Normalize();
                return point0;
            }

            // came beyond the last data point?
            if ( t >= Knots[Knots.Length - 1] )
            {
                Point3D lastButOnePoint = ControlPoints[ControlPoints.Length - 2];
                Point3D lastPoint = ControlPoints[ControlPoints.Length - 1];
                tangent = new Vector3D(lastButOnePoint, lastPoint).Normalize();
                return lastPoint;
            }

            // In the knot vector we need to find the index key in the knot vector, so that we evaluate the curve based on control points our t sample is inbetween 
            // Leverage a binary search to quickly find the best match knot value
            int key = ArrayUtils.BinarySearchIndexBefore(Knots, t, Degree, Knots.Length - Degree);

            Point3D point = EvaluateSegment(t, key, Knots, ControlPoints, out tangent, out Vector3D curvatureVector);

            // EvaluateSegment returns an unnormalized derivative; normalizing makes the tangent a
            // unit vector like the end cases.
            tangent = Vector3D.Normalize(tangent);

            return point;
        }

        public Point3D EvaluateAtParametric(double t, out Vector3D tangent, out double curvature)
        {
            CheckStationBounds(t);

            // before the first datapoint?
            if ( t <= Knots[0] )
            {
                Point3D point0 = ControlPoints[0];
                Point3D point1 = ControlPoints[1];
                Point3D point2 = ControlPoints[2];
                tangent = new Vector3D(point0, point1);
                // Second difference of the first three control points, used as the
                // second-derivative direction at the start; requires at least three control
                // points.
                Vector3D curvatureVector = (new Vector3D(point1, point2) - new Vector3D(point0, point1));
                curvature = CalculateCurvature(tangent.X, tangent.Y, curvatureVector.X, curvatureVector.Y);
                tangent = tangent.Normalize();
                return point0;
            }

            // came beyond the last data point?
            if ( t >= Knots[Knots.Length - 1] )
            {
                int len = ControlPoints.Length;
                Point3D point0 = ControlPoints[len - 3];
                Point3D point1 = ControlPoints[len - 2];
                Point3D point2 = ControlPoints[len - 1];
                tangent = new Vector3D(point1, point2);
                // Same second difference at the end, taken over the last three control points in
                // curve direction.
                Vector3D curvatureVector = (new Vector3D(point1, point2) - new Vector3D(point0, point1));
                curvature = CalculateCurvature(tangent.X, tangent.Y, curvatureVector.X, curvatureVector.Y);
                tangent = tangent.Normalize();
                return point2;
            }

            // In the knot vector we need to find the index key in the knot vector, so that we evaluate the curve based on control points our t sample is inbetween 
            // Leverage a binary search to quickly find the best match knot value
            int key = ArrayUtils.BinarySearchIndexBefore(Knots, t, Degree, Knots.Length - Degree);

            Point3D point = EvaluateSegment(t, key, Knots, ControlPoints, out tangent, out Vector3D curvatureVector1);
            // Curvature must be computed from the unnormalized tangent before the normalization
            // below, since it depends on its magnitude.
            curvature = CalculateCurvature(tangent.X, tangent.Y, curvatureVector1.X, curvatureVector1.Y);

            tangent = Vector3D.Normalize(tangent);

            return point;
        }

        public Point3D ExtrapolateAtParametric(double t)
        {
            return ExtrapolateAtParametric(t, out Vector3D ignore);
        }

        public Point3D ExtrapolateAtParametric(double t, out Vector3D tangent)
        {
            // Outside [0, 1] the curve is continued by arcs at the start or end rather than by
            // evaluating the spline, which would clamp or throw there.
            const double lowerExtrapolationLimit = 0.0;
            const double upperExtrapolationLimit = 1.0;

            // before the start of the curve?
            if ( t < lowerExtrapolationLimit )
            {
                return BSplineArcHelpers.EvaluateAtStartArc(this, t, out tangent);
            }
            // after the end of the curve?
            if ( t > upperExtrapolationLimit )
            {
                return BSplineArcHelpers.EvaluateAtEndArc(this, t, out tangent);
            }

            // no extrapolation
            return EvaluateAtParametric(t, out tangent);
        }


        public Point3D EvaluateAtStation(double station, double beginStation, double endStation)
        {
            if ( beginStation >= endStation )
            {
                throw new ArgumentException(
                    "The given beginStation was greater or equal to than endstation " +
                    "(beginStation=" + beginStation.ToString() +
                    ", endstation=" + endStation.ToString() + ")");
            }

            // Maps a station linearly onto the parameter. Example: station 150 in [100, 300] gives
            // t = 0.25. Stations outside the range lead to t outside [0, 1], which
            // EvaluateAtParametric rejects beyond its tolerance.
            double t = (station - beginStation) / (endStation - beginStation);
            return EvaluateAtParametric(t);
        }

        public Point3D EvaluateAtStation(double station, double beginStation, double endStation, out Vector3D tangent)
        {
            if ( beginStation >= endStation )
            {
                throw new ArgumentException(
                    "The given beginStation was greater or equal to than endstation " +
                    "(beginStation=" + beginStation.ToString() +
                    ", endstation=" + endStation.ToString() + ")");
            }
            double t = (station - beginStation) / (endStation - beginStation);
            return EvaluateAtParametric(t, out tangent);
        }

        public double KnotValueForIndex(int index)
        {
            if ( index < 0 || index >= NumDataPoints )
            {
                throw new IndexOutOfRangeException(string.Format("Index out of range. The Valid range is [0..{1}]. Value provided ={0}", index, NumDataPoints - 1));
            }

            // Data point i sits at knot i + 3, skipping the leading knots of the clamped vector,
            // so valid indices are 0..NumDataPoints - 1.
            return Knots[3 + index];
        }

        /// <summary>
        /// Retrieves the approximated length of this curve.
        /// </summary>
        /// <returns>The approximated length.</returns>
        public double Length()
        {
            if ( double.IsNaN(cachedLength) )
            {
                ComputeLengths();
            }

            return cachedLength;
        }

        /// <summary>
        /// Retrieves the approximated two dimensional length of this curve.
        /// </summary>
        /// <returns>The approximated 2d length.</returns>
        public double Length2D()
        {
            if ( double.IsNaN(cachedLength2D) )
            {
                ComputeLengths();
            }

            return cachedLength2D;
        }

        /// <summary>
        /// Approximated the length/distance between two parameteric stations.
        /// </summary>
        /// <param name="parametricFrom">parametric start station</param>
        /// <param name="parametricTo">parametric end station</param>
        /// <returns>The length in meters.</returns>
        public double Length(double parametricFrom, double parametricTo)
        {
            // The second check rejects from > to; equal values pass and return zero length below.
            if ( parametricFrom < 0.0 || parametricFrom > parametricTo || parametricTo > 1.0 )
            {
                string msg = string.Format("Invalid parametric stations (" + "from={0},to={1}). " +
                    "Parametric stations must be in [0.0..1.0] range.", parametricFrom, parametricTo);
                throw new ArgumentOutOfRangeException(nameof(parametricFrom), msg);
            }

            if ( parametricFrom >= parametricTo )
            {
                return 0.0;
            }
            
            double[] linearizedKnotValues = ComputeLinearizedKnotValues();

            // Only linearization samples strictly inside (from, to) are walked; the exact
            // endpoints are evaluated separately so the partial first and last chords are
            // included.
            int startKnotIndex = ArrayUtils.BinarySearchIndexAfter(linearizedKnotValues, parametricFrom);
            int endKnotIndex = ArrayUtils.BinarySearchIndexBefore(linearizedKnotValues, parametricTo);

            // compute approximated length from the parametric from to the middle part of linearization
            double length = 0.0;
            Point3D prev = EvaluateAtParametric(parametricFrom);

            // Sums chord lengths through the samples, which slightly underestimates the arc
            // length, by an amount bounded by the linearization tolerance.
            for ( int i = startKnotIndex; i <= endKnotIndex; i++ )
            {
                Point3D item = EvaluateAtParametric(linearizedKnotValues[i]);
                length += Point3D.Distance(prev, item);
                prev = item;
            }

            // from the 'mid' part to the ending parametric station
            Point3D last = EvaluateAtParametric(parametricTo);
            length += Point3D.Distance(prev, last);

            return length;
        }

        /// <summary>
        /// Calculates the two dimensional length/distance between two parameteric stations on this B-spline curve.
        /// </summary>
        /// <param name="parametricFrom">start station on the curve</param>
        /// <param name="parametricTo">end station on the curve</param>
        /// <returns>the 2d length in meter</returns>
        public double Length2D(double parametricFrom, double parametricTo)
        {
            // VALIDATE PARAMETERS
            if ( parametricFrom < 0.0 || parametricFrom > parametricTo || parametricTo > 1.0 )
            {
                string msg = string.Format("Invalid parametric stations (" + "from={0},to={1}). " +
                    "Parametric stations must be in [0.0..1.0] range.", parametricFrom, parametricTo);
                throw new ArgumentOutOfRangeException(nameof(parametricFrom), msg);
            }

            // adjust parameters
            if ( parametricFrom >= parametricTo )
            {
                return 0.0;
            }

            // CALCULATE LENGTH USING LINEARIZATION
            double[] linearizedKnotValues = ComputeLinearizedKnotValues();

            int startKnotIndex = ArrayUtils.BinarySearchIndexAfter(linearizedKnotValues, parametricFrom);
            int endKnotIndex = ArrayUtils.BinarySearchIndexBefore(linearizedKnotValues, parametricTo);

            // compute approximated length from the parametric from to the middle part of linearization
            double length = 0.0;
            Point3D prev = EvaluateAtParametric(parametricFrom);

            for ( int i = startKnotIndex; i <= endKnotIndex; i++ )
            {
                Point3D item = EvaluateAtParametric(linearizedKnotValues[i]);
                length += Point3D.Distance2D(prev, item);
                prev = item;
            }

            // from the 'mid' part to the ending parametric station
            Point3D last = EvaluateAtParametric(parametricTo);
            length += Point3D.Distance2D(prev, last);

            return length;
        }

        /// <summary>
        /// Approximates the B-Spline by a number of points on it.
        /// </summary>
        public Point3D[] ComputeLinearization()
        {
            // Reuses the cached sample parameters but still re-evaluates every point; the lengths
            // are cached separately.
            if ( linearizedKnots != null )
            {
                int count = linearizedKnots.Length;

                Point3D[] res = new Point3D[count];
                for ( int i = 0; i < count; i++ )
                {
                    res[i] = EvaluateAtParametric(linearizedKnots[i]);
                }
                return res;
            }

            // handle a degenerated spline
            if ( NumDataPoints == 1 )
            {
                linearizedKnots = new double[] { Knots[0] };
                cachedLength = 0.0;
                cachedLength2D = 0.0;
                return new Point3D[] { EvaluateAtParametric(0.0) };
            }

            // otherwise:

            // evaluate the curve at each distinct knot value
            List<CurveSample> midValues = new List<CurveSample>(Knots.Length);
            // Repeated end knots are evaluated once, so the samples start at one point per
            // distinct parameter.
            foreach ( double t in Knots.Distinct() )
            {
                Point3D mid = EvaluateAtParametric(t, out Vector3D tangent);
                midValues.Add(new CurveSample(t, mid, tangent));
            }

            // keep inserting samples until no more are needed
            bool extended;
            // Refinement repeats until InsertLinearizationSamples reports no insertion; the
            // stopping rule depends on maxLinearizationError.
            do
            {
                extended = CurveMath.InsertLinearizationSamples(this, midValues);
            } while ( extended );

            int count1 = midValues.Count;
            double[] knotMap = new double[count1];
            Point3D[] res1 = new Point3D[count1];

            for ( int i = 0; i < count1; i++ )
            {
                CurveSample handle = midValues[i];
                knotMap[i] = handle.Parameter;
                res1[i] = handle.Point;
            }

            linearizedKnots = knotMap;
            return res1;
        }

        public double[] ComputeLinearizedKnotValues()
        {
            if ( linearizedKnots == null )
            {
                ComputeLinearization();
            }

            return linearizedKnots;
        }

        /// <summary>
        /// This reverse the direction of this BSpline.
        /// </summary>
        public void Reverse()
        {
            // Reverses the shared control point array in place; any caller holding ControlPoints
            // sees the new order.
            Point3D[] controlpoins = ControlPoints;
            Array.Reverse(controlpoins); // in-place order reversal

            // update univariate interval and knot index
            CurveMath.ReverseAndComplement(Knots);
            if ( linearizedKnots != null )
            {
                CurveMath.ReverseAndComplement(linearizedKnots);
            }
        }

        /// <summary>
        /// Creates a deep copy of this B-Spline.
        /// </summary>
        public BSpline Copy()
        {
            return new BSpline(this);
        }

        /// <summary>
        /// Retrieves a part of this curve.
        /// Note that index is not to be confused with the knotindex (of the knotvector) because
        /// there'll be 2 knots at the beginning and 2 at the end of the knot vector defining
        /// the first and last point.
        /// <param name="indexFrom">The starting index.</param>
        /// <param name="indexTo">The ending index.</param>
        /// </summary>
        public BSpline GetSection(int indexFrom, int indexTo)
        {
          if ( indexFrom < 0 || indexFrom >= NumDataPoints )
            {
                throw new ArgumentOutOfRangeException("Argument indexFrom is out of range");
            }

            if ( indexTo < 0 || indexTo >= NumDataPoints )
            {
                throw new ArgumentOutOfRangeException("Argument indexTo is out of range");
            }

            // Indices map to knots as in KnotValueForIndex; the trimmer receives parameter values,
            // not indices.
            double from = Knots[3 + indexFrom];
            double to = Knots[3 + indexTo];
            return BSplineTrimmer.TrimToRange(this, from, to);
        }

        /// <summary>
        /// Retrieves a part of this curve.
        /// </summary>
        public BSpline GetSection(double parametricFrom, double parametricTo)
        {
            return BSplineTrimmer.TrimToRange(this, parametricFrom, parametricTo);
        }

        #endregion

        #region Equals

        public bool Equals(BSpline other)
        {
            if ( other != null )
            {
                if ( NumDataPoints == other.NumDataPoints &&
                    ArrayUtils.EqualsExcatly(Knots, other.Knots) )
                {
                    // Exact comparison; splines that differ by rounding are unequal.
                    // MaxLinearizationError and the caches do not take part.
                    return ArrayUtils.EqualsExcatly(ControlPoints, other.ControlPoints);
                }
            }
            return false;
        }

        #endregion

        #region Static members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal static Point3D EvaluateSegment(double t, int idx, double[] knots, Point3D[] points,
            out Vector3D tanget, out Vector3D curvatureVector)
        {
            // Cubic de Boor evaluation: idx is the knot span index with knots[idx] <= t <
            // knots[idx+1], and the four control points idx-3..idx are the only ones that affect
            // this span, so idx must be at least 3.
            Point3D d00 = points[idx - 3]; // d00
            Point3D d01 = points[idx - 2]; // d01
            Point3D d02 = points[idx - 1]; // d02
            Point3D d03 = points[idx]; // d03
            double ti = knots[idx];
            double tik = knots[idx + 3];

            // Each Lerp fraction is (t - knots[i]) / (knots[i+k] - knots[i]); a zero-width
            // interval here gives a division by zero, so spans with repeated inner knots must not
            // be passed in.
            d03 = Point3D.Lerp(d02, d03, (t - ti) / (tik - ti)); // r00
            ti = knots[idx - 1];
            tik = knots[idx + 2];
            d02 = Point3D.Lerp(d01, d02, (t - ti) / (tik - ti)); // r01
            ti = knots[idx - 2];
            tik = knots[idx + 1];
            d01 = Point3D.Lerp(d00, d01, (t - ti) / (tik - ti)); // r02

            // Taken after the first of three de Boor levels, this difference of the two remaining
            // legs is proportional to the second derivative; CalculateCurvature divides it by 3 to
            // scale it.
            curvatureVector = (new Vector3D(d02, d03) - new Vector3D(d01, d02));

            ti = knots[idx];
            tik = knots[idx + 2];
            d03 = Point3D.Lerp(d02, d03, (t - ti) / (tik - ti)); // r10
            ti = knots[idx - 1];
            tik = knots[idx + 1];
            d02 = Point3D.Lerp(d01, d02, (t - ti) / (tik - ti)); // r11
            // Difference of the last two intermediate points, proportional to the first
            // derivative; callers normalize it or use its X/Y parts unnormalized for curvature.
            tanget = new Vector3D(d02, d03);

            ti = knots[idx];
            tik = knots[idx + 1];
            d03 = Point3D.Lerp(d02, d03, (t - ti) / (tik - ti)); // r20

            return d03;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static double CalculateCurvature(double x1, double y1, double x2, double y2)
        {
            // Signed planar curvature (x'y'' - y'x'') / (x'^2 + y'^2)^1.5 using only X and Y; the
            // sign is flipped so its orientation follows this curve's convention. A zero tangent
            // yields a division by zero (NaN or infinity).
            double c = x2 / 3;
            double d = y2;
            d /= 3;
            double div = x1 * d - c * y1;

            double pow = Math.Pow(x1 * x1 + y1 * y1, 1.5);
            return -(div) / pow;
        }

        private void ComputeLengths()
        {
            Point3D[] linearized = ComputeLinearization();
            double len = 0.0;
            double len2d = 0.0;

            // Requires at least one sample; each chord adds its horizontal part to the 2D length
            // and, with dz, to the 3D length.
            Point3D prev = linearized[0];
            for ( int i = 1; i < linearized.Length; i++ )
            {
                Point3D current = linearized[i];

                double ox = prev.X - current.X;
                double oy = prev.Y - current.Y;
                double oz = prev.Z - current.Z;
                double _2d = ox * ox + oy * oy;
                len2d += Math.Sqrt(_2d);

                //3d-case:
                len += Math.Sqrt(_2d + oz * oz);
                prev = current;
            }

            cachedLength = len;
            cachedLength2D = len2d;
        }

        private static void CheckStationBounds(double t)
        {
            // Height values must be of a reasonable size - otherwise crashnland...
            if ( ( t < -0.0001 ) || ( t > 1.0001 ) )
            {
                string value = string.Format(CultureInfo.InvariantCulture, "Calculation was attempted on a non-existing hightmap height (Height={0}) - This usually means your curves doesn't have enough datapoints inside the start and endstations.", t);

                throw new ArgumentOutOfRangeException("Request height was out of range", value);
            }
        }

        internal static BSpline CreateFromPoints(IEnumerable<Point3D> points)
        {
            if ( points == null )
            {
                throw new ArgumentNullException("points");
            }

            Point3D[] datapoints = points.ToArray();

            if ( datapoints.Length < 2 )
            {
                throw new ArgumentException("A spline must at least contain two non-equal datapoints.");
            }

            Point3D[] controlPoints = new BSplineFitter().InterpolatePoints(datapoints, out double[] knots);
            return new BSpline(knots, controlPoints);
        }

        internal BSpline(byte[] buffer, int offset, out int advancedBy)
        {
            offset = ByteConverter.ReadSerializerTag(buffer, offset, serializerTag, out byte version);

            if ( version != 1 )
            {
                throw new ArgumentException(string.Format("Invalid version number {0}, only know how to read version 1, tag={1}"
                    , version, Encoding.UTF8.GetString(serializerTag, 0, serializerTag.Length)), nameof(buffer));
            }

            // Fields are read in exactly the order ToBytes writes them; changing one side without
            // the other shifts every later value.
            offset = ByteConverter.Read(buffer, offset, out numDataPoints);
            offset = ByteConverter.Read(buffer, offset, out maxLinearizationError);
            offset = ByteConverter.Read(buffer, offset, out cachedLength);
            offset = ByteConverter.Read(buffer, offset, out int knotCount);
            offset = ByteConverter.Read(buffer, offset, out int controlPointsCount);

            // Guards the arrays below against counts the remaining bytes cannot hold: each knot
            // takes 8 bytes and each control point 24, computed in long so a large count cannot
            // overflow int. Example: 10 knots and 6 control points need 80 + 144 = 224 bytes after
            // the header.
            if ( knotCount < 0 || controlPointsCount < 0 ||
                 8L * knotCount + 24L * controlPointsCount > (long)buffer.Length - offset )
            {
                throw new ArgumentException(string.Format("Invalid knot count {0} or control point count {1} for the remaining buffer length, tag={2}"
                    , knotCount, controlPointsCount, Encoding.UTF8.GetString(serializerTag, 0, serializerTag.Length)), nameof(buffer));
            }

            ////////////////////////
            //read knot values:
            ////////////////////////

            knots = new double[knotCount];

            for (int i = 0; i < knotCount; i++)
            {
                offset = ByteConverter.Read(buffer, offset, out Knots[i]);
            }

            /////////////////////
            //read control points:
            /////////////////////

            controlPoints = new Point3D[controlPointsCount];
            for (int i = 0; i < controlPointsCount; i++)
            {
                ControlPoints[i] = new Point3D(buffer, offset);
                offset += 24;
            }
            // advancedBy is the absolute offset after the last control point, not the number of
            // bytes consumed from the starting offset.
            advancedBy = offset;

        }

        #endregion

        #region Serialization

        public static byte[] ToBytes(BSpline bspline)
        {
            if (bspline == null)
            {
                throw new ArgumentNullException(nameof(bspline));
            }

            // Size is tag + 1 version byte + three ints (numDataPoints, knot count, control point
            // count) + two doubles (maxLinearizationError, cachedLength) + 8 per knot + 24 per
            // control point; the write order below must match this sum and the read order in the
            // byte constructor.
            byte[] buffer = new byte[serializerTag.Length + 1 + 4 + 4 + 4 + 8 + 8 + 8 * bspline.Knots.Length + 24 * bspline.ControlPoints.Length];

            int offset = 0;
            offset = ByteConverter.WriteSerializerTag(buffer, offset, serializerTag, 1);
            offset = ByteConverter.Write(buffer, offset, bspline.numDataPoints);
            offset = ByteConverter.Write(buffer, offset, bspline.maxLinearizationError);
            // cachedLength may be NaN here; it is written as-is so a reader sees "not yet
            // computed" the same way. cachedLength2D and the linearized knots are not written, so
            // a deserialized spline recomputes them on demand.
            offset = ByteConverter.Write(buffer, offset, bspline.cachedLength);
            offset = ByteConverter.Write(buffer, offset, bspline.Knots.Length);
            offset = ByteConverter.Write(buffer, offset, bspline.ControlPoints.Length);

            ////////////////////////
            //write Knot Values:
            ////////////////////////
            foreach (double knot in bspline.Knots)
            {
                offset = ByteConverter.Write(buffer, offset, knot);
            }

            ////////////////////////
            //write Control Point Values:
            ////////////////////////
            foreach (Point3D controlPoint in bspline.ControlPoints)
            {
                controlPoint.ToBytes(buffer, offset);
                offset += 24;
            }

            return buffer;
        }

        public static int FromBytes(byte[] buffer, int offset, out BSpline bspline)
        {
            bspline = new BSpline(buffer, offset, out int advancedBy);
            return advancedBy;
        }

        #endregion
    }

}
