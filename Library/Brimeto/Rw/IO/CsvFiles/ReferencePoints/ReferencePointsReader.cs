/*
 * Reads reference points from CSV, with the field separator and number format guessed from the
 * input. Each row is parsed into a ReferencePoint, and the static helpers collect the rows into an
 * id-to-point dictionary. The helpers reject a repeated id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.CsvFiles.ReferencePoints
{
	public class ReferencePointsReader : CsvStreamReader<ReferencePoint>
	{
		public static Dictionary<string, Point3D> ReadReferencePoints(string filename)
		{
			// The file stream is disposed when the read finishes, even if parsing throws.
			using (FileStream fs = File.OpenRead(filename))
			{
				return ReadReferencePoints(fs);
			}
		}

		public static Dictionary<string, Point3D> ReadReferencePoints(Stream stream)
		{
			var result = new Dictionary<string, Point3D>();

			using (var reader = new ReferencePointsReader(stream))
			{
				foreach (var refPoint in reader.ReadCsvItems())
				{
					// Ids are trimmed by ReferencePoint, so " A" and "A" count as the same id and
					// raise this exception.
					if (result.ContainsKey(refPoint.Id))
					{
						throw new InvalidDataException(Res.ReferenceIdExists + refPoint.Id + ".");
					}
					result.Add(refPoint.Id, refPoint.Point);
				}
			}

			return result;
		}

		public ReferencePointsReader(Stream stream) : base(stream)
		{
			CommentQualifier = "#";
			GuessFieldSeparatorAndNumberFormat();
		}

		public ReferencePointsReader(string filename) : base(filename)
		{
			CommentQualifier = Res.CommentIndication;
			GuessFieldSeparatorAndNumberFormat();
		}

		protected override ReferencePoint ParseFields(IList<string> fields)
		{
			if (fields == null)
			{
				throw new ArgumentNullException();
			}

			var colCount = fields.Count;
			// Fewer than four fields fails. The message gives the field count and the fields
			// joined again with the detected separator.
			if (colCount < 4)
			{
				throw new InvalidDataException(string.Format(Res.ReferencePointInvalidFormat,
					colCount, string.Join(FieldSeparator.ToString(), fields.ToArray())));
			}

			string id = fields[0];
			// The parse uses the NumberFormatInfo chosen by GuessFieldSeparatorAndNumberFormat, so
			// a decimal comma or point follows the input.
			double x = double.Parse(fields[1], NumberFormatInfo);
			double y = double.Parse(fields[2], NumberFormatInfo);
			double z = double.Parse(fields[3], NumberFormatInfo);
			// Only the fifth column is read as the code, and any further columns are ignored.
			string code = colCount > 4 ? fields[4] : string.Empty;

			return new ReferencePoint(id, new Point3D(x, y, z), code);
		}
	}
}
