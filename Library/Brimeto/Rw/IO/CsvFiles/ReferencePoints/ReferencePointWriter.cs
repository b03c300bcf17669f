/*
 * Turns each ReferencePoint into one CSV row of id, X, Y and Z, plus code as a fifth column.
 * Coordinates use invariant formatting whatever the current culture.
 */
using System;
using System.Globalization;
using System.IO;

namespace Brimeto.Rw.IO.CsvFiles.ReferencePoints
{
	public class ReferencePointWriter : CsvStreamWriter<ReferencePoint>
	{
		public ReferencePointWriter(Stream stream) : base(stream)
		{
		}

		public ReferencePointWriter(string filename) : base(filename)
		{
		}

		protected override string[] ToColumns(ReferencePoint item)
		{
			if (item == null)
			{
				throw new ArgumentNullException();
			}

			// Items made by ReferencePoint's constructor always have a non-null Code, so they take
			// the five-column branch, with an empty last column when no code was given.
			if (item.Code == null)
			{
				return new string[] {
					item.Id,
					item.Point.X.ToString(CultureInfo.InvariantCulture),
					item.Point.Y.ToString(CultureInfo.InvariantCulture),
					item.Point.Z.ToString(CultureInfo.InvariantCulture)
				};
			}
			else
			{
				return new string[] {
					item.Id,
					item.Point.X.ToString(CultureInfo.InvariantCulture),
					item.Point.Y.ToString(CultureInfo.InvariantCulture),
					item.Point.Z.ToString(CultureInfo.InvariantCulture),
					item.Code
				};
			}
		}
	}
}
