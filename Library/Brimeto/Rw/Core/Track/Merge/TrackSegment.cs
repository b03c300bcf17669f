using System;
using System.Text.RegularExpressions;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track.Merge
{
    /// <summary>
    /// Represents one of the tracks to be merged together by <see cref="LocalTrackMerge"/>.
    /// </summary>
    public class TrackSegment
    {
        #region Fields

        /// <summary>
        /// Evaluated once at parametric 0 and 1 of the unmodified track; reversal only swaps and
        /// negates them in UpateVertexPlanes, so they never need recomputing.
        /// </summary>
        private readonly ILocalTrackInfo _startNormValues;
        private readonly ILocalTrackInfo _endNormValues;
        private Boolean _reversed;
        private readonly String _id;
        private readonly BSplineTrack _track;
        private Plane3D _startPlane;
        private Plane3D _endPlane;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackSegment"/> class.
        /// This constructor is used for normal operation.
        /// </summary>
        /// <param name="id">The Id key of the track segment.</param>
        /// <param name="track">The cant/gauge implementation of the track alignment.</param>
        /// <exception cref="System.ArgumentNullException">id</exception>
        /// <exception cref="ArgumentNullException">track</exception>
        public TrackSegment(String id, BSplineTrack track)
        {
            // Reduce to numeric form
            _id = ConvertIdKeyToInternalForm(id);
            _track = track ?? throw new ArgumentNullException(nameof(track));

            // Get the station normalized values
            _startNormValues = track.LocalTrack.EvaluateAtParametric(0d);
            // Parametric 1 is the far end of the unmodified track regardless of IsSegmentReversed.
            _endNormValues = track.LocalTrack.EvaluateAtParametric(1d);

            // Update location dependent values
            UpateVertexPlanes();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the id of the segment.
        /// </summary>
        /// <value>The numeric part of the supplied id, or the id itself if it has none.</value>
        public String Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Gets the unmodified track this track segment represents.
        /// </summary>
        public BSplineTrack UnmodifiedTrack
        {
            get
            {
                return _track;
            }
        }

        /// <summary>
        /// Gets the reference gauge of the track segment.
        /// </summary>
        /// <value>The reference gauge parameter as supplied to the factory method.</value>
        public double ReferenceGauge
        {
            get
            {
                return UnmodifiedTrack.ReferenceGauge;
            }
        }

        /// <summary>
        /// Gets the base cant of the track segment.
        /// </summary>
        public double CantBase
        {
            get
            {
                return UnmodifiedTrack.BaseCant;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether the segment should be
        /// considered in reversed form when being merged.
        /// </summary>
        /// <remarks>
        /// The setter for this property will only update the vertex planes if the value
        /// changed.
        /// </remarks>
        public Boolean IsSegmentReversed
        {
            get
            {
                return _reversed;
            }
            internal set
            {
                if (_reversed == value)
                    return;

                _reversed = value;
                UpateVertexPlanes();
            }
        }

        /// <summary>
        /// Gets the topological starting plane (beginning for forward, ending for reversed).
        /// </summary>
        public Plane3D StartPlane
        {
            get
            {
                return _startPlane;
            }
            private set
            {
                _startPlane = value;
            }
        }

        /// <summary>
        /// Gets the topological ending plane (ending for forward, beginning for reversed).
        /// </summary>
        public Plane3D EndPlane
        {
            get
            {
                return _endPlane;
            }
            private set
            {
                _endPlane = value;
            }
        }

        #endregion

        #region Utilities
        /// <summary>
        /// Returns the middle point between EndPlane.Point (this segment) and
        /// StartPlane.Point (other segment).
        /// </summary>
        /// <param name="other">The other segment.</param>
        /// <returns>The middle point.</returns>
        internal Point3D GetJunctionPoint(TrackSegment other)
        {
            return 0.5 * (EndPlane.Point + other.StartPlane.Point);
        }

        internal double GetDominantGap(TrackSegment other)
        {
            // Gap measured from this segment's end plane; positive when the other start lies ahead
            // along this segment's forward direction.
            Double a = EndPlane.SignedDistance(other.StartPlane.Point);
            // Negated so both values share one sign convention: positive means the other start
            // lies beyond this end.
            Double b = -other.StartPlane.SignedDistance(EndPlane.Point);

            // Picks whichever of the two gaps has the smaller magnitude, keeping its sign; on a
            // tie the first one is kept.
            return (System.Math.Abs(a) > System.Math.Abs(b)) ? b : a;
        }
        #endregion
        #region Working methods

        internal LocalBSplineTrack GetOrientedTrack()
        {
            // Works on a copy so reversing never alters the unmodified track shared through
            // UnmodifiedTrack.
            var ret = UnmodifiedTrack.LocalTrack.Copy();

            if (IsSegmentReversed)
                ret.ReverseInPlace();

            return ret;
        }

        /// <summary>
        /// Trims the oriented track around center, keeping the part before it for Side.Left or the
        /// part after it for Side.Right.
        /// </summary>
        internal LocalBSplineTrack GetTrimmedSection(Point3D center, Side side, double distance)
        {
            LocalBSplineTrack track = GetOrientedTrack();

            // The cached projection belongs to the unreversed track, so a reversed copy needs its
            // own projection or stations would be mirrored.
            LocalTrackProjection projection = IsSegmentReversed
                ? new LocalTrackProjection(track)
                : UnmodifiedTrack.LocalTrackProjection;

            var result = projection.Project(center, true);

            Double distanceFromCenter = Point3D.Distance(result.TrackCenter, center);
            Double limit = distance / 2d;

            // An invalid projection whose point lies more than half the smoothing width from
            // center leaves the track untrimmed.
            if (!result.IsValid() && distanceFromCenter > limit)
                return track;

            if (!result.IsValid())
            {
                // Trims the rest of the half width inward from the projected station; e.g.
                // distance 10 and 3 off center gives 2 along the track.
                Double distanceToTrimAt = limit - distanceFromCenter;

                if (side == Side.Left)
                {
                    Double trimAt = track.ChainageToParametric(result.LocalStation - distanceToTrimAt);
                    return LocalBSplineTrackSplitting.GetSection(track, 0d, trimAt);
                }
                else
                {
                    Double trimAt = track.ChainageToParametric(result.LocalStation + distanceToTrimAt);
                    return LocalBSplineTrackSplitting.GetSection(track, trimAt, 1d);
                }
            }

            if (side == Side.Left)
            {
                // Projection at the very end (within 0.001) keeps the whole track instead of
                // splitting at a parameter near 1.
                if ((track.LocalEndStation - result.LocalStation) < 0.001d)
                    return track; // Avoid using parametric station
                return LocalBSplineTrackSplitting.GetSection(track, 0d, result.ParametricSplineLocation);
            }
            else
            {
                // Projection at the very start (within 0.001) keeps the whole track instead of
                // splitting at a parameter near 0.
                if ((result.LocalStation - track.LocalBeginStation) < 0.001d)
                    return track; // Avoid using parametric station
                return LocalBSplineTrackSplitting.GetSection(track, result.ParametricSplineLocation, 1d);
            }
        }

        /// <summary>
        /// Start and end are swapped and directions negated when reversed, so StartPlane always
        /// faces along the merged travel direction.
        /// </summary>
        private void UpateVertexPlanes()
        {
            if (IsSegmentReversed)
            {
                StartPlane = new Plane3D(_endNormValues.TrackCenter,
                    -_endNormValues.DirectionForward);

                EndPlane = new Plane3D(_startNormValues.TrackCenter,
                    -_startNormValues.DirectionForward);
            }
            else
            {
                StartPlane = new Plane3D(_startNormValues.TrackCenter,
                    +_startNormValues.DirectionForward);

                EndPlane = new Plane3D(_endNormValues.TrackCenter,
                    +_endNormValues.DirectionForward);
            }
        }


        #endregion

        #region Utilities

        /// <summary>
        /// Tried in order and the first match wins: leading digits, then digits after a non-digit
        /// and before another non-digit.
        /// </summary>
        private static readonly Regex[] numericRegexes =
        {
            new Regex(@"^(?<Number>\d+)"),
            new Regex(@"^(?<Number>\d+)[^\d]"),
            new Regex(@"[^\d](?<Number>\d+)[^\d]")
        };
        /// <summary>
        /// From 002A to 2, from A to A.
        /// </summary>
        /// <param name="id">The id to take into account when converting to internal
        /// form.</param>
        private static String ConvertIdKeyToInternalForm(String id)
        {
            if (id == null)
                throw new ArgumentNullException(nameof(id));

            // Ids with no digit run matching any pattern are returned unchanged, e.g. "A" stays
            // "A" while "002A" becomes "002".
            foreach (Regex regex in numericRegexes)
            {
                Match m = regex.Match(id);
                if (!m.Success)
                    continue;

                return m.Groups["Number"].Value;
            }

            return id;
        }
        #endregion
    }
}
