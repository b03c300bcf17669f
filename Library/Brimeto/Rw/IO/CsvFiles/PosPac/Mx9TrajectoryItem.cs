/*
 * Holds one immutable trajectory sample: a time, an easting/northing/elevation position and a roll
 * value. The position is exposed as a Point3D and turned into a TrackDataPoint for a given gauge.
 * The roll sign is inverted in that conversion, and an optional position offset and roll offset
 * can be applied.
 */
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.CsvFiles.PosPac
{
	public sealed class Mx9TrajectoryItem
	{
		private readonly double _time;
		private readonly double _easting;
		private readonly double _northing;
		private readonly double _elevation;
		private readonly double _roll;

		internal Mx9TrajectoryItem(double time, double easting, double northing, double elevation, double roll)
		{
			_time = time;
			_easting = easting;
			_northing = northing;
			_elevation = elevation;
			_roll = roll;
		}

		public double Time
		{
			get { return _time; }
		}

		public double Easting
		{
			get { return _easting; }
		}

		public double Northing
		{
			get { return _northing; }
		}

		public double Elevation
		{
			get { return _elevation; }
		}

		public double Roll
		{
			get { return _roll; }
		}

		public Point3D Point
		{
			get { return new Point3D(Easting, Northing, Elevation); }
		}

		public TrackDataPoint ToTrackDataPoint(double gauge)
		{
			// Roll is negated here, so a stored Roll of 0.02 becomes a track roll of -0.02.
			return ToTrackDataPoint(Easting, Northing, Elevation, -Roll, gauge);
		}

		public TrackDataPoint ToTrackDataPoint(double gauge, Vector3D offset, Angle rollOffset)
		{
			// The offset is added axis by axis, and rollOffset is subtracted after the negation:
			// Roll 0.02 with a rollOffset of 0.01 rad gives -0.03.
			return ToTrackDataPoint(Easting + offset.X, Northing + offset.Y, Elevation + offset.Z,
				-Roll - rollOffset.Rad, gauge);
		}

		private static TrackDataPoint ToTrackDataPoint(double x, double y, double z, double roll, double gauge)
		{
			// Both Side arguments are always Center, whichever public overload is used.
			return new TrackDataPoint(x, y, z, roll, gauge, Side.Center, Side.Center);
		}

		public override string ToString()
		{
			// F0 rounds Time to a whole number, so sub-unit fractions do not show in this text.
			return string.Format(NumberFormatInfo.InvariantInfo, "[Time: {0:F0}, Point:{1}]", Time, Point);
		}
	}
}
