/*
 * Reads a semicolon-separated job file row by row into reference points and lines of point
 * observations. Each row's first field picks the record type: 0 sets the current instrument setup,
 * 10 sets the current trolley settings, 2 adds a reference point, and 3 adds an observation to the
 * line named by its code. Setup and trolley settings live in locals of Load and reach each row by
 * reference, so every point is tied to the most recent ones before it. After the last row,
 * BuildJobFile hands the collected data to CylenixRecJobFile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles
{
	public class CylenixRecJobFileReader
	{
		private static readonly IFormatProvider numberFormat = NumberFormatInfo.InvariantInfo;
		private readonly Dictionary<string, TotalStationPoint> referencePoints;
		private readonly Dictionary<string, List<PointObservation>> lines;
		/// <summary>
		/// Code of the line that took the last observation. Setup and trolley records reset it to
		/// null, so each line code must appear in one unbroken run of type 3 rows.
		/// </summary>
		private string lastLine;
		public static CylenixRecJobFile Load(string filename)
		{
			var loader = new CylenixRecJobFileReader();
			TotalStationSetup tsSetup = null;
			CylenixRecJobTrolleySettings trolleySettings = null;
			using (var reader = new CsvStreamReader(filename) { FieldSeparator = ';' })
			{
				foreach (var row in reader.ReadCsvItems())
				{
					// Setup and trolley settings start as null, so observations that come before
					// the first valid records of those types are dropped.
					loader.ParseCsvItem(row, ref tsSetup, ref trolleySettings);
				}
			}
			return loader.BuildJobFile();
		}
		public static CylenixRecJobFile Load(Stream stream)
		{
			var loader = new CylenixRecJobFileReader();
			TotalStationSetup tsSetup = null;
			CylenixRecJobTrolleySettings trolleySettings = null;
			using (var reader = new CsvStreamReader(stream) { FieldSeparator = ';' })
			{
				foreach (var row in reader.ReadCsvItems())
				{
					loader.ParseCsvItem(row, ref tsSetup, ref trolleySettings);
				}
			}
			return loader.BuildJobFile();
		}
		private CylenixRecJobFileReader()
		{
			this.referencePoints = new Dictionary<string, TotalStationPoint>();
			this.lines = new Dictionary<string, List<PointObservation>>();
		}

		/// <summary>
		/// Yields one line per code, with its observations in file order. Codes with fewer than two
		/// observations are left out, so a code seen only once gives no line.
		/// </summary>
		internal IEnumerable<CylenixRecLine> Lines
		{
			get
			{
				foreach (KeyValuePair<string, List<PointObservation>> kvp in this.lines)
				{
					var linedata = kvp.Value.ToArray();
					if (linedata.Length >= 2)
					{
						yield return new CylenixRecLine(kvp.Key, linedata);
					}
				}
			}
		}
		internal CylenixRecJobFile BuildJobFile()
		{
			return new CylenixRecJobFile(this.referencePoints, this.Lines);
		}

		private void ParseCsvItem(string[] fields, ref TotalStationSetup totalStationSetup, ref CylenixRecJobTrolleySettings trolleySettings)
		{
			// A row whose first field is not an integer throws, with the whole row as the message.
			// Integers other than 0, 2, 3 and 10 are ignored.
			if (!int.TryParse(fields[0], out int recordtype))
			{
				throw new InvalidDataException(string.Join(";", fields));
			}
			switch (recordtype)
			{
				case 0:
					totalStationSetup = ParseTSSetup(fields);
					this.lastLine = null;
					break;
				case 2:
					this.ParseReferencePoint(fields, totalStationSetup);
					break;
				case 3:
					this.ParseStationPointData(fields, totalStationSetup, trolleySettings);
					break;
				case 10:
					trolleySettings = this.ParseTrolleySettings(fields);
					this.lastLine = null;
					break;
			}
		}

		private TotalStationSetup ParseTSSetup(string[] fields)
		{

			// Returns null for rows shorter than 12 fields or with an unparsable number. The null
			// setup then causes the following reference points and observations to be skipped
			// until a valid setup row comes.
			if (fields.Length < 12)
			{
				return null;
			}
			var linename = fields[1];
			var tsName = fields[2];
			if (!double.TryParse(fields[3], NumberStyles.Float, numberFormat, out double tso_easting) ||
				!double.TryParse(fields[4], NumberStyles.Float, numberFormat, out double tso_northing) ||
				!double.TryParse(fields[5], NumberStyles.Float, numberFormat, out double tso_elevation))
			{
				return null;
			};

			if (!double.TryParse(fields[6], NumberStyles.Float, numberFormat, out double tso_InstrumentHeight)
				|| !double.TryParse(fields[7], NumberStyles.Float, numberFormat, out double horizontalAngleGon)
				|| !double.TryParse(fields[8], NumberStyles.Float, numberFormat, out double hz_sigma))
			{
				return null;
			}

			if (!int.TryParse(fields[9], out int resectionType)
				|| !int.TryParse(fields[10], out int scaleType)
				|| !int.TryParse(fields[11], out int scaleATR))
			{
				return null;
			}

			// The orientation is read in gon and stored in radians: 400 gon is a full turn, so 100
			// gon gives π/2.
			double hz_orientationRadians = Angle.FromGon(horizontalAngleGon).Rad;

			Point3D tso_Position = new Point3D(tso_easting, tso_northing, tso_elevation);

			// The integers are cast without a range check, so a value outside the enum is kept as
			// it is.
			TotalStationResectionType recectiontype = (TotalStationResectionType)resectionType;

			TotalStationScaleType totalStationScaleType = (TotalStationScaleType)scaleType;

			// Any positive value turns the flag on; zero and negative values turn it off.
			bool useATReffectT = scaleATR > 0;

			return new TotalStationSetup(linename, tsName, tso_Position, tso_InstrumentHeight, hz_orientationRadians, hz_sigma, recectiontype, totalStationScaleType, useATReffectT);
		}


		private CylenixRecJobTrolleySettings ParseTrolleySettings(string[] fields)
		{
			// Field 3 holds the line name, and fields 1, 2 and 4 to 9 are numbers. A short row or
			// a bad number yields null, and later observations are skipped until a valid trolley
			// row comes. The constructor takes the values in a different order from the fields, so
			// match them by name.
			if (fields.Length < 10)
			{
				return null;
			}
			var linename = fields[3];
			if (!double.TryParse(fields[1], NumberStyles.Float, numberFormat, out double lineDirection) ||
				!double.TryParse(fields[2], NumberStyles.Float, numberFormat, out double trolleyBaseLineLength) ||
				!double.TryParse(fields[4], NumberStyles.Float, numberFormat, out double trolleyPrismOffset) ||
				!double.TryParse(fields[5], NumberStyles.Float, numberFormat, out double prismAHeight) ||
				!double.TryParse(fields[6], NumberStyles.Float, numberFormat, out double prismBHeight) ||
				!double.TryParse(fields[7], NumberStyles.Float, numberFormat, out double trolleyHeight) ||
				!double.TryParse(fields[8], NumberStyles.Float, numberFormat, out double prismADistance) ||
				!double.TryParse(fields[9], NumberStyles.Float, numberFormat, out double prismBDistance)
				)
			{
				return null;
			};

			return new CylenixRecJobTrolleySettings(linename, lineDirection, trolleyBaseLineLength, trolleyPrismOffset, prismAHeight, prismADistance, prismBDistance, prismBHeight, trolleyHeight);
		}

		private void ParseReferencePoint(string[] fields, TotalStationSetup totalStationSetup)
		{
			// Rows shorter than 11 fields, and rows before any valid setup, are skipped silently.
			// A bad number in the remaining fields throws from double.Parse instead.
			if (fields.Length < 11)
			{
				return;
			}
			if (totalStationSetup == null)
			{
				return;
			}
			var rp_name = fields[1].Trim();
			var code = fields[2].Trim();

			var rp_easting = double.Parse(fields[3], numberFormat);
			var rp_northing = double.Parse(fields[4], numberFormat);
			var rp_elevation = double.Parse(fields[5], numberFormat);

			var hz_sigma = double.Parse(fields[6], numberFormat);

			// Directions are read in gon and kept in radians.
			var horizDirection = Angle.FromGon(double.Parse(fields[7], numberFormat));
			var vertDirection = Angle.FromGon(double.Parse(fields[8], numberFormat));

			var slopeDistance = double.Parse(fields[9], numberFormat);
			var elevationDiff = double.Parse(fields[10], numberFormat);
			var position = new Point3D(rp_easting, rp_northing, rp_elevation);
			var rp = new TotalStationPoint(rp_name, code, position, totalStationSetup, hz_sigma, horizDirection.Rad, vertDirection.Rad, slopeDistance, elevationDiff);
			// A name seen again replaces the earlier point, so the last row for a name wins.
			if (!this.referencePoints.ContainsKey(rp_name))
			{
				this.referencePoints.Add(rp_name, rp);
			}
			else
			{
				this.referencePoints[rp_name] = rp;
			}
		}
		private void ParseStationPointData(string[] fields, TotalStationSetup totalStationSetup, CylenixRecJobTrolleySettings trolleySettings)
		{
			// Needs 17 fields plus both a current setup and current trolley settings; otherwise
			// the row is dropped.
			if (fields.Length < 17)
			{
				return;
			}
			if (totalStationSetup == null || trolleySettings == null)
			{
				return;
			}
			// The first text field is the code that groups observations into lines; the next two
			// give the point's own name and code.
			var code = fields[1].Trim();
			var stationPointName = fields[2].Trim();
			var pointCode = fields[3].Trim();
			var easting = double.Parse(fields[4], numberFormat);
			var northing = double.Parse(fields[5], numberFormat);
			var elevation = double.Parse(fields[6], numberFormat);
			var hz_sigma = double.Parse(fields[7], numberFormat);
			var horizDirection = Angle.FromGon(double.Parse(fields[8], numberFormat));
			var vertDirection = Angle.FromGon(double.Parse(fields[9], numberFormat));
			var slopeDistance = double.Parse(fields[10], numberFormat);
			var elevationDiff = double.Parse(fields[11], numberFormat);
			var prismReductionOffset = double.Parse(fields[12], numberFormat);
			var prismReductionOffset2 = double.Parse(fields[13], numberFormat);
			var prismAdapter = ParsePrismAdapter(fields[14]);

			var prismAside = ParseSide(fields[15]);
			var prismBside = ParseSide(fields[16]);

			var position = new Point3D(easting, northing, elevation);

			var measurementData = new PointObservation(new TotalStationPoint(stationPointName, pointCode, position, totalStationSetup, hz_sigma, horizDirection.Rad, vertDirection.Rad, slopeDistance, elevationDiff),
				prismReductionOffset,
				prismReductionOffset2,
				prismAdapter,
				prismAside,
				prismBside,
				trolleySettings);

			List<PointObservation> data;
			// A known code accepts more observations only while it is still the current run. A
			// code that comes back after another code, or after a setup or trolley record, throws.
			if (this.lines.TryGetValue(code, out data))
			{
				if (this.lastLine != code)
				{
					throw new NotSupportedException("Multiple line definitions of <" + code + "> in GEDOREC file. Only 9999 lines per job file supported.");
				}
				data.Add(measurementData);
			}
			else
			{
				data = new List<PointObservation>
				{
					measurementData
				};
				this.lines.Add(code, data);
			}
			this.lastLine = code;
		}
		/// <summary>
		/// Maps 0 to Left and 1 to Right. Any other integer, or text that is not an integer, gives
		/// None instead of failing.
		/// </summary>
		private static Side ParseSide(string fieldValue)
		{
			if (!int.TryParse(fieldValue, out int s))
			{
				return Side.None;
			}
			if (s == 0)
			{
				return Side.Left;
			}
			if (s == 1)
			{
				return Side.Right;
			}
			return Side.None;
		}
		/// <summary>
		/// Unlike the side fields, the adapter must be 0, 1 or 2 (Left, Right, Center); anything
		/// else throws.
		/// </summary>
		private static PrismAdapter ParsePrismAdapter(string fieldValue)
		{
			if (!int.TryParse(fieldValue, out int i))
			{
				throw new InvalidDataException("Invalid prismAdapter setting: " + fieldValue);
			}
			switch (i)
			{
				case 0:
					return PrismAdapter.Left;
				case 1:
					return PrismAdapter.Right;
				case 2:
					return PrismAdapter.Center;
				default:
					throw new InvalidDataException("Invalid prismAdapter setting: " + fieldValue);

			}
		}
	}
}
