/*
 * Loads a dynamic clearance profile from a CSV file whose rows give easting, northing, left and
 * right clearances and an optional height. The base CSV reader passes each row to ParseFields.
 * LoadItems then requires at least two rows, lets each item compute its local chainage against the
 * given track, and sorts the items by that chainage before the profile is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Csv;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic;
using Brimeto.Rw.Core.ClearanceProfiles;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.IO.CsvFiles.ClearanceProfiles
{
	/// <summary>
	/// Class for reading CsvDynamicClearanceReader files
	/// </summary>
	public class CsvDynamicClearanceReader : CsvStreamReader<CsvDynamicClearanceItem>
	{
		#region static methods

		public static CsvDynamicClearanceProfile Load(string filename,
			IClearanceProfile innerProfile, BSplineTrack track)
		{
			// The profile keeps both the full path and the file name with its extension.
			string name = Path.GetFileName(filename);
			var items = LoadItems(filename, track);
			return new CsvDynamicClearanceProfile(filename, name, innerProfile, track, items);
		}

		static CsvDynamicClearanceItem[] LoadItems(string filename, BSplineTrack track)
		{
			var list = new List<CsvDynamicClearanceItem>();
			using (var reader = new CsvDynamicClearanceReader(filename)) {
				list.AddRange(reader.ReadCsvItems());
			}

			int count = list.Count;
			// Fewer than two rows, including an empty file, is rejected before any chainage work.
			if(count < 2) throw new InvalidDataException(
				"Dynamic clearance profile must contain at least two vertices. Recieved: " + count);

			foreach (var item in list)
				item.LoadLocalChainage(track);

			// OrderBy is stable, so rows with equal chainage keep their file order.
			return list.OrderBy(c => c.LocalChainage).ToArray();
		}

		#endregion

		#region constructors
		public CsvDynamicClearanceReader(Stream stream) : base(stream)
		{
			// Lines starting with '#' are treated as comments. The separator and number format are
			// then guessed, and that NumberFormatInfo is what ParseFields uses for every number.
			CommentQualifier = "#";
			GuessFieldSeparatorAndNumberFormat();
		}

		public CsvDynamicClearanceReader(string filename) : base(filename)
		{
			CommentQualifier = "#";
			GuessFieldSeparatorAndNumberFormat();
		}
		#endregion

		protected override CsvDynamicClearanceItem ParseFields(IList<string> fields)
		{
			if (fields == null) throw new ArgumentNullException();

			int fieldsCount = fields.Count;
			if (fieldsCount < 4)
				throw new InvalidDataException("Expected four fields in CSV, recieved " + fieldsCount);

			if(!(double.TryParse(fields[0], NumberStyles.Float, NumberFormatInfo, out double easting) &&
			    double.TryParse(fields[1], NumberStyles.Float, NumberFormatInfo, out double northing) &&
			    double.TryParse(fields[2], NumberStyles.Float, NumberFormatInfo, out double left) &&
			    double.TryParse(fields[3], NumberStyles.Float, NumberFormatInfo, out double right))) 
				throw new InvalidDataException("Cannot parse expected field (must contain 4 doubles): " +
					string.Join(",", fields.ToArray()) + "; index=");

			double height;

			// Height is optional: a missing or unparsable fifth field gives 0, and fields beyond
			// the fifth are ignored.
			if (fields.Count < 5 || !double.TryParse(fields[4], NumberStyles.Float, NumberFormatInfo, out height))
				height = 0d;

			return new CsvDynamicClearanceItem(easting, northing, left, right, height);
		}
	}
}
