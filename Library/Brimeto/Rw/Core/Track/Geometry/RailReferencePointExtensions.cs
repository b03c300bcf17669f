/*
 * Returns the point of a track info that a RailReferencePoint value names, from the left rail head
 * through the track centre and axis to the right rail head.
 */
using System;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Geometry
{
	public static class RailReferencePointExtensions
	{
		public static Point3D Select
		(
			this	RailReferencePoint	referencePoint,
					ILocalTrackInfo		trackInfo
		)
		{
			switch (referencePoint)
			{
				case RailReferencePoint.LeftRailAtMidOfRailHead:
					return	trackInfo.LeftRailAtMidOfRailHead;

				case RailReferencePoint.LeftRailAtInnerEdge:
					return	trackInfo.LeftRailAtInnerEdge;

				case RailReferencePoint.TrackCenter:
					return	trackInfo.TrackCenter;

				// The axis point is computed by GetTrackAxis3D rather than read as a property.
				// Values without a case throw NotSupportedException.
				case RailReferencePoint.Axis3D:
					return	trackInfo.GetTrackAxis3D();

				case RailReferencePoint.RightRailAtInnerEdge:
					return	trackInfo.RightRailAtInnerEdge;

				case RailReferencePoint.RightRailAtMidOfRailHead:
					return	trackInfo.RightRailAtMidOfRailHead;

				default:
					throw new NotSupportedException(referencePoint.ToString());
			}
		}
	}
}
