/*
 * Finds the local station at which a plane, defined relative to one rail's inner edge and carried
 * along a B-spline track, passes through a point, and separately finds where the track centre line
 * crosses a fixed world plane. Both searches start from a coarse perpendicular projection made
 * with precision 0.1. They then refine the station step by step until the signed distance is below
 * 0.0001 or 100 iterations have passed. CreateRelativePlane places the relative plane in world
 * coordinates at any station; the same call at the begin and end stations gives the two fixed
 * planes that decide whether a point lies outside the track range.
 */
using System;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track.Projections
{
	public class LocalTrackPlaneProjection
	{
		private readonly LocalBSplineTrack _localTrack;

		/// <summary>
		/// Relative plane placed at the begin station, built once in the constructor; a point whose
		/// station offset from it is negative lies before the track, and TryProject then fails
		/// instead of clamping.
		/// </summary>
		private readonly Plane3D _filterPlaneLeft;

		/// <summary>
		/// Relative plane placed at the end station; a point with a positive station offset from it
		/// lies past the track end.
		/// </summary>
		private readonly Plane3D _filterPlaneRight;

		/// <summary>
		/// Coarse projection used only to get the starting station for both iterative searches.
		/// </summary>
		private readonly LocalTrackProjection _fastProjection;

		private readonly Plane3D _planeRelativeToFixedSide;

		private readonly Side _fixedSide;

		/// <summary>
		/// Reciprocal of the normal's forward (Y) component, which turns a distance along the plane
		/// normal into a distance along the track: with Y = 0.8, a signed distance of 0.02 becomes
		/// a station offset of 0.025.
		/// </summary>
		private readonly double _planeAngleVelocityCorrectionFactor;

		public const double ProjectionPrecision = 0.0001;

		public const int MaxIterations = 100;

		public Plane3D PlaneRelativeToFixedSide => _planeRelativeToFixedSide;

		public Side FixedSide => _fixedSide;

		public double PlaneAngleVelocityCorrectionFactor => _planeAngleVelocityCorrectionFactor;

		public LocalTrackPlaneProjection(LocalBSplineTrack localTrack, ScanGeometry scannerGeometry, Side fixedSide, int scannerDeviceId)
			: this(localTrack, scannerGeometry?.ComputeRelativeScannerPlane(scannerDeviceId), fixedSide)
		{
			// Runs only after the chained constructor has validated everything; a null scanner
			// geometry yields a null plane, which fails there with ArgumentException.
			if (fixedSide == Side.Left)
			{
				throw new ArgumentException("The scanner data may be filtered on the right rail or not at all. Filtering on the left rail is not supported.");
			}
		}

		public LocalTrackPlaneProjection(LocalBSplineTrack localTrack, Plane3D planeRelativeToFixedSide, Side fixedSide)
		{
			if (fixedSide != Side.Left && fixedSide != Side.Right)
			{
				throw new ArgumentException("Unsupported value for 'fixedSide': " + fixedSide);
			}
			if (planeRelativeToFixedSide == null || planeRelativeToFixedSide.IsUndefined)
			{
				throw new ArgumentException("Invalid plane: " + planeRelativeToFixedSide);
			}
			double y = planeRelativeToFixedSide.NormalVector.Y;
			// Flipping the normal keeps the same plane but makes its forward component
			// non-negative, so the sign rules in AdjustSignedDistanceToStationOffset hold for
			// every input.
			if (y < 0.0)
			{
				planeRelativeToFixedSide = new Plane3D(planeRelativeToFixedSide.Point, -planeRelativeToFixedSide.NormalVector);
				y = planeRelativeToFixedSide.NormalVector.Y;
			}
			// Rejecting a forward component of 0.5 or less keeps the correction factor at most 2
			// station units per unit of distance.
			if (Math.Abs(y) <= 0.5)
			{
				throw new NotSupportedException("Passing a tilting plane not supported. The plane must at least be 70 degrees vertical.");
			}
			_planeAngleVelocityCorrectionFactor = 1.0 / y;
			_localTrack = localTrack ?? throw new ArgumentNullException();
			_planeRelativeToFixedSide = planeRelativeToFixedSide;
			_fixedSide = fixedSide;
			_filterPlaneLeft = CreateRelativePlane(_localTrack.EvaluateAtLocalStation(_localTrack.LocalBeginStation), planeRelativeToFixedSide, fixedSide);
			_filterPlaneRight = CreateRelativePlane(_localTrack.EvaluateAtLocalStation(_localTrack.LocalEndStation), planeRelativeToFixedSide, fixedSide);
			_fastProjection = new LocalTrackProjection(localTrack, 0.1);
		}

		public bool TryProject(Point3D point, out ILocalTrackPlaneProjectionResult result)
		{
			if (point.IsUndefined)
			{
				throw new ArgumentException("Invalid point");
			}
			// Gives the starting station; the loop below does the fine search against the relative
			// plane.
			ILocalTrackProjectionResult localTrackProjectionResult = _fastProjection.Project(point, perpendicularToGradient: true);
			int iterations = 0;
			double localStation = localTrackProjectionResult.LocalStation;
			ILocalTrackInfo localTrackInfo = _localTrack.EvaluateAtLocalStation(localStation);
			Plane3D planeRelativeToFixedSide = PlaneRelativeToFixedSide;
			Plane3D relativePlane = CreateRelativePlane(localTrackInfo, planeRelativeToFixedSide, FixedSide);
			double signedDistance = relativePlane.SignedDistance(point);
			// Each pass treats the plane as if it moved straight along the track: the point's
			// signed distance, scaled into a station offset, gives the next station, and the plane
			// is rebuilt there.
			while (Math.Abs(signedDistance) >= ProjectionPrecision)
			{
				if (++iterations > MaxIterations)
				{
					result = null;
					return false;
				}
				double stationOffset = AdjustSignedDistanceToStationOffset(signedDistance);
				localStation += stationOffset;
				// Leaving the track range either clamps the station to that end and keeps
				// iterating, or fails when the point lies beyond the matching end plane.
				if (!TryMakeLocalStationLimited(ref localStation, point))
				{
					result = null;
					return false;
				}
				localTrackInfo = _localTrack.EvaluateAtLocalStation(localStation);
				relativePlane = CreateRelativePlane(localTrackInfo, planeRelativeToFixedSide, FixedSide);
				signedDistance = relativePlane.SignedDistance(point);
			}
			result = new LocalTrackPlaneProjectionResult(point, localTrackInfo, relativePlane, iterations);
			return true;
		}

		public bool TryIntersectAbsolutePlane(Plane3D absolutePlane, out ILocalTrackPlaneProjectionResult result)
		{
			if (absolutePlane.IsUndefined)
			{
				throw new ArgumentException("Invalid plane");
			}
			double localBeginStation = _localTrack.LocalBeginStation;
			double localEndStation = _localTrack.LocalEndStation;
			Point3D point = absolutePlane.Point;
			// The coarse projection result also serves as track info, giving the first centre
			// point and forward direction.
			ILocalTrackInfo localTrackInfo = _fastProjection.Project(point, perpendicularToGradient: true);
			int iterations = 0;
			int clampCount = 0;
			double signedDistance = absolutePlane.SignedDistance(localTrackInfo.TrackCenter);
			while (Math.Abs(signedDistance) >= ProjectionPrecision)
			{
				if (++iterations > MaxIterations)
				{
					result = null;
					return false;
				}
				// Newton step: the centre's signed distance changes by about forward·normal per
				// unit of station. Below 0.5 the track runs too close to parallel with the plane,
				// and the search gives up.
				double directionDotNormal = Vector3D.DotProduct(localTrackInfo.DirectionForward, absolutePlane.NormalVector);
				if (Math.Abs(directionDotNormal) < 0.5)
				{
					result = null;
					return false;
				}
				// Example: a distance of 0.3 with forward·normal 0.9 gives a step of −0.333.
				double stationStep = (0.0 - signedDistance) / directionDotNormal;
				double localStation = localTrackInfo.LocalStation + stationStep;
				if (localStation < localBeginStation)
				{
					localStation = localBeginStation;
					clampCount++;
				}
				else if (localStation > localEndStation)
				{
					localStation = localEndStation;
					clampCount++;
				}
				// The count adds up over both ends, so the second clamp at either end ends the
				// search.
				if (clampCount >= 2)
				{
					result = null;
					return false;
				}
				localTrackInfo = _localTrack.EvaluateAtLocalStation(localStation);
				signedDistance = absolutePlane.SignedDistance(localTrackInfo.TrackCenter);
			}
			// Passes the plane's anchor point as the point; the crossing itself is the track
			// centre in localTrackInfo.
			result = new LocalTrackPlaneProjectionResult(point, localTrackInfo, absolutePlane, iterations);
			return true;
		}

		private bool TryMakeLocalStationLimited(ref double station, Point3D point)
		{
			double localBeginStation = _localTrack.LocalBeginStation;
			double localEndStation = _localTrack.LocalEndStation;
			// Below the begin station, it fails if the point lies before the begin plane;
			// otherwise the station is clamped to the begin.
			if (station < localBeginStation)
			{
				if (IsTrackAfterAsrBeginning(point))
				{
					return false;
				}
				station = localBeginStation;
				return true;
			}
			if (station > localEndStation)
			{
				if (IsTrackBeforeAsrEnding(point))
				{
					return false;
				}
				station = localEndStation;
				return true;
			}
			return true;
		}

		private bool IsTrackAfterAsrBeginning(Point3D point)
		{
			double num = _filterPlaneLeft.SignedDistance(point);
			num = AdjustSignedDistanceToStationOffset(num);
			return num < 0.0;
		}

		private bool IsTrackBeforeAsrEnding(Point3D point)
		{
			double num = _filterPlaneRight.SignedDistance(point);
			num = AdjustSignedDistanceToStationOffset(num);
			return num > 0.0;
		}

		/// <summary>
		/// For Left the relative frame's forward axis matches the track's, so a positive distance
		/// means a larger station. CreateRelativePlane negates forward for Right, which flips the
		/// sign.
		/// </summary>
		private double AdjustSignedDistanceToStationOffset(double signedDistance)
		{
			double planeAngleVelocityCorrectionFactor = PlaneAngleVelocityCorrectionFactor;
			switch (FixedSide)
			{
			case Side.Left:
				return signedDistance * planeAngleVelocityCorrectionFactor;
			case Side.Right:
				return (0.0 - signedDistance) * planeAngleVelocityCorrectionFactor;
			default:
				throw new ArgumentException("Unsupported fixed side " + FixedSide);
			}
		}

		/// <summary>
		/// Builds a rotation whose columns are the track's right, forward and up axes at the
		/// station, with right and forward negated for the right rail (a 180-degree turn about up).
		/// It rotates the plane's point and normal into world space and shifts the point by the
		/// rail's inner edge. Example: relative point (0.5, 0, 0) lands 0.5 units toward the track
		/// centre from either rail's inner edge.
		/// </summary>
		internal static Plane3D CreateRelativePlane(ILocalTrackInfo trackInfo, Plane3D plane, Side fixedSide)
		{
			Matrix3D matrix3D;
			Point3D point;
			switch (fixedSide)
			{
			case Side.Left:
				matrix3D = new Matrix3D(trackInfo.DirectionRight.X, trackInfo.DirectionForward.X, trackInfo.DirectionUpwards.X, trackInfo.DirectionRight.Y, trackInfo.DirectionForward.Y, trackInfo.DirectionUpwards.Y, trackInfo.DirectionRight.Z, trackInfo.DirectionForward.Z, trackInfo.DirectionUpwards.Z);
				point = trackInfo.LeftRailAtInnerEdge;
				break;
			case Side.Right:
				matrix3D = new Matrix3D(0.0 - trackInfo.DirectionRight.X, 0.0 - trackInfo.DirectionForward.X, trackInfo.DirectionUpwards.X, 0.0 - trackInfo.DirectionRight.Y, 0.0 - trackInfo.DirectionForward.Y, trackInfo.DirectionUpwards.Y, 0.0 - trackInfo.DirectionRight.Z, 0.0 - trackInfo.DirectionForward.Z, trackInfo.DirectionUpwards.Z);
				point = trackInfo.RightRailAtInnerEdge;
				break;
			default:
				throw new ArgumentException("Unsupported fixed side " + fixedSide);
			}
			Vector3D direction = matrix3D * plane.NormalVector;
			return new Plane3D(matrix3D * plane.Point + point, direction);
		}
	}
}
