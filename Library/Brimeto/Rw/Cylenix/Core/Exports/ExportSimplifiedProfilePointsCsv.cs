/*
 * Writes a reduced CSV row per profile point with seven cells: name, code, chainage, cant, gauge,
 * lateral offset from the track, and height relative to the trolley's height-reference rail. It
 * computes the point the same way as the full exporter but converts it in the HORZVERT frame only.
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
	public sealed class ExportSimplifiedProfilePointsCsv
		: ExportProfilePointsCsvBase
	{
		#region members
		/// <summary>
		/// Each header set has seven entries in the same order as the cells Append adds.
		/// </summary>
		public static readonly Dictionary<string, string[]> DefaultHeaders = new Dictionary<string, string[]>
			{
				{"en", new string[]{"Name",	"Code",	"Chainage",	"Cant",	"Gauge", "Lateral (center)", "Elevation (height ref. rail)"} },
				{"de", new string[]{"Name",	"Code",	"Station",	"Ueberhoehung",	"Spurweite", "seitlich (Achse)", "Hoehe (Gradiente)"}},
			};
		#endregion

		#region constructor/destructor
		public ExportSimplifiedProfilePointsCsv()
			: this(DefaultHeaders["en"], null, null)
		{
			// nothing to do
		}

		public ExportSimplifiedProfilePointsCsv(ExportProfilePointsCsvBase.DistanceConverter DC, ExportProfilePointsCsvBase.AngleConverter AC)
			: this(DefaultHeaders["en"], DC, AC)
		{
			// nothing to do
		}

		public ExportSimplifiedProfilePointsCsv(string[] Headers)
			: this(Headers, null, null)
		{
			// nothing to do
		}

		public ExportSimplifiedProfilePointsCsv(string[] Headers, ExportProfilePointsCsvBase.DistanceConverter DC, ExportProfilePointsCsvBase.AngleConverter AC)
		{
			// Any header count other than seven throws, because each row always has seven cells.
			if (Headers.Length != 7) throw new ArgumentOutOfRangeException("Headers");

			foreach(var h in Headers)
				_CSVFile.Headers.Add(h);

			// A null converter keeps the base-class invariant-culture default.
			_DistanceConverter = (DC == null ? _DistanceConverter : DC);
			_AngleConverter = (AC == null ? _AngleConverter : AC);
		}
		#endregion

		#region ExportProfilePointsCsvBase members
		public override void Append(string ID, string Code, string Linename, double Station, GEDOCE20 Trolley, CYLENIXProfiler20 Profiler, Prism Prism, double DistanceInMeter, Angle Theta, Boolean UseCenterOfRailAsHeightReference)
		{
			Point3D PointInCylenix = Point3D.Undefined;
			if(Prism != null)
				PointInCylenix = Profiler.CalculateToOrigin(DistanceInMeter, Theta, Prism);
			else
				PointInCylenix = Profiler.CalculateToOrigin(DistanceInMeter, Theta);

			// Only the X of this track-frame point is written, as the lateral offset.
			Point3D dPositionNottedInMM = Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.Track, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);

			Point3D v3dHorzLevelRailReference = Point3D.Undefined;
			// The rail comes from the trolley's HeightReferenceChainage, and any value other than
			// Side.Left takes the right rail. Only Z reaches the row, taken from the rail center
			// when UseCenterOfRailAsHeightReference is set and from the rail head otherwise.
			if(Trolley.HeightReferenceChainage == Side.Left)
			{
				v3dHorzLevelRailReference = new Point3D(Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT).X, 0.0, 0.0);
				Point3D hlr = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.LeftRailCenter : Abscissa.LeftRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelRailReference = new Point3D(v3dHorzLevelRailReference.X, 0.0, hlr.Z);
			}
			else
			{
				v3dHorzLevelRailReference = new Point3D(Trolley.ConvertFromOrigin(PointInCylenix, Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT).X, 0.0, 0.0);
				Point3D hlr = Trolley.ConvertFromOrigin(PointInCylenix, UseCenterOfRailAsHeightReference ? Abscissa.RightRailCenter : Abscissa.RightRailHead, Ordinate.Line, CoordinateSystem.TRACK_HORZVERT);
				v3dHorzLevelRailReference = new Point3D(v3dHorzLevelRailReference.X, 0.0, hlr.Z);
			}

			// Chainage, cant and gauge use 4 decimals, and the offset and height use 3. With the
			// default converter, a cant of 0.12 becomes "0.1200".
			CSVRow r = _CSVFile.NewRow();
			r.Add(ID);
			r.Add(Code);
			r.Add(_DistanceConverter(Station, 4));
			r.Add(_DistanceConverter(Trolley.Superelevation, 4));
			r.Add(_DistanceConverter(Trolley.GaugeValue, 4));
			r.Add(_DistanceConverter(dPositionNottedInMM.X, 3));
			r.Add(_DistanceConverter(v3dHorzLevelRailReference.Z, 3));

			_CSVFile.Add(r);
		}
		#endregion
	}

}
