using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core.VectorMath;
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles
{
	/// <summary>
	/// A point measured from a station setup: its coordinates and the polar observation
	/// (directions in radians).
	/// </summary>
	public class TotalStationPoint
	{
		public TotalStationPoint(string ptNo, string code, Point3D position, TotalStationSetup setup, double hzSigma,
			double horizontalDirection, double verticalDirection, double slopeDistance, double targetHeight)
		{
			this.PtNo = ptNo;
			this.Code = code;
			this.PrismCenter = position;
			this.Setup = setup;
			this.HzSigma = hzSigma;
			this.HorizontalDirection = horizontalDirection;
			this.VerticalDirection = verticalDirection;
			this.SlopeDistance = slopeDistance;
			this.TargetHeight = targetHeight;
		}
		public string PtNo { get; }
		public string Code { get; }
		public Point3D PrismCenter { get; }
		public TotalStationSetup Setup { get; }
		public double HzSigma { get; }
		public double HorizontalDirection { get; }
		public double VerticalDirection { get; }
		public double SlopeDistance { get; }
		public double TargetHeight { get; }
		/// <summary>
		/// Adds the instrument position of this point's setup unless a position within the
		/// tolerance is already in the list.
		/// </summary>
		public void GatherDistinctTotalStationPoints(IList<Point3D> totalStations, double tolerance)
		{
			var position = this.Setup.Position;
			foreach (var p in totalStations)
			{
				if (p.Distance(position) <= tolerance)
				{
					return;
				}
			}
			totalStations.Add(position);
		}
		public override string ToString()
		{
			return string.Format(NumberFormatInfo.InvariantInfo, "{0} ({1}): {2}", this.PtNo, this.Code, this.PrismCenter);
		}
	}
}
