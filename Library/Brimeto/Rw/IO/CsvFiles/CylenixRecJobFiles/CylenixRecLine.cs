/*
 * Pairs a line name with its observations. GatherDistinctTotalStationPoints hands the one shared
 * list to each observation's point in order, so a setup position already listed, or within
 * tolerance of a listed one, is not added again.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.VectorMath;
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles
{
	/// <summary>
	/// The consecutive observations of one line code.
	/// </summary>
	public class CylenixRecLine
	{
		public CylenixRecLine(string name, PointObservation[] observations)
		{
			this.Name = name;
			this.Observations = observations;
		}
		public string Name { get; }
		public PointObservation[] Observations { get; }
		public void GatherDistinctTotalStationPoints(IList<Point3D> totalStations, double tolerance)
		{
			foreach (var o in this.Observations)
			{
				o.Point.GatherDistinctTotalStationPoints(totalStations, tolerance);
			}
		}
		public override string ToString()
		{
			// Gives the name and the observation count, e.g. "L1: 12".
			return this.Name + ": " + this.Observations.Length;
		}
	}
}
