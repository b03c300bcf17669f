/*
 * Holds one surveyed track point: its easting, northing, elevation, inclination, gauge, and the
 * sides of its height and position reference rails. All values are fixed at construction and read
 * through properties. GetPoint turns the coordinates into a Point3D, and ToString renders every
 * value with a format chosen by the height reference rail.
 */
using System.Globalization;

using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Factory
{
	//	軸上の1点に関する測量値（東西、南北、標高、勾配、軌間等）のレコード。
	public class TrackDataPoint
	{
		//	コンストラクタ

		public TrackDataPoint
		(
			double	easting,
			double	northing,
			double	elevation,
			double	inclination,
			double	gauge,
			Side	heightReferenceRail,
			Side	positionReferenceRail
		)
		{
			Easting = easting;
			Northing = northing;
			Elevation = elevation;
			Inclination = inclination;
			Gauge = gauge;
			HeightReferenceRail = heightReferenceRail;
			PositionReferenceRail = positionReferenceRail;
		}

		//	プロパティ

		public double	Easting
		{
			get => easting;
			private set => easting = value;
		}

		public double	Northing
		{
			get => northing;
			private set => northing = value;
		}

		public double	Elevation
		{
			get => elevation;
			private set => elevation = value;
		}

		public double	Inclination
		{
			get => inclination;
			private set => inclination = value;
		}

		public double	Gauge
		{
			get => gauge;
			private set => gauge = value;
		}

		public Side		HeightReferenceRail
		{
			get => heightReferenceRail;
			private set => heightReferenceRail = value;
		}

		public Side		PositionReferenceRail
		{
			get => positionReferenceRail;
			private set => positionReferenceRail = value;
		}

		//	メソッド

		public Point3D GetPoint()
		{
			return	new Point3D(Easting, Northing, Elevation);
		}

		public override string ToString()
		{
			// Only the height reference rail picks the format. Left and Right each have their own
			// format, and any other value, such as Middle, falls to the general one.
			switch (HeightReferenceRail)
			{
				case Side.Left:
					// All three branches pass the same arguments in the same order, using the
					// invariant culture: gauge times 1000, inclination in degrees, then easting,
					// northing and elevation.
					return	string.Format
							(
								CultureInfo.InvariantCulture,
								BrimetoText.TrackDataPointToStringFormatForHeightReferenceRailOnLeft,
								Gauge*1000.0,
								Inclination*180.0/System.Math.PI,
								Easting,
								Northing,
								Elevation
							);

				case Side.Right:
					return	string.Format
							(
								CultureInfo.InvariantCulture,
								BrimetoText.TrackDataPointToStringFormatForHeightReferenceRailOnRight,
								Gauge*1000.0,
								Inclination*180.0/System.Math.PI,
								Easting,
								Northing,
								Elevation
							);

				default:
					return	string.Format
							(
								CultureInfo.InvariantCulture,
								BrimetoText.TrackDataPointToStringFormat,
								Gauge*1000.0,
								Inclination*180.0/System.Math.PI,
								Easting,
								Northing,
								Elevation
							);
			}
		}

		private double	easting;
		private double	northing;
		private double	elevation;
		private double	inclination;
		private double	gauge;
		private Side	heightReferenceRail;
		private Side	positionReferenceRail;
	}
}
