/*
 * Gives rail and centre points for a track position whose gauge is widened by separate left and
 * right amounts. Each point is the spline point moved along DirectionRight. The left rail moves
 * out by the base half-gauge plus the left extension, the right rail by the half-gauge plus the
 * right extension, and the centre by half their difference.
 */
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;

internal class ExtendedGaugeTrackInfo : TrackGeometryBase
{
	private readonly double gLeftExtension;

	private readonly double gRightExtension;

	/// <summary>
	/// Reported gauge includes both extensions: a 1.435 base with 0.02 left and 0 right gives
	/// 1.455.
	/// </summary>
	public override double Gauge => gLeftExtension + base.Gauge + gRightExtension;

	/// <summary>
	/// Carries the unextended gauge as its middle value, which the rail points below and
	/// GetTrackAxisVirtual read back as GaugeWithoutExtension.
	/// </summary>
	public override GaugeExtensionDetails GaugeExtension => new GaugeExtensionDetails(gLeftExtension, base.Gauge, gRightExtension);

	public override Point3D LeftRailAtInnerEdge
	{
		get
		{
			double num = 0.0 - (GaugeExtension.GaugeWithoutExtension / 2.0 + gLeftExtension);
			return CenterPoint + num * DirectionRight;
		}
	}

	public override Point3D LeftRailAtMidOfRailHead
	{
		get
		{
			// The rail-head mid point lies a further RailHeadHalfOffset beyond the inner edge,
			// still on the negative side.
			double num = 0.0 - (GaugeExtension.GaugeWithoutExtension / 2.0 + gLeftExtension + RailHeadHalfOffset);
			return CenterPoint + num * DirectionRight;
		}
	}

	public override Point3D TrackCenter
	{
		get
		{
			// Lies midway between the widened inner edges. With a 1.435 gauge, left 0.02 and right
			// 0, the edges sit at -0.7375 and 0.7175, so the centre shifts by -0.01.
			double num = (0.0 - gLeftExtension + gRightExtension) / 2.0;
			return CenterPoint + num * DirectionRight;
		}
	}

	public override Point3D RightRailAtInnerEdge
	{
		get
		{
			double num = GaugeExtension.GaugeWithoutExtension / 2.0 + gRightExtension;
			return CenterPoint + num * DirectionRight;
		}
	}

	public override Point3D RightRailAtMidOfRailHead
	{
		get
		{
			double num = GaugeExtension.GaugeWithoutExtension / 2.0 + gRightExtension + RailHeadHalfOffset;
			return CenterPoint + num * DirectionRight;
		}
	}

	public ExtendedGaugeTrackInfo(double parametricSplineLocation, double localStation, Point3D splinePoint, Vector3D splineDirection, double trackInclination, double generalTrackGauge, double trackCant, double extensionLeft, double extensionRight, Side heightRefRail, Side positionRefRail, double referenceGauge, double cantBase)
		: base(parametricSplineLocation, localStation, splinePoint, splineDirection, trackInclination, generalTrackGauge, trackCant, heightRefRail, positionRefRail, referenceGauge, cantBase)
	{
		gLeftExtension = extensionLeft;
		gRightExtension = extensionRight;
	}
}
