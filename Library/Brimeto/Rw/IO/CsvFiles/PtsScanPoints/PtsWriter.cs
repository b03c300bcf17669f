using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Brimeto.Rw.IO.CsvFiles.PtsScanPoints
{
	public sealed class PtsWriter : StreamWriter
	{
		public const string Extension = ".pts";
		private const char Space = ' ';
		private const int NumberDecimalDigits = 4;

		/// <summary>
		/// The decimal digit count is set and the group separator is empty, so the reader can parse
		/// coordinates of 1000 or more; the other number settings are those of a new NumberFormatInfo.
		/// </summary>
		private readonly NumberFormatInfo _nf = new NumberFormatInfo() { NumberDecimalDigits = NumberDecimalDigits, NumberGroupSeparator = "" };
		private readonly long _totalCount;

		public PtsWriter(string path, long totalCount) : base(path, false, Encoding.ASCII)
		{
			_totalCount = totalCount;
			// The count is written before any point, so the total must be known when the writer is
			// created.
			WriteLine(totalCount);
		}
		public PtsWriter(Stream stream, long totalCount) : base(stream, Encoding.ASCII)
		{
			_totalCount = totalCount;
			WriteLine(totalCount);
		}

		public override IFormatProvider FormatProvider => _nf;
		
		public long TotalCount => _totalCount;
		
		public long Count { get; private set; }
		
		public int Progress => (int)(100.0 * Count / TotalCount);

		public void WriteScanPoint(double x, double y, double z, float intensity)
		{
			//Range: -2048 to 2047 inclusive 
			int reflection = (int)(intensity * 4096.0f) - 2048;

			// The N format with four decimals fixes the written precision at 0.0001 units.
			Write(x.ToString("N" + NumberDecimalDigits, _nf));
			Write(Space);
			Write(y.ToString("N" + NumberDecimalDigits, _nf));
			Write(Space);
			Write(z.ToString("N" + NumberDecimalDigits, _nf));
			Write(Space);

			WriteLine(reflection.ToString(_nf));
			Count++;
		}

		/// <summary>
		/// Writes XYZ and reflection columns separated by space.
		/// </summary>
		public void WriteScanPoint(double x, double y, double z, ushort reflection)
		{
			//Range: -2048 to 2047 inclusive 
			int intensity = (reflection >> 4) - 2048;

			Write(x.ToString("N" + NumberDecimalDigits, _nf));
			Write(Space);
			Write(y.ToString("N" + NumberDecimalDigits, _nf));
			Write(Space);
			Write(z.ToString("N" + NumberDecimalDigits, _nf));
			Write(Space);

			WriteLine(intensity.ToString(_nf));
			Count++;
		}

		/// <summary>
		/// Closes the underlying StreamWriter.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
