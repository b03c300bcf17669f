/*
 * Accepts 3D points that lie between two planes: on or in front of the start plane and on or
 * behind the end plane, with both boundaries counted as inside. The constructor checks that both
 * planes are defined and ordered so that each plane's point lies strictly on the inner side of the
 * other. It then keeps only each plane's point and unit normal, so Accept needs just two dot
 * products. The factory methods build the planes from a track evaluated at parameter values via
 * LocalTrackPlaneProjection.CreateRelativePlane, or put a virtual plane at an offset along the
 * track's forward direction with the same normal.
 */
using System;
using System.Text;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.Track.Geometry;

namespace Brimeto.Rw.Core.Filter
{
	public sealed class DualPlaneScanPointFilter
	{
		private readonly Point3D notBehindPoint;

		private readonly Point3D notInFrontOfPoint;

		private readonly Vector3D notBehindNormal;

		private readonly Vector3D notInFrontOfNormal;

		public DualPlaneScanPointFilter(Plane3D notBehind, Plane3D notInFrontOf)
		{
			if (notBehind == null || notBehind.IsUndefined)
			{
				throw new ArgumentException(ResourceStrings.GetString(56810));
			}
			if (notInFrontOf == null || notInFrontOf.IsUndefined)
			{
				throw new ArgumentException(ResourceStrings.GetString(56810));
			}
			// Together with the next check, this makes the start plane face towards the end plane
			// and the end plane face back towards the start, so the accepted region lies between
			// them. Coinciding planes fail here, because each point is then at distance 0.
			if (notBehind.SignedDistance(notInFrontOf.Point) <= 0.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56584));
			}
			if (notInFrontOf.SignedDistance(notBehind.Point) >= 0.0)
			{
				throw new ArgumentException(ResourceStrings.GetString(56627));
			}
			notBehindPoint = notBehind.Point;
			// Normalising does not change the sign of a dot product, so Accept decides the same
			// way. It also makes the dot product a true distance along the normal.
			notBehindNormal = notBehind.NormalVector.Normalize();
			notInFrontOfPoint = notInFrontOf.Point;
			notInFrontOfNormal = notInFrontOf.NormalVector.Normalize();
		}

		public bool Accept(Point3D point)
		{
			Vector3D toPoint = new Vector3D(notBehindPoint, point);
			double distanceBehind = Vector3D.DotProduct(notBehindNormal, toPoint);
			// A point exactly on a plane gives 0 and passes. For example, with the start plane
			// through the origin and normal (1,0,0), the point (0,5,0) passes this test and
			// (-0.001,0,0) fails it.
			if (distanceBehind < 0.0)
			{
				return false;
			}
			toPoint = new Vector3D(notInFrontOfPoint, point);
			if (Vector3D.DotProduct(notInFrontOfNormal, toPoint) > 0.0)
			{
				return false;
			}
			return true;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings.GetString(56662), notBehindPoint, notBehindNormal, notInFrontOfPoint, notInFrontOfNormal);
		}

		public static DualPlaneScanPointFilter FromScanTrack(LocalBSplineTrack track, double tStart, double tEnd, Plane3D relativeScanPlane, bool isTrackReversed)
		{
			if (track == null)
			{
				throw new ArgumentNullException();
			}
			// Both planes use the same Side, picked by isTrackReversed, so they have matching
			// orientation at the two track parameters.
			Plane3D notBehind = LocalTrackPlaneProjection.CreateRelativePlane(track.EvaluateAtParametric(tStart), relativeScanPlane, isTrackReversed ? Side.Left : Side.Right);
			Plane3D notInFrontOf = LocalTrackPlaneProjection.CreateRelativePlane(track.EvaluateAtParametric(tEnd), relativeScanPlane, isTrackReversed ? Side.Left : Side.Right);
			return new DualPlaneScanPointFilter(notBehind, notInFrontOf);
		}

		public static DualPlaneScanPointFilter FromScanTrackWithVirtualEnd(LocalBSplineTrack track, double tStart, Plane3D relativeScanPlane, bool isTrackReversed, double offset)
		{
			if (track == null)
			{
				throw new ArgumentNullException();
			}
			ILocalTrackInfo localInfo = track.EvaluateAtParametric(tStart);
			Plane3D notBehind = LocalTrackPlaneProjection.CreateRelativePlane(localInfo, relativeScanPlane, isTrackReversed ? Side.Left : Side.Right);
			// The end plane is parallel to the start plane and shifted by offset along the forward
			// direction. An offset of 0 makes the two planes coincide, which the constructor
			// rejects.
			Plane3D notInFrontOf = new Plane3D(notBehind.Point + offset * localInfo.DirectionForward, notBehind.NormalVector);
			return new DualPlaneScanPointFilter(notBehind, notInFrontOf);
		}

		public static DualPlaneScanPointFilter FromScanTrackSymmetricVirtual(LocalBSplineTrack track, Plane3D relativeScanPlane, double tStart, double tMid, double tEnd, bool isTrackReversed, double offset)
		{
			if (track == null)
			{
				throw new ArgumentNullException();
			}
			// The rules are tStart < tMid < tEnd and 0 <= tMid <= 1. tStart and tEnd may fall
			// outside [0,1]; each such end is replaced by a virtual plane offset from the middle
			// plane.
			if (tStart >= tMid)
			{
				throw new ArgumentException();
			}
			if (tMid >= tEnd)
			{
				throw new ArgumentException();
			}
			if (tMid < 0.0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (tMid > 1.0)
			{
				throw new ArgumentOutOfRangeException();
			}
			ILocalTrackInfo localInfo = track.EvaluateAtParametric(tMid);
			Plane3D midPlane = LocalTrackPlaneProjection.CreateRelativePlane(localInfo, relativeScanPlane, isTrackReversed ? Side.Left : Side.Right);
			// Example: tStart = -0.1, tMid = 0.05 and tEnd = 0.3. The start plane becomes
			// midPlane.Point minus offset times the forward direction at tMid. The end plane is
			// taken from the track at 0.3.
			Plane3D notBehind = ((tStart >= 0.0) ? LocalTrackPlaneProjection.CreateRelativePlane(track.EvaluateAtParametric(tStart), relativeScanPlane, isTrackReversed ? Side.Left : Side.Right) : new Plane3D(midPlane.Point - offset * localInfo.DirectionForward, midPlane.NormalVector));
			Plane3D notInFrontOf = ((tEnd <= 1.0) ? LocalTrackPlaneProjection.CreateRelativePlane(track.EvaluateAtParametric(tEnd), relativeScanPlane, isTrackReversed ? Side.Left : Side.Right) : new Plane3D(midPlane.Point + offset * localInfo.DirectionForward, midPlane.NormalVector));
			return new DualPlaneScanPointFilter(notBehind, notInFrontOf);
		}
	}
}
