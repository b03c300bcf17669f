/*
 * Reads a tab-separated trajectory export into items of time, position and heading, skipping the
 * first line as a header. Each row needs at least 16 fields. Time, heading, latitude, longitude
 * and height are read with the invariant culture, and a short or unparsable row throws with the
 * row text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Units;
namespace Brimeto.Rw.IO.CsvFiles.PosPac
{
	public sealed class Mx9TrajectoryReader : CsvStreamReader<Mx9TrajectoryItem>
	{
		private const int TimeColumn = 0;
		private const int LatColumn = 13;
		private const int LonColumn = 14;
		private const int HeightColumn = 15;
		private const int HeadingColumn = 12;
		protected override Mx9TrajectoryItem ParseFields(IList<string> fields)
		{
			if (fields == null)
			{
				throw new ArgumentNullException();
			}

			if (fields.Count < 16)
			{
				throw new InvalidDataException(string.Join(";", fields));
			}
			
			if (!double.TryParse(fields[TimeColumn], NumberStyles.Float, this.NumberFormatInfo, out double time))
			{
				throw new InvalidDataException(string.Join(";", fields));
			}
			// Heading is read in degrees and stored in radians, so 90 gives π/2. The item takes
			// longitude before latitude.
			if (!double.TryParse(fields[HeadingColumn], NumberStyles.Float, this.NumberFormatInfo, out double heading)
				|| !double.TryParse(fields[LatColumn], NumberStyles.Float, this.NumberFormatInfo, out double lat)
				|| !double.TryParse(fields[LonColumn], NumberStyles.Float, this.NumberFormatInfo, out double lon)
				|| !double.TryParse(fields[HeightColumn], NumberStyles.Float, this.NumberFormatInfo, out double height))
			{
				throw new InvalidDataException(string.Join(";", fields));
			}

			double headingRad = Angle.FromDeg(heading).Rad;

			return new Mx9TrajectoryItem(time, lon, lat, height, headingRad);
		}
		public Mx9TrajectoryReader(Stream stream): base(stream)
		{
			this.Initialize();
		}

		public Mx9TrajectoryReader(string filename) : base(filename)
		{
			this.Initialize();
		}

		/// <summary>
		/// Runs in both constructors, so the header line is consumed before any row is read.
		/// </summary>
		private void Initialize()
		{
			this.FieldSeparator = '\t';
			this.NumberFormatInfo = NumberFormatInfo.InvariantInfo;
			//Header weg
			this.ReadLine();
		}

		/// <summary>
		/// Passes the rows to FilterMinDistance, using each item's Point and the given distance.
		/// </summary>
		public IEnumerable<Mx9TrajectoryItem> ReadItems(double minDistance)
		{
			return this.ReadCsvItems().FilterMinDistance(x => x.Point, minDistance);
		}
	}
}
