using Brimeto.Rw.Core;
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles
{
	/// <summary>
	/// An observation row (record type 3): the measured prism point with its prism reduction and
	/// the trolley settings in force when it was taken.
	/// </summary>
	public class PointObservation
	{
		public PointObservation(TotalStationPoint point, double prismReductionOffset, double prismReductionOffset2, PrismAdapter prismAdapter,
			Side prismASide, Side prismBSide, CylenixRecJobTrolleySettings trolleySettings)
		{
			this.Point = point;
			this.PrismReductionOffset = prismReductionOffset;
			this.PrismReductionOffset2 = prismReductionOffset2;
			this.PrismAdapter = prismAdapter;
			this.PrismASide = prismASide;
			this.PrismBSide = prismBSide;
			this.TrolleySettings = trolleySettings;
		}
		public TotalStationPoint Point { get; }
		public double PrismReductionOffset { get; }
		public double PrismReductionOffset2 { get; }
		public PrismAdapter PrismAdapter { get; }
		public Side PrismASide { get; }
		public Side PrismBSide { get; }
		public CylenixRecJobTrolleySettings TrolleySettings { get; }
	}
}
