using Brimeto.Rw.Core.VectorMath;
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles
{
	/// <summary>
	/// A trolley settings row (record type 10). The adapter positions are (lateral, height)
	/// relative to the trolley: prism A on the fixed side, prism B on the movable side.
	/// </summary>
	public class CylenixRecJobTrolleySettings
	{
		public CylenixRecJobTrolleySettings(string lineName, double lineDirection, double baseLineLength, double prismOffset,
			double prismAHeight, double prismADistance, double prismBDistance, double prismBHeight, double trolleyHeight)
		{
			this.LineName = lineName;
			this.LineDirection = lineDirection;
			this.BaseLineLength = baseLineLength;
			this.PrismOffset = prismOffset;
			this.PrismAHeight = prismAHeight;
			this.PrismADistance = prismADistance;
			this.PrismBDistance = prismBDistance;
			this.PrismBHeight = prismBHeight;
			this.TrolleyHeight = trolleyHeight;
		}
		public string LineName { get; }
		public double LineDirection { get; }
		public double BaseLineLength { get; }
		public double PrismOffset { get; }
		public double PrismAHeight { get; }
		public double PrismADistance { get; }
		public double PrismBDistance { get; }
		public double PrismBHeight { get; }
		public double TrolleyHeight { get; }
		public Vector2D AdapterFixedSide => new Vector2D(this.PrismADistance, this.PrismAHeight);
		public Vector2D AdapterMovableSide => new Vector2D(this.PrismBDistance, this.PrismBHeight);
		public Vector2D AdapterCenter => new Vector2D(this.PrismOffset, this.TrolleyHeight);
	}
}
