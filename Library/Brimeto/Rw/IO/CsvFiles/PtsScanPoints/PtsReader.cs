using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.Utils;

namespace Brimeto.Rw.IO.CsvFiles.PtsScanPoints
{
	/// <summary>
	/// Reads a text stream with ScanPoint3D data in PTS file format.
	/// Each data line in the text stream must have 4 columns that
	/// contain the x, y and z coordinates and the reflection.
	/// Columns are separated by <see cref="Space"/> chars. 
	/// </summary>
	public sealed class PtsReader : StreamReader
	{
		public const string Extension = ".pts";
		private const char Space = ' ';

		private readonly long _totalCount;

		/// <summary>
		/// The first line must hold the point count; it is consumed here, so enumeration starts at
		/// the data lines.
		/// </summary>
		public PtsReader(Stream stream) : base(stream)
		{
			_totalCount = ReadCount();
		}
		public PtsReader(string path) : base(path)
		{
			_totalCount = ReadCount();
		}

		public long TotalCount => _totalCount;
		public long Count { get; private set; }
		
		/// <summary>
		/// Throws DivideByZeroException? No: double division gives NaN or infinity when TotalCount
		/// is 0, and the int cast of that is undefined in range.
		/// </summary>
		public int Progress => (int)(100.0 * Count / TotalCount);

		/// <summary>
		/// Lazy: lines are read only while the result is enumerated, and Count grows with each
		/// point yielded.
		/// </summary>
		public IEnumerable<ScanPoint3D> EnumerateAllScanPoints()
		{
			var numberInfo = NumberFormatInfo.InvariantInfo;

			string line;
			while ((line = ReadLine()) != null)
			{
				// Runs of spaces count as one separator, since empty fields are skipped.
				var columns = line.SplitAndSkipEmpty(Space);
				if (columns.Count != 4)
				{
					throw new InvalidDataException(Res.ScanPointLineInvalidLegacy + line + Res.SeeTracelog);
				}

				double x = double.Parse(columns[0], NumberStyles.Float, numberInfo);
				double y = double.Parse(columns[1], NumberStyles.Float, numberInfo);
				double z = double.Parse(columns[2], NumberStyles.Float, numberInfo);

				// Maps reflection -2048..2047 to 0..1, e.g. 0 gives 0.5; values outside that range
				// are rejected below.
				float intensity = (int.Parse(columns[3], numberInfo) + 2048) / 4096.0f;
				if (intensity < 0.0f || intensity > 1.0f)
				{
					throw new InvalidDataException($"{Res.ScanPointIntensityInvalidLegacy}{columns[3]}{Res.SeeTracelog}");
				}

				Count++;
				yield return new ScanPoint3D(x, y, z, intensity);
			}
		}

		/// <summary>
		/// Closes the underlying StreamReader.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private long ReadCount()
		{
			var line = ReadLine();
			// An empty or missing first line means the file has no count header.
			if (string.IsNullOrEmpty(line))
			{
				throw new InvalidOperationException(Res.PtsCountLegacy);
			}

			return long.Parse(line, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
		}
	}
}
