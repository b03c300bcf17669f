using Brimeto.Rw.Core.VectorMath;
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles
{
	/// <summary>
	/// A station setup row (record type 0): the instrument position and orientation that the
	/// following reference-point and observation rows are measured from.
	/// </summary>
	public class TotalStationSetup
	{
		public TotalStationSetup(string lineName, string name, Point3D position, double instrumentHeight, double orientation, double orientationSigma,
			TotalStationResectionType resectionType, TotalStationScaleType scaleType, bool useAtrEffect)
		{
			this.LineName = lineName;
			this.Name = name;
			this.Position = position;
			this.InstrumentHeight = instrumentHeight;
			this.Orientation = orientation;
			this.OrientationSigma = orientationSigma;
			this.ResectionType = resectionType;
			this.ScaleType = scaleType;
			this.UseAtrEffect = useAtrEffect;
		}
		public string LineName { get; }
		public string Name { get; }
		public Point3D Position { get; }
		public double InstrumentHeight { get; }
		/// <summary>Horizontal orientation in radians.</summary>
		public double Orientation { get; }
		public double OrientationSigma { get; }
		public TotalStationResectionType ResectionType { get; }
		public TotalStationScaleType ScaleType { get; }
		public bool UseAtrEffect { get; }
	}
}
