/*
 * Holds what was read from a job file: reference points keyed by name, and the lines of
 * observations copied into an array at construction. The reader in this namespace builds it
 * through the internal constructor and passes in its own dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles
{
	public class CylenixRecJobFile
	{
		private readonly CylenixRecLine[] lines;
		private readonly Dictionary<string, TotalStationPoint> referencePoints;
		internal CylenixRecJobFile(Dictionary<string, TotalStationPoint> referencePoints, IEnumerable<CylenixRecLine> lines)
		{
			this.referencePoints = referencePoints;
			this.lines = lines.ToArray();
		}
		public Dictionary<string, TotalStationPoint> ReferencePoints
		{
			get
			{
				return this.referencePoints;
			}
		}
		public IEnumerable<CylenixRecLine> Lines
		{
			get
			{
				return this.lines;
			}
		}
		/// <summary>
		/// Rejects a tolerance that is NaN, infinite or negative. Then each line, and after that
		/// each reference point, adds to the same list with that tolerance, so the list collects
		/// points from the whole job.
		/// </summary>
		public void GatherDistinctTotalStationPoints(IList<Point3D> totalStations, double tolerance)
		{
			if (totalStations == null)
			{
				throw new ArgumentNullException("totalStations");
			}
			if (double.IsNaN(tolerance) || double.IsInfinity(tolerance) || tolerance < 0)
			{
				throw new ArgumentOutOfRangeException("tolerance");
			}
			foreach (var g in this.Lines)
			{
				g.GatherDistinctTotalStationPoints(totalStations, tolerance);
			}
			foreach (var p in this.ReferencePoints.Values)
			{
				p.GatherDistinctTotalStationPoints(totalStations, tolerance);
			}
		}
		public override string ToString()
		{
			return string.Format(NumberFormatInfo.InvariantInfo, "Reference Points: {0}, Lines: {1}", this.ReferencePoints.Count, this.lines.Length);
		}
	}
}
