/*
 * Projects a 3D point onto a B-spline track's reference spline and returns the projection with the
 * track data evaluated there. Two spline projections are kept, one for each
 * perpendicularToGradient choice. Each is built on first use under double-checked locking and
 * dropped when ProjectionPrecision changes. After projecting, the parametric location is converted
 * to chainage. When the track's horizontal data is a ProjectionCorrection, its corrected result
 * may replace the projection before the track is evaluated or extrapolated.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track.Projections
{
	public class LocalTrackProjection
	{
		private readonly double _lookupPrecision;

		private readonly int _maxTreeDepth;

		private readonly LocalBSplineTrack _track;

		/// <summary>
		/// Guards creation and reset of both cached projections and the precision they are built
		/// with.
		/// </summary>
		private readonly object _syncRoot = new object();

		private double _projectionPrecision;

		/// <summary>
		/// Marked volatile so a reader outside the lock sees either null or the fully configured
		/// instance stored under the lock.
		/// </summary>
		private volatile BSplineProjection _projectionLeft;

		private volatile BSplineProjection _projectionRight;

		public const double DefaultProjectionPrecision = 1E-05;

		public const double DefaultLookupPrecision = 1.0;

		public const int DefaultMaxTreeDepth = 15;

		public double ProjectionPrecision
		{
			get
			{
				return _projectionPrecision;
			}
			set
			{
				// Only a lower bound is enforced, the same one the constructor applies.
				if (value < DefaultProjectionPrecision)
				{
					string message = string.Format(CultureInfo.InvariantCulture, "Setting ProjectionPrecision to a value below 1E-5 is discouraged, because this will likely not work: {0}. Use a value at or above default {1}", value, DefaultProjectionPrecision);
					throw new ArgumentOutOfRangeException("value", message);
				}
				lock (_syncRoot)
				{
					// Clearing both caches makes the next access rebuild them with the new
					// precision; a caller already holding an old instance keeps using it.
					_projectionLeft = null;
					_projectionRight = null;
					_projectionPrecision = value;
				}
			}
		}

		private BSplineProjection ProjectionLeft
		{
			get
			{
				// Fast path without the lock; reading the field once into a local means a
				// concurrent reset can't turn the returned value null between the check and the
				// return.
				BSplineProjection projectionLeft = _projectionLeft;
				if (projectionLeft != null)
				{
					return projectionLeft;
				}
				lock (_syncRoot)
				{
					// Re-read inside the lock so two threads that both missed the fast path build
					// only one instance.
					projectionLeft = _projectionLeft;
					if (projectionLeft == null)
					{
						projectionLeft = BSplineProjection.CreateProjection(_track.ReferenceSpline, false, _lookupPrecision, _maxTreeDepth);
						// Precision is set before the instance is stored in the field, so no
						// thread receives it with any other precision.
						projectionLeft.ProjectionPrecision = _projectionPrecision;
						_projectionLeft = projectionLeft;
					}
				}
				return projectionLeft;
			}
		}

		private BSplineProjection ProjectionRight
		{
			get
			{
				BSplineProjection projectionRight = _projectionRight;
				if (projectionRight != null)
				{
					return projectionRight;
				}
				lock (_syncRoot)
				{
					projectionRight = _projectionRight;
					if (projectionRight == null)
					{
						// Built with the flag true; this instance is chosen when
						// perpendicularToGradient is true.
						projectionRight = BSplineProjection.CreateProjection(_track.ReferenceSpline, true, _lookupPrecision, _maxTreeDepth);
						projectionRight.ProjectionPrecision = _projectionPrecision;
						_projectionRight = projectionRight;
					}
				}
				return projectionRight;
			}
		}

		public LocalTrackProjection(LocalBSplineTrack track)
			: this(track, DefaultProjectionPrecision, DefaultLookupPrecision, DefaultMaxTreeDepth)
		{
		}

		public LocalTrackProjection(LocalBSplineTrack track, double projectionPrecision)
			: this(track, projectionPrecision, DefaultLookupPrecision, DefaultMaxTreeDepth)
		{
		}

		public LocalTrackProjection(LocalBSplineTrack track, double projectionPrecision, double lookupPrecision, int maxTreeDepth)
		{
			if (projectionPrecision < DefaultProjectionPrecision)
			{
				string message = string.Format(CultureInfo.InvariantCulture, "Setting projection precision to a value below 1E-5 is discouraged, because this will likely not work: {0}. Use a value at or above the default {1}", projectionPrecision, DefaultProjectionPrecision);
				throw new ArgumentOutOfRangeException("projectionPrecision", message);
			}
			// Lookup precision must lie in [0.1, 100] and tree depth in [5, 24]; the defaults 1.0
			// and 15 fall inside both ranges.
			if (lookupPrecision < 0.1 || lookupPrecision > 100.0)
			{
				string message2 = string.Format(CultureInfo.InvariantCulture, "Setting lookup precision to a value ({0}) that's not between 0.1 and 100 is unsupported", lookupPrecision);
				throw new ArgumentOutOfRangeException("lookupPrecision", message2);
			}
			if (maxTreeDepth < 5 || maxTreeDepth > 24)
			{
				string message3 = string.Format("Setting max tree depth to a value ({0}) that's not between 5 and 24 is unsupported", maxTreeDepth);
				throw new ArgumentOutOfRangeException("maxTreeDepth", message3);
			}
			_track = track ?? throw new ArgumentNullException("track");
			_maxTreeDepth = maxTreeDepth;
			_lookupPrecision = lookupPrecision;
			_projectionPrecision = projectionPrecision;
		}

		public ILocalTrackProjectionResult Project(Point3D point, bool perpendicularToGradient)
		{
			return CalculateLocalProjection(extrapolateEnds: false, point, perpendicularToGradient);
		}

		public ILocalTrackProjectionResult ProjectAndExtrapolate(Point3D point, bool perpendicularToGradient)
		{
			return CalculateLocalProjection(extrapolateEnds: true, point, perpendicularToGradient);
		}

		private ILocalTrackProjectionResult CalculateLocalProjection(bool extrapolateEnds, Point3D point, bool perpendicularToGradient)
		{
			LocalBSplineTrack track = _track;
			// true selects ProjectionRight, false ProjectionLeft, and each is created here on
			// first use.
			BSplineProjection bSplineProjection = (perpendicularToGradient ? ProjectionRight : ProjectionLeft);
			BSplineProjectionResult bSplineProjectionResult = bSplineProjection.Project(point, extrapolateEnds);
			double parametricT = bSplineProjectionResult.ParametricSplineLocation;
			// Chainage is used only as input to the correction below.
			double chainage = track.ParametricToChainage(parametricT);
			BSplineProjectionResult correctedResult;
			// If the correction does not apply or declines, the uncorrected spline result and
			// parameter are kept.
			if (track.GetHorizontalTrackData() is ProjectionCorrection correction && correction.TryProjectOntoSpline(bSplineProjection, bSplineProjectionResult, chainage, out correctedResult))
			{
				parametricT = correctedResult.ParametricSplineLocation;
				bSplineProjectionResult = correctedResult;
			}
			// Extrapolating the track data matches the extrapolating projection, which can return
			// a location past the spline ends; otherwise the track is evaluated within its range.
			ILocalTrackInfo trackInfo = (extrapolateEnds ? track.ExtrapolateAtParametric(parametricT) : track.EvaluateAtParametric(parametricT));
			return new LocalTrackProjectionResult(bSplineProjectionResult, trackInfo);
		}
	}
}
