/*
 * Pairs one local track geometry with an internal station number and a global Station, so both can
 * be handed around as a single track info. Every geometry, cant and axis member forwards unchanged
 * to the wrapped object. Only the two stations and ToString belong to the wrapper itself.
 */
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;

internal class TrackInfoWrapper : ITrackInfo, ILocalTrackInfo
{
	/// <summary>
	/// Receives every forwarded call. The constructor does not check it, so a null value throws
	/// NullReferenceException on the first forwarded member used.
	/// </summary>
	private readonly ILocalTrackInfo gTrackValueService;

	/// <summary>
	/// Stored as given and not checked against the wrapped object's LocalStation or
	/// ParametricSplineLocation.
	/// </summary>
	private readonly double gInternStation;

	private readonly Station gGlobalStation;

	public double InternalStation => gInternStation;

	public Station GlobalStation => gGlobalStation;

	public double ParametricSplineLocation => gTrackValueService.ParametricSplineLocation;

	public double LocalStation => gTrackValueService.LocalStation;

	public Point3D LeftRailAtInnerEdge => gTrackValueService.LeftRailAtInnerEdge;

	public Point3D LeftRailAtMidOfRailHead => gTrackValueService.LeftRailAtMidOfRailHead;

	public Point3D TrackCenter => gTrackValueService.TrackCenter;

	public Point3D RightRailAtInnerEdge => gTrackValueService.RightRailAtInnerEdge;

	public Point3D RightRailAtMidOfRailHead => gTrackValueService.RightRailAtMidOfRailHead;

	public double Inclination => gTrackValueService.Inclination;

	public double Gauge => gTrackValueService.Gauge;

	/// <summary>
	/// When the wrapped object is an ExtendedGaugeTrackInfo, this includes the side extensions,
	/// while Gauge above already sums them.
	/// </summary>
	public GaugeExtensionDetails GaugeExtension => gTrackValueService.GaugeExtension;

	public double ReferenceGauge => gTrackValueService.ReferenceGauge;

	public double CantBase => gTrackValueService.CantBase;

	public double BearingAngle => gTrackValueService.BearingAngle;

	public double GradientAngle => gTrackValueService.GradientAngle;

	public Side HeightReferenceRail => gTrackValueService.HeightReferenceRail;

	public Side PositionReferenceRail => gTrackValueService.PositionReferenceRail;

	public Vector3D DirectionRight => gTrackValueService.DirectionRight;

	public Vector3D DirectionForward => gTrackValueService.DirectionForward;

	public Vector3D DirectionUpwards => gTrackValueService.DirectionUpwards;

	public TrackInfoWrapper(double internStation, Station globalStation, ILocalTrackInfo trackValueService)
	{
		gInternStation = internStation;
		gGlobalStation = globalStation;
		gTrackValueService = trackValueService;
	}

	public override string ToString()
	{
		// Formats the internal station together with the wrapped object, whose own ToString
		// supplies the gauge, inclination and cant text, using invariant culture.
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(42416), InternalStation, gTrackValueService);
	}

	public Point3D TransformPointFromAxis3D(double transversalLocation, double verticalLocation, bool calculateRight, bool calculateForward)
	{
		// The start point is the wrapped object's 3D track axis, not its centre.
		return gTrackValueService.TransformPointFromAxis3D(transversalLocation, verticalLocation, calculateRight, calculateForward);
	}

	public Point3D TransformPointFromCenter(double transversalLocation, double verticalLocation, bool calculateRight, bool calculateForward)
	{
		// Starts from the wrapped object's TrackCenter, which for a widened track is shifted from
		// the spline point.
		return gTrackValueService.TransformPointFromCenter(transversalLocation, verticalLocation, calculateRight, calculateForward);
	}

	public double GetCant(DesignTrackType designTrackType)
	{
		// With a TrackGeometryBase inside, design types other than the DB and Swiss ones throw
		// NotSupportedException through this call.
		return gTrackValueService.GetCant(designTrackType);
	}

	public Point3D TransformPoint(Point3D splinePoint, double transversalLocation, double verticalLocation, bool calculateRight, bool calculateForward)
	{
		// Flags with both values true reuse the wrapped object's stored frame; other combinations
		// make it rebuild one per call.
		return gTrackValueService.TransformPoint(splinePoint, transversalLocation, verticalLocation, calculateRight, calculateForward);
	}

	public double GetSignedCant()
	{
		return gTrackValueService.GetSignedCant();
	}

	public double GetCant()
	{
		return gTrackValueService.GetCant();
	}

	public double GetCantOffset()
	{
		return gTrackValueService.GetCantOffset();
	}

	public CantDetails GetCantDetails()
	{
		// The ordering of values depends on the sign of the wrapped object's signed cant.
		return gTrackValueService.GetCantDetails();
	}

	public double GetCantVirtual(Side heightReferenceRail)
	{
		return gTrackValueService.GetCantVirtual(heightReferenceRail);
	}

	public Point3D GetTrackAxis(DesignTrackType designTrackType)
	{
		// Exceptions for unknown design types come from the wrapped object and pass through
		// unchanged.
		return gTrackValueService.GetTrackAxis(designTrackType);
	}

	public Point3D GetTrackAxis3D()
	{
		return gTrackValueService.GetTrackAxis3D();
	}

	public Point3D GetTrackAxisDbStd()
	{
		return gTrackValueService.GetTrackAxisDbStd();
	}

	public Point3D GetTrackAxisVirtual(Side positionRefRail, Side heightRefRail, bool elevationSide)
	{
		// The side arguments override the wrapped object's own reference rails for this call only.
		return gTrackValueService.GetTrackAxisVirtual(positionRefRail, heightRefRail, elevationSide);
	}

	public double GetElevationOnGradient(bool calculateMaxSide)
	{
		return gTrackValueService.GetElevationOnGradient(calculateMaxSide);
	}

	public double GetElevationOnGradientVirtual(Side heightRefRail, bool calculateMaxSide)
	{
		// Passing calculateMaxSide false yields elevations lowered by the wrapped object's cant
		// offset.
		return gTrackValueService.GetElevationOnGradientVirtual(heightRefRail, calculateMaxSide);
	}
}
