/*
 * Gives rail and centre points for a track position without gauge extension. The centre is the
 * spline point itself, and both rails sit symmetrically at half the gauge on either side along
 * DirectionRight.
 */
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.VectorMath;

internal class StandardGaugeTrackInfo : TrackGeometryBase
{
	public override Point3D LeftRailAtInnerEdge
	{
		get
		{
			double num = 0.0 - Gauge / 2.0;
			return TrackCenter + num * DirectionRight;
		}
	}

	public override Point3D LeftRailAtMidOfRailHead
	{
		get
		{
			// For gauge 1.435 the inner edges lie at ±0.7175, and the rail-head mid points lie a
			// further RailHeadHalfOffset outward.
			double num = 0.0 - (Gauge / 2.0 + RailHeadHalfOffset);
			return TrackCenter + num * DirectionRight;
		}
	}

	public override Point3D TrackCenter => CenterPoint;

	public override Point3D RightRailAtInnerEdge
	{
		get
		{
			double num = Gauge / 2.0;
			return TrackCenter + num * DirectionRight;
		}
	}

	public override Point3D RightRailAtMidOfRailHead
	{
		get
		{
			double num = Gauge / 2.0 + RailHeadHalfOffset;
			return TrackCenter + num * DirectionRight;
		}
	}

	public StandardGaugeTrackInfo(double parametricSplineLocation, double localStation, Point3D splinePoint, Vector3D splineDirection, double trackInclination, double gauge, double cant, Side heightRefRail, Side positionRefRail, double referenceGauge, double cantBase)
		: base(parametricSplineLocation, localStation, splinePoint, splineDirection, trackInclination, gauge, cant, heightRefRail, positionRefRail, referenceGauge, cantBase)
	{
	}
}
