/*
 * Holds the shared geometry of one track position: a spline point, a right/forward/up frame built
 * once from the spline direction tilted by the inclination, gauge, reference gauge, cant base and
 * two reference rails. Subclasses supply the rail and centre points. The base derives cant from
 * CantBase times the sine of the inclination, and axis points by shifting the spline point
 * sideways by half the gap between gauge and reference gauge. It gets elevations by sampling Z
 * half a cant base to either side. TransformPoint offsets points within this frame or a rebuilt,
 * partly flattened one.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;

internal abstract class TrackGeometryBase : ILocalTrackInfo
{
	private readonly double gGauge;

	/// <summary>
	/// Taken from the constructor's cant argument; used as the base level in GetCantDetails and
	/// subtracted from elevations when the max side is not requested.
	/// </summary>
	private readonly double gCantOffset;

	private readonly Vector3D gDirectionRight;

	private readonly Vector3D gDirectionForward;

	private readonly Vector3D gDirectionUpwards;

	private readonly Point3D gSplinePoint;

	private readonly double gParametricSplineLocation;

	private readonly double gLocalStation;

	private readonly double gInclination;

	private readonly double gReferenceGauge;

	private readonly double gCantBase;

	private readonly Side gHeightReferenceRail;

	private readonly Side gPositionReferenceRail;

	public abstract Point3D LeftRailAtInnerEdge { get; }

	public abstract Point3D LeftRailAtMidOfRailHead { get; }

	public abstract Point3D TrackCenter { get; }

	public abstract Point3D RightRailAtInnerEdge { get; }

	public abstract Point3D RightRailAtMidOfRailHead { get; }

	protected internal Point3D CenterPoint => gSplinePoint;

	/// <summary>
	/// Distance from the inner rail edge to the rail-head mid. With CantBase 1.5 and ReferenceGauge
	/// 1.435 it is 0.0325.
	/// </summary>
	protected internal double RailHeadHalfOffset => (CantBase - ReferenceGauge) / 2.0;

	public double ParametricSplineLocation => gParametricSplineLocation;

	public double LocalStation => gLocalStation;

	public double Inclination => gInclination;

	public virtual double Gauge => gGauge;

	/// <summary>
	/// Default for tracks without widening: zero on both sides around the stored gauge.
	/// </summary>
	public virtual GaugeExtensionDetails GaugeExtension => new GaugeExtensionDetails(0.0, gGauge, 0.0);

	public double ReferenceGauge => gReferenceGauge;

	public double CantBase => gCantBase;

	public double BearingAngle => DirectionForward.HorizontalAngle();

	public double GradientAngle => DirectionForward.VerticalAngle();

	public Side HeightReferenceRail => gHeightReferenceRail;

	public Side PositionReferenceRail => gPositionReferenceRail;

	public Vector3D DirectionRight => gDirectionRight;

	public Vector3D DirectionForward => gDirectionForward;

	public Vector3D DirectionUpwards => gDirectionUpwards;

	protected TrackGeometryBase(double parametricSplineLocation, double localStation, Point3D splinePoint, Vector3D splineDirection, double trackInclination, double gauge, double cant, Side heightRefRail, Side positionRefRail, double referenceGauge, double cantBase)
	{
		gParametricSplineLocation = parametricSplineLocation;
		gLocalStation = localStation;
		gInclination = trackInclination;
		gGauge = gauge;
		gCantOffset = cant;
		gHeightReferenceRail = heightRefRail;
		gPositionReferenceRail = positionRefRail;
		gReferenceGauge = referenceGauge;
		gCantBase = cantBase;
		gSplinePoint = splinePoint;
		// Frame is built from the full 3D direction and tilted by the inclination, then kept for
		// the lifetime of the object.
		BuildTrackFrame(splineDirection, true, true, trackInclination, out gDirectionRight, out gDirectionForward, out gDirectionUpwards);
	}

	public Point3D TransformPoint(Point3D splinePoint, double transversalLocation, double verticalLocation, bool calculateRight, bool calculateForward)
	{
		Vector3D right;
		Vector3D upwards;
		// Only the fully spatial, tilted case reuses the cached frame. Any other flag combination
		// rebuilds it from DirectionForward and discards the new forward vector.
		if (calculateRight && calculateForward)
		{
			right = DirectionRight;
			upwards = DirectionUpwards;
		}
		else
		{
			BuildTrackFrame(DirectionForward, calculateRight, calculateForward, Inclination, out right, out Vector3D forward, out upwards);
		}
		return splinePoint + transversalLocation * right + verticalLocation * upwards;
	}

	public Point3D TransformPointFromAxis3D(double transversalLocation, double verticalLocation, bool calculateRight, bool calculateForward)
	{
		return TransformPoint(GetTrackAxis3D(), transversalLocation, verticalLocation, calculateRight, calculateForward);
	}

	public Point3D TransformPointFromCenter(double transversalLocation, double verticalLocation, bool calculateRight, bool calculateForward)
	{
		return TransformPoint(TrackCenter, transversalLocation, verticalLocation, calculateRight, calculateForward);
	}

	public double GetCant(DesignTrackType designTrackType)
	{
		switch (designTrackType)
		{
			case DesignTrackType.DBNorm:
			case DesignTrackType.DB2020:
				return GetCant();
			case DesignTrackType.Switzerland:
				// Swiss sign convention is the negation of the signed cant; other design types
				// throw.
				return -GetSignedCant();
			default:
				throw new NotSupportedException(designTrackType.ToString());
		}
	}

	public double GetSignedCant()
	{
		// Sign follows the inclination: CantBase 1.5 and inclination 0.1 rad give about 0.1497,
		// and -0.1 rad gives about -0.1497.
		return CantBase * Math.Sin(Inclination);
	}

	public double GetCant()
	{
		return GetCantVirtual(HeightReferenceRail);
	}

	public double GetCantOffset()
	{
		return gCantOffset;
	}

	public CantDetails GetCantDetails()
	{
		double signedCant = GetSignedCant();
		double offset = gCantOffset;
		// The cant is added to whichever value matches its sign. With offset 0, a signed cant of
		// 0.1 gives (0, 0.1, 0), and -0.1 gives (0.1, 0, 0).
		if (signedCant >= 0.0)
		{
			return new CantDetails(offset, offset + signedCant, offset);
		}
		return new CantDetails(offset - signedCant, offset, offset);
	}

	public double GetCantVirtual(Side heightReferenceRail)
	{
		// Left returns the signed cant and Right its negation. Any other side returns the
		// magnitude, so the result is never negative there.
		switch (heightReferenceRail)
		{
			case Side.Left:
				return CantBase * Math.Sin(Inclination);
			case Side.Right:
				return CantBase * Math.Sin(-Inclination);
			default:
				return Math.Abs(CantBase * Math.Sin(Inclination));
		}
	}

	public Point3D GetTrackAxis(DesignTrackType designTrackType)
	{
		switch (designTrackType)
		{
			case DesignTrackType.DBNorm:
			case DesignTrackType.DB2020:
				return GetTrackAxisDbStd();
			case DesignTrackType.Switzerland:
				return TrackCenter;
			default:
				// Unlike GetCant, which throws NotSupportedException, an unknown design type here
				// throws ArgumentOutOfRangeException.
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(42749), designTrackType, null);
		}
	}

	public Point3D GetTrackAxis3D()
	{
		// Differs from GetTrackAxisDbStd only in keeping the frame's own Z instead of replacing it
		// with an elevation.
		return GetTrackAxisVirtual(PositionReferenceRail, HeightReferenceRail, false);
	}

	public Point3D GetTrackAxisDbStd()
	{
		return GetTrackAxisVirtual(PositionReferenceRail, HeightReferenceRail, true);
	}

	public Point3D GetTrackAxisVirtual(Side positionRefRail, Side heightRefRail, bool elevationSide)
	{
		// With gauge 1.435 and reference 1.435 the shift is zero. Gauge 1.445 shifts the axis
		// 0.005 toward the position reference rail. Any side other than Left or Right keeps the
		// spline point.
		double offset = (GaugeExtension.GaugeWithoutExtension - ReferenceGauge) / 2.0;
		Point3D axisPoint;
		if (positionRefRail == Side.Left)
		{
			axisPoint = CenterPoint - offset * DirectionRight;
		}
		else if (positionRefRail == Side.Right)
		{
			axisPoint = CenterPoint + offset * DirectionRight;
		}
		else
		{
			axisPoint = CenterPoint;
		}
		if (elevationSide)
		{
			// X and Y come from the shifted axis point, and only Z is replaced by the max-side
			// elevation of the height reference rail.
			double elevation = GetElevationOnGradientVirtual(heightRefRail, true);
			return new Point3D(axisPoint.X, axisPoint.Y, elevation);
		}
		return axisPoint;
	}

	public double GetElevationOnGradient(bool calculateMaxSide)
	{
		return GetElevationOnGradientVirtual(HeightReferenceRail, calculateMaxSide);
	}

	public double GetElevationOnGradientVirtual(Side heightRefRail, bool calculateMaxSide)
	{
		// Samples Z half a cant base either side along the tilted right vector, so the inclination
		// sets the height difference. The max side returns Z as is, otherwise the cant offset is
		// subtracted. A side other than Left or Right takes the lower of the two points.
		double halfCantBase = CantBase / 2.0;
		switch (heightRefRail)
		{
			case Side.Left:
			{
				Point3D leftPoint = CenterPoint - halfCantBase * DirectionRight;
				return calculateMaxSide ? leftPoint.Z : leftPoint.Z - gCantOffset;
			}
			case Side.Right:
			{
				Point3D rightPoint = CenterPoint + halfCantBase * DirectionRight;
				return calculateMaxSide ? rightPoint.Z : rightPoint.Z - gCantOffset;
			}
			default:
			{
				Point3D leftPoint = CenterPoint - halfCantBase * DirectionRight;
				Point3D rightPoint = CenterPoint + halfCantBase * DirectionRight;
				double lowest = Math.Min(leftPoint.Z, rightPoint.Z);
				return calculateMaxSide ? lowest : lowest - gCantOffset;
			}
		}
	}

	public override string ToString()
	{
		string format;
		switch (HeightReferenceRail)
		{
			case Side.Left:
				format = ResourceStrings.GetString(42507);
				break;
			case Side.Right:
				format = ResourceStrings.GetString(42562);
				break;
			default:
				format = ResourceStrings.GetString(42617);
				break;
		}
		// Gauge and cant are scaled by 1000 and inclination converted from radians to degrees. The
		// format string depends on the height reference rail.
		return string.Format(CultureInfo.InvariantCulture, format, Gauge * 1000.0, Inclination * 180.0 / Math.PI, GetCant() * 1000.0);
	}

	protected internal static void BuildTrackFrame(Vector3D direction, bool useSpatialForward, bool applyInclination, double inclination, out Vector3D right, out Vector3D forward, out Vector3D upwards)
	{
		double x = direction.X;
		double y = direction.Y;
		// Forward is either the full 3D direction or its horizontal projection, both normalized.
		forward = useSpatialForward ? direction.Normalize() : new Vector3D(x, y, 0.0).Normalize();
		// (y, -x) is horizontal and perpendicular to the direction's plan view. A direction with
		// no horizontal part gives length 0, and the division yields NaN components.
		double rightX = y;
		double rightY = -x;
		double length = Math.Sqrt(rightX * rightX + rightY * rightY);
		rightX /= length;
		rightY /= length;
		Vector3D horizontalRight = new Vector3D(rightX, rightY, 0.0);
		// Rotating about forward by minus the inclination tilts the right vector to follow the
		// cant.
		right = applyInclination ? horizontalRight.RotateAbout(forward, -inclination) : horizontalRight;
		// Up is derived from right and forward, so it tilts with the rotated right vector.
		upwards = Vector3D.CrossProduct(right, forward).Normalize();
	}
}
