/*
 * Wraps the outcome of a plane projection from LocalTrackPlaneProjection. It keeps the input
 * point, the plane that was matched and the number of correction steps. It also acts as the track
 * state at the solved station by forwarding every ILocalTrackInfo member to the wrapped track
 * info. Its own logic is offset measurement: the vector from a rail edge or any given point to
 * OriginalPoint is expressed in a track frame built from the solved direction and inclination.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

/// <summary>
/// Result of a plane projection that also exposes the track state at the solved station by passing
/// every track query through.
/// </summary>
internal class LocalTrackPlaneProjectionResult : ILocalTrackPlaneProjectionResult, ILocalTrackInfo
{
	/// <summary>
	/// Track state at the station where the search converged; every forwarded member reads from
	/// this one instance.
	/// </summary>
	private readonly ILocalTrackInfo _trackInfo;

	/// <summary>
	/// In TryProject this is the point that was projected; in TryIntersectAbsolutePlane it is the
	/// absolute plane's anchor point. Offsets are always measured to it.
	/// </summary>
	private readonly Point3D _originalPoint;

	/// <summary>
	/// Either the relative plane built at the solved station or, for an absolute intersection, the
	/// absolute plane passed in.
	/// </summary>
	private readonly Plane3D _plane;

	private readonly int _iterations;

	public Point3D OriginalPoint => _originalPoint;

	public Plane3D Plane => _plane;

	public int IterationsUntilConverged => _iterations;

	/// <summary>
	/// Created only by the projection methods after convergence, so the stored station already
	/// meets ProjectionPrecision.
	/// </summary>
	internal LocalTrackPlaneProjectionResult(Point3D originalPoint, ILocalTrackInfo trackInfo, Plane3D plane, int iterations)
	{
		_originalPoint = originalPoint;
		_trackInfo = trackInfo;
		_plane = plane;
		_iterations = iterations;
	}

	/// <summary>
	/// Fixes the options used for IMU data processing: the frame follows the gradient and the
	/// actual cant is removed.
	/// </summary>
	public CoordinateOffset3D MeasureOffsetForImuDataProcessor(Side fixedSide)
	{
		return MeasureOffsetToFixedSide(fixedSide, accountForGradient: true, subtractActualCant: true);
	}

	public CoordinateOffset3D MeasureOffsetToFixedSide(Side fixedSide, bool accountForGradient, bool subtractActualCant)
	{
		// The offset is taken from the chosen rail's inner edge at the solved station; any Side
		// other than Left or Right throws.
		switch (fixedSide)
		{
		case Side.Left:
			return MeasureOffset(LeftRailAtInnerEdge, accountForGradient, subtractActualCant);
		case Side.Right:
			return MeasureOffset(RightRailAtInnerEdge, accountForGradient, subtractActualCant);
		default:
			throw new ArgumentException("Unknown rail side: " + fixedSide);
		}
	}

	public CoordinateOffset3D MeasureOffset(Point3D fromPoint, bool accountForGradient, bool subtractActualCant)
	{
		// The axes built here need not be orthonormal once gradient and cant are applied, so the
		// offset comes from solving a linear system and not from dot products.
		TrackGeometryBase.BuildTrackFrame(DirectionForward, accountForGradient, subtractActualCant, Inclination, out var xAxis, out var yAxis, out var zAxis);
		// The columns are the frame axes; solving M·c = point − fromPoint gives the point's
		// coordinates c along those axes.
		SVD sVD = new SVD(new double[3][]
		{
			new double[3]
			{
				xAxis.X,
				yAxis.X,
				zAxis.X
			},
			new double[3]
			{
				xAxis.Y,
				yAxis.Y,
				zAxis.Y
			},
			new double[3]
			{
				xAxis.Z,
				yAxis.Z,
				zAxis.Z
			}
		});
		// Difference vector from fromPoint to OriginalPoint. For example, if the frame axes were
		// the unit X, Y and Z vectors and this vector were (0.2, 0, 1.5), the solved offset would
		// be (0.2, 0, 1.5) as well.
		double[] rhs = new double[3]
		{
			OriginalPoint.X - fromPoint.X,
			OriginalPoint.Y - fromPoint.Y,
			OriginalPoint.Z - fromPoint.Z
		};
		double[] array = sVD.Solve(rhs);
		// The solution's order follows the column order of the matrix, so x, y and z are the
		// coordinates along xAxis, yAxis and zAxis.
		double x = array[0];
		double y = array[1];
		double z = array[2];
		return new CoordinateOffset3D(x, y, z);
	}

	/// <summary>
	/// From here on, every property returns the wrapped track info's value unchanged, so these
	/// values describe the solved station and not the original point.
	/// </summary>
	public double ParametricSplineLocation => _trackInfo.ParametricSplineLocation;

	public double LocalStation => _trackInfo.LocalStation;

	public Point3D LeftRailAtInnerEdge => _trackInfo.LeftRailAtInnerEdge;

	public Point3D LeftRailAtMidOfRailHead => _trackInfo.LeftRailAtMidOfRailHead;

	public Point3D TrackCenter => _trackInfo.TrackCenter;

	public Point3D RightRailAtInnerEdge => _trackInfo.RightRailAtInnerEdge;

	public Point3D RightRailAtMidOfRailHead => _trackInfo.RightRailAtMidOfRailHead;

	public double Inclination => _trackInfo.Inclination;

	public double Gauge => _trackInfo.Gauge;

	public GaugeExtensionDetails GaugeExtension => _trackInfo.GaugeExtension;

	public double ReferenceGauge => _trackInfo.ReferenceGauge;

	public double CantBase => _trackInfo.CantBase;

	public double BearingAngle => _trackInfo.BearingAngle;

	public double GradientAngle => _trackInfo.GradientAngle;

	public Side HeightReferenceRail => _trackInfo.HeightReferenceRail;

	public Side PositionReferenceRail => _trackInfo.PositionReferenceRail;

	public Vector3D DirectionRight => _trackInfo.DirectionRight;

	public Vector3D DirectionForward => _trackInfo.DirectionForward;

	public Vector3D DirectionUpwards => _trackInfo.DirectionUpwards;

	/// <summary>
	/// The transform and cant methods also delegate, so they work in the track frame at the solved
	/// station and ignore the stored plane.
	/// </summary>
	public Point3D TransformPointFromAxis3D(double dy, double dz, bool accountForGradient, bool subtractActualCant)
	{
		return _trackInfo.TransformPointFromAxis3D(dy, dz, accountForGradient, subtractActualCant);
	}

	public Point3D TransformPointFromCenter(double dy, double dz, bool accountForGradient, bool adjustBySuperElevation)
	{
		return _trackInfo.TransformPointFromCenter(dy, dz, accountForGradient, adjustBySuperElevation);
	}

	public Point3D TransformPoint(Point3D originalPointUcs, double dy, double dz, bool accountForGradient, bool subtractActualCant)
	{
		return _trackInfo.TransformPoint(originalPointUcs, dy, dz, accountForGradient, subtractActualCant);
	}

	public double GetCant(DesignTrackType trackType)
	{
		return _trackInfo.GetCant(trackType);
	}

	public double GetSignedCant()
	{
		return _trackInfo.GetSignedCant();
	}

	public double GetCant()
	{
		return _trackInfo.GetCant();
	}

	public double GetCantOffset()
	{
		return _trackInfo.GetCantOffset();
	}

	public CantDetails GetCantDetails()
	{
		return _trackInfo.GetCantDetails();
	}

	public double GetCantVirtual(Side rail)
	{
		return _trackInfo.GetCantVirtual(rail);
	}

	public Point3D GetTrackAxis(DesignTrackType type)
	{
		return _trackInfo.GetTrackAxis(type);
	}

	public Point3D GetTrackAxis3D()
	{
		return _trackInfo.GetTrackAxis3D();
	}

	public Point3D GetTrackAxisDbStd()
	{
		return _trackInfo.GetTrackAxisDbStd();
	}

	public Point3D GetTrackAxisVirtual(Side rail, Side referenceRail, bool useOnlyHeight)
	{
		return _trackInfo.GetTrackAxisVirtual(rail, referenceRail, useOnlyHeight);
	}

	public double GetElevationOnGradient(bool accountForGradient)
	{
		return _trackInfo.GetElevationOnGradient(accountForGradient);
	}

	public double GetElevationOnGradientVirtual(Side rail, bool useOnlyHeight)
	{
		return _trackInfo.GetElevationOnGradientVirtual(rail, useOnlyHeight);
	}

	/// <summary>
	/// Invariant culture keeps the number formatting the same in every locale.
	/// </summary>
	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, "[point = {0}, station = {1}, plane = {2}]", OriginalPoint, LocalStation, Plane);
	}
}
