/*
 * Holds a total station measurement of a trolley prism together with the offsets, adapter, sides
 * and trolley settings it was taken with. GetPrismPosition picks one of the trolley's three
 * adapter offsets from the adapter and the trolley's current side, then raises it by the point's
 * target height. CreateTrackDataPoint turns the measured prism centre and the offsets into a
 * TrackDataPoint. All state is fixed at construction.
 */
using System;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles;

/// <summary>
/// A surveyed total station point measured with a prism on the trolley.
/// </summary>
internal class PrismTrackPoint
{
	readonly TotalStationPoint stationPoint;
	readonly double horizontalOffset;
	readonly double verticalOffset;
	readonly PrismAdapter adapter;
	readonly Side currentSide;
	readonly Side trackSide;
	readonly CylenixRecJobTrolleySettings trolleySettings;

	public PrismTrackPoint(TotalStationPoint stationPoint, double horizontalOffset, double verticalOffset,
		PrismAdapter adapter, Side currentSide, Side trackSide, CylenixRecJobTrolleySettings trolleySettings)
	{
		this.stationPoint = stationPoint;
		this.horizontalOffset = horizontalOffset;
		this.verticalOffset = verticalOffset;
		this.adapter = adapter;
		this.currentSide = currentSide;
		this.trackSide = trackSide;
		this.trolleySettings = trolleySettings;
	}

	public string PointNumber => StationPoint.PtNo;

	public string PointCode => StationPoint.Code;

	public TotalStationPoint StationPoint => stationPoint;

	public double HorizontalOffset => horizontalOffset;

	public double VerticalOffset => verticalOffset;

	public PrismAdapter Adapter => adapter;

	public Side CurrentSide => currentSide;

	public Side TrackSide => trackSide;

	public CylenixRecJobTrolleySettings TrolleySettings => trolleySettings;

	/// <summary>
	/// Gets the prism position relative to the trolley, including the target height.
	/// </summary>
	public Vector2D GetPrismPosition()
	{
		Vector2D offset = GetAdapterOffset();
		double targetHeight = StationPoint.TargetHeight;
		// Only the vertical component changes: for example, an adapter offset of (0.75, 0.10) with
		// a target height of 0.05 gives (0.75, 0.15).
		return new Vector2D(offset.X, offset.Y + targetHeight);
	}

	Vector2D GetAdapterOffset()
	{
		if (TrolleySettings == null)
			throw new InvalidOperationException("Trolley settings are not available.");

		// The enum's default value counts as not defined and is refused.
		if (CurrentSide == default(Side))
			throw new InvalidOperationException("Current trolley side is not defined.");

		// When the current side is Left, the left adapter uses the fixed-side offset and the right
		// adapter the movable-side offset. Every other side mirrors this, while Center maps to the
		// centre offset either way.
		if (CurrentSide == Side.Left)
		{
			switch (Adapter)
			{
				case PrismAdapter.Left:
					return TrolleySettings.AdapterFixedSide;
				case PrismAdapter.Center:
					return TrolleySettings.AdapterCenter;
				case PrismAdapter.Right:
					return TrolleySettings.AdapterMovableSide;
				default:
					throw new InvalidOperationException(Adapter.ToString());
			}
		}

		switch (Adapter)
		{
			case PrismAdapter.Left:
				return TrolleySettings.AdapterMovableSide;
			case PrismAdapter.Center:
				return TrolleySettings.AdapterCenter;
			case PrismAdapter.Right:
				return TrolleySettings.AdapterFixedSide;
			default:
				throw new InvalidOperationException(Adapter.ToString());
		}
	}

	public TrackDataPoint CreateTrackDataPoint()
	{
		Point3D center = StationPoint.PrismCenter;
		// Coordinates come from the measured prism centre, not from GetPrismPosition, so the
		// adapter and target height play no part here.
		return new TrackDataPoint(center.X, center.Y, center.Z, HorizontalOffset, VerticalOffset, TrackSide, TrackSide.Opposite());
	}

	public override string ToString()
	{
		return StationPoint.ToString();
	}
}
