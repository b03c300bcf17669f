/*
 * Writes detected track items as CSV. The column list fixes the output order: location id, then
 * left rail, track centre and right rail coordinates, cant, gauge, the height and position
 * reference sides, track spacing, station estimate and confidence. The constructor first writes
 * one comment line naming the distance unit system and the UI culture, then writes the header row.
 * Coordinate and distance columns use the large display style, while cant and gauge use the small
 * one.
 */
using System;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.IO.CsvFiles.Generic;

namespace Brimeto.Rw.IO.CsvFiles.TrackDetection
{
	public class DetectedTrackWriter : GenericCsvStreamWriter<DetectedTrackItem>
	{
		/// <summary>
		/// The UI culture is captured once, when the type is first used, so later culture changes
		/// do not reach the comment line.
		/// </summary>
		private static readonly CultureInfo _ci = CultureInfo.CurrentUICulture;

		/// <summary>
		/// Builds the column definitions before the base constructor runs, which is why this method
		/// is static and gets the styles and format provider as parameters.
		/// </summary>
		private static ICsvExportColumn<DetectedTrackItem>[] GetColumnDefinitions(
			UnitDisplayStyle large,
			UnitDisplayStyle small,
			IFormatProvider nf)
		{
			// The order of this array is the order of the CSV columns. Confidence is scaled to a
			// percentage and rounded with Math.Round's default midpoint-to-even rule: 0.125 gives
			// 12.5, which rounds to 12.
			var columns = new ICsvExportColumn<DetectedTrackItem>[] {
				new StringExportColumn<DetectedTrackItem>(
					Res.ColumnLocationId,
					x => x.PointNumber),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnLeftX,
					large,
					nf,
					x => x.LeftRail.X),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnLeftY,
					large,
					nf,
					x => x.LeftRail.Y),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnLeftZ,
					large,
					nf,
					x => x.LeftRail.Z),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnCenterX,
					large,
					nf,
					x => x.TrackCenter.X),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnCenterY,
					large,
					nf,
					x => x.TrackCenter.Y),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnCenterZ,
					large,
					nf,
					x => x.TrackCenter.Z),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnRightX,
					large,
					nf,
					x => x.RightRail.X),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnRightY,
					large,
					nf,
					x => x.RightRail.Y),
					new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnRightZ,
					large,
					nf,
					x => x.RightRail.Z),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnCant,
					small,
					nf,
					x => x.SignedCant),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnGauge,
					small,
					nf,
					x => x.Gauge),
				new StringExportColumn<DetectedTrackItem>(
					Res.ColumnHeightRef,
					x => x.HeightRefSide.ToString()),
				new StringExportColumn<DetectedTrackItem>(
					Res.ColumnPositionRef,
					x => x.PositionRefSide.ToString()),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnTrackSpacing,
					large,
					nf,
					x => x.TrackToTrackDistance),
				new DoubleExportColumn<DetectedTrackItem>(
					Res.ColumnStationEstimate,
					large,
					nf,
					x => x.StationEstimate),
				new StringExportColumn<DetectedTrackItem>(
					Res.ColumnTrackConfidence,
					x => (Math.Round(100.0 * x.Confidence)).ToString(nf))
			};
			return columns;
		}

		public DetectedTrackWriter(
			Stream stream,
			DistanceUnitSystem system,
			UnitDisplayStyle large,
			UnitDisplayStyle small,
			char fieldSeparator,
			NumberFormatInfo nf) : base(stream, GetColumnDefinitions(large, small, nf))
		{
			// The separator must be set before the comment text is built, because the comment
			// embeds FieldSeparator between its two parts.
			FieldSeparator = fieldSeparator;
			// The comment qualifier is set before WriteComment is called.
			CommentQualifier = Res.ExportFileTrackHeader;
			// The result is "# System = " followed by the unit system's name, the field separator,
			// "Language=" and the culture name.
			string comment = "# System = " + system + FieldSeparator + "Language=" + _ci.Name;
			WriteComment(comment);
			// The header is written after the comment, so the comment line comes first in the
			// output.
			WriteHeader();
		}
	}
}
