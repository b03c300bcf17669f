/*
 * Writes one CSV row per measured profile point, giving the point's position relative to the track
 * and, when the trolley has a total-station position, its global coordinates. Each Append turns
 * the profiler's distance and angle into one point in profiler space. It then asks the trolley for
 * that point in several track frames and rail references. Both the headers and each row have
 * exactly 22 cells in the same order. Rows stay in the inherited CSV file until Save in the base
 * class writes them.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.Profilers;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;

namespace Brimeto.Rw.Cylenix.Core.Exports
{
	public sealed class ExportProfilePointsCsv
		: ExportProfilePointsCsvBase
	{
		#region members
		/// <summary>
		/// Both header sets, "en" and "de", have 22 entries, one per cell that Append writes and in
		/// the same order. The constructors without a headers argument use the "en" set.
		/// </summary>
		public static readonly Dictionary<string, string[]> DefaultHeaders = new Dictionary<string, string[]>
			{
				{"en", new string[]{"Name",	"Code",	"Linename",	"Chainage",	"Easting",	"Northing",	"Elevation", "Sd",
					"VA", "Cant", "Gauge", "Lateral (center)","Elevation (center)",	"Lateral canted (center)",
					"Elevation canted (center)",	"Lateral (rail)", "Elevation (rail)", "Lateral canted (rail)",
					"Elevation canted (rail)", "Lateral (center)", "Elevation (height ref. rail)", "Reference"} },
				{"de", new string[]{"Name",	"Code",	"Linenname",	"Station",	"Rechtswert", "Hochwert", "Hoehe", "SD",
					"V", "Ueberhoehung", "Spurweite", "seitlich (Achse)", "Hoehe (Achse)", "seitlich ueberh. (Achse)",
					"Hoehe ueberh. (Achse)", "seitlich (Schiene)", "Hoehe (Schiene)", "seitlich ueberh. (Schiene)",
					"Hoehe ueberh. (Schiene)", "seitlich (Achse)", "Hoehe (Gradiente)", "Referenz"}},
			};
		#endregion

		#region constructor/destructor
		public ExportProfilePointsCsv()
			: this(DefaultHeaders["en"], null, null)
		{
			// nothing to do
		}

		public ExportProfilePointsCsv(ExportProfilePointsCsvBase.DistanceConverter DC, ExportProfilePointsCsvBase.AngleConverter AC)
			: this(DefaultHeaders["en"], DC, AC)
		{
			// nothing to do
		}

		public ExportProfilePointsCsv(string[] Headers)
			: this(Headers, null, null)
		{
			// nothing to do
		}

		public ExportProfilePointsCsv(string[] Headers, ExportProfilePointsCsvBase.DistanceConverter DC, ExportProfilePointsCsvBase.AngleConverter AC)
		{
			// 0x16 is 22, the number of cells Append adds to each row, so any other header count
			// throws. A null array fails on Length before this check.
			if (Headers.Length != 0x16) throw new ArgumentOutOfRangeException("Headers");

			// Headers go into this instance's own CSV file, which comes from the base-class field
			// initializer, so each exporter carries its own header set.
			foreach(var h in Headers)
				_CSVFile.Headers.Add(h);

			// A null converter keeps the base-class default of fixed-point, invariant-culture
			// formatting. The base field initializers have already run before this constructor
			// body.
			_DistanceConverter = (DC == null ? _DistanceConverter : DC);
			_AngleConverter = (AC == null ? _AngleConverter : AC);
		}
		#endregion

		#region ExportProfilePointsCsvBase members
		public override void Append(string ID, string Code, string Linename, double Station, GEDOCE20 Trolley, CYLENIXProfiler20 Profiler, Prism Prism, double DistanceInMeter, Angle Theta, Boolean UseCenterOfRailAsHeightReference)
		{
			// The prism overload is used only when a prism is given; otherwise the profiler
			// computes the point from distance and angle alone.
			Point3D PointInCylenix = Point3D.Undefined;
			if(Prism != null)
				PointInCylenix = Profiler.CalculateToOrigin(DistanceInMeter, Theta, Prism);
			else
				PointInCylenix = Profiler.CalculateToOrigin(DistanceInMeter, Theta);

			// The same point is taken in two track frames. HORZVERT feeds the plain lateral and
			// elevation columns, and LEFTRIGHT feeds the canted ones.
			Point3D dPositionNottedInMM = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.Track, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
			Point3D dPosition2Notted = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.Track, Ordinate.Line, CoordinateSystem.TRACK_LEFTRIGHT);

			Point3D v3dHorzLevelReference = Point3D.Undefined, v3dHorzLevelRailReference = Point3D.Undefined;
			Point3D v3dHorzLevelCanted = Point3D.Undefined, v3dHorzLevelRailCanted= Point3D.Undefined;
			// The sign of the lateral offset picks the rail. A negative X, such as -0.8, takes the
			// left rail. Zero or any positive value takes the right rail.
			if(dPositionNottedInMM.X < 0)
			{
				// Each pair of conversions builds a point whose X is the offset from the rail
				// head. Its Z comes from the rail center when UseCenterOfRailAsHeightReference is
				// set, and from the rail head otherwise. Y is zeroed.
				Point3D hlr = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelReference = new Point3D(hlr.X, 0.0, 0.0);
				hlr = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.LeftRailCenter : Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelReference = new Point3D(v3dHorzLevelReference.X, 0.0, hlr.Z);

				Point3D hlr2 = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_LEFTRIGHT);
				v3dHorzLevelCanted = new Point3D(hlr2.X, 0.0, 0.0);
				hlr2 = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.LeftRailCenter : Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_LEFTRIGHT);
				v3dHorzLevelCanted = new Point3D(v3dHorzLevelCanted.X, 0.0, hlr2.Z);
			}
			else
			{
				Point3D hlr = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelReference = new Point3D(hlr.X, 0.0, 0.0);
				hlr = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.RightRailCenter : Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelReference = new Point3D(v3dHorzLevelReference.X, 0.0, hlr.Z);

				Point3D hlr2 = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_LEFTRIGHT);
				v3dHorzLevelCanted = new Point3D(hlr2.X, 0.0, 0.0);
				hlr2 = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.RightRailCenter : Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_LEFTRIGHT);
				v3dHorzLevelCanted = new Point3D(v3dHorzLevelCanted.X, 0.0, hlr2.Z);
			}

			// Here the rail comes from the trolley's HeightReferenceChainage and not from the
			// point's side. Any value other than Side.Left takes the right rail.
			v3dHorzLevelRailReference = Point3D.Undefined;
			if(Trolley.HeightReferenceChainage == Side.Left)
			{
				Point3D hlr = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelRailReference = new Point3D(hlr.X, 0.0, 0.0);
				hlr = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.LeftRailCenter : Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelRailReference = new Point3D(v3dHorzLevelRailReference.X, 0.0, hlr.Z);
			}
			else
			{
				Point3D hlr = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelRailReference = new Point3D(hlr.X, 0.0, 0.0);
				hlr = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.RightRailCenter : Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelRailReference = new Point3D(v3dHorzLevelRailReference.X, 0.0, hlr.Z);
			}

			// Global coordinates are converted only when the trolley has a total position.
			// Otherwise the value stays Point3D.Undefined, and its X, Y and Z are what reach the
			// Easting, Northing and Elevation cells.
			Point3D v3dTotalPosition = Point3D.Undefined;
			if(!Trolley.TotalPosition.IsUndefined)
				v3dTotalPosition = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.Standard, Ordinate.Standard, CoordinateSystem.TOTAL_STATION);

			// Cells must follow the header order. Chainage, cant and gauge use 4 decimals, and
			// coordinates and offsets use 3. With the default converter, 12.34567 at precision 3
			// becomes "12.346".
			CSVRow r = _CSVFile.NewRow();
			r.Add(ID);
			r.Add(Code);
			r.Add(Linename);
			r.Add(_DistanceConverter(Station, 4));
			r.Add(_DistanceConverter(v3dTotalPosition.X, 3));
			r.Add(_DistanceConverter(v3dTotalPosition.Y, 3));
			r.Add(_DistanceConverter(v3dTotalPosition.Z, 3));
			r.Add(_DistanceConverter(DistanceInMeter, 3));
			// The angle converter gets Theta in gon, at 4 decimals.
			r.Add(_AngleConverter(Theta.Gon, 4));
			r.Add(_DistanceConverter(Trolley.Superelevation, 4));
			r.Add(_DistanceConverter(Trolley.GaugeValue, 4));
			r.Add(_DistanceConverter(dPositionNottedInMM.X, 3));
			r.Add(_DistanceConverter(dPositionNottedInMM.Z, 3));
			r.Add(_DistanceConverter(dPosition2Notted.X, 3));
			r.Add(_DistanceConverter(dPosition2Notted.Z, 3));
			r.Add(_DistanceConverter(v3dHorzLevelReference.X, 3));
			r.Add(_DistanceConverter(v3dHorzLevelReference.Z, 3));
			r.Add(_DistanceConverter(v3dHorzLevelCanted.X, 3));
			r.Add(_DistanceConverter(v3dHorzLevelCanted.Z, 3));
			// The second "Lateral (center)" cell repeats the HORZVERT track offset, paired here
			// with the height relative to the chosen reference rail.
			r.Add(_DistanceConverter(dPositionNottedInMM.X, 3));
			r.Add(_DistanceConverter(v3dHorzLevelRailReference.Z, 3));
			// The Reference cell is "2" when heights are taken from the rail center and "1" when
			// they are taken from the rail head.
			r.Add(UseCenterOfRailAsHeightReference ? "2" : "1");

			_CSVFile.Add(r);
		}
		#endregion
	}

}
