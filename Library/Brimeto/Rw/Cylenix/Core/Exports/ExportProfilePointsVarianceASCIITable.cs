/*
 * Builds a fixed-width text table that compares nominal and built track positions per point.
 * Append only stores each call's values. Save writes the header lines, keeps the newest entry per
 * point ID, sorts by chainage and writes three lines per point. Lateral and height distances stay
 * in meters, while slue, lift and cant are shown in millimeters through the distance converter's
 * scale argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.Profilers;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Units;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.Utils;
using StringExtensions = Brimeto.Rw.Core.Utils.StringExtensions;

namespace Brimeto.Rw.Cylenix.Core.Exports
{
	public class ExportProfilePointsVarianceASCIITable
	{
		#region public enums
		public delegate String AngleConverter(Double AngleInGON, Int32 Precision);
		/// <summary>
		/// Unlike the CSV exporters' delegate, this one also takes a scale, so one converter can
		/// print both meters and millimeters.
		/// </summary>
		public delegate String DistanceConverter(Double DistanceInMeter, Int32 Precision, DISTANCE_SCALE scale);
		#endregion

		#region members
		public static readonly Dictionary<string, string[]> DefaultHeaders = new Dictionary<string, string[]>
			{
				{"en", new string[]{
					"             |         |RefRail|   Nominal  Built        |  Nomina Built        ", 
					"  Chainage   | P.name  | P   E |   Dist.    Dist.   Slue |  Elev.  Elev.   Lift ", 
					"    Dist.    |         |       |                         |  Cant   Cant    dCant", 
					"-------------+---------+-------+-------------------------+----------------------" } },
				{"de", new string[]{
					"             |         | Bezst |   Soll     Ist          |  Soll   Ist          ", 
					"   Station   | P.name  | R   H |   Dist.    Dist.  Vers. |  Hoehe  Hoehe   Heb. ", 
					"    Dist.    |         |       |                         |  Ue     Ue      dUe  ",
					"-------------+---------+-------+-------------------------+----------------------" } },
			};

		/// <summary>
		/// NaN becomes an empty cell. DISTANCE_SMALL multiplies by 1000 before formatting, so
		/// 0.0123 at precision 0 becomes "12". DISTANCE_BIG formats the value unchanged.
		/// </summary>
		private readonly DistanceConverter _DistanceConverter
			= new DistanceConverter((d, p, scale) => { 
				if(double.IsNaN(d)) return string.Empty; 
				return ((scale == DISTANCE_SCALE.DISTANCE_SMALL ? 1000 : 1) * d).ToString(String.Concat("F", p.ToString()), CultureInfo.InvariantCulture); });


		private readonly  AngleConverter _AngleConverter 
			= new AngleConverter((d, p) => { 
				if(double.IsNaN(d)) return string.Empty; 
				return d.ToString(String.Concat("F", p.ToString()), CultureInfo.InvariantCulture); });

		/// <summary>
		/// Header lines are written word for word, one per line. The constructor keeps the caller's
		/// array without checking its length.
		/// </summary>
		private readonly String[] _Headers = new string[0];
		/// <summary>
		/// Holds the arguments of one Append call unchanged until Save.
		/// </summary>
		private class PointObject 
		{
			public string ID;
			public DateTime Timestamp;
			public bool isLinePoint;
			public double Station;
			public Side PositionReferenceRail;
			public Side HeightReferenceRail;
			public double NominalDQ;
			public double NominalDH;
			public double NominalCant;
			public double BuiltDQ;
			public double BuiltDH;
			public double BuiltCant;
		}
		private List<PointObject> _poList = new List<PointObject>();

		#endregion

		#region constructor/destructor
		public ExportProfilePointsVarianceASCIITable()
			: this(DefaultHeaders["en"], null, null)
		{
			// nothing to do
		}

		public ExportProfilePointsVarianceASCIITable(ExportProfilePointsVarianceASCIITable.DistanceConverter DC, ExportProfilePointsVarianceASCIITable.AngleConverter AC)
			: this(DefaultHeaders["en"], DC, AC)
		{
			// nothing to do
		}

		public ExportProfilePointsVarianceASCIITable(String[] Headers)
			: this(Headers, null, null)
		{
			// nothing to do
		}

		public ExportProfilePointsVarianceASCIITable(String[] Headers, DistanceConverter DC, AngleConverter AC)
		{
			_Headers = Headers;
			_DistanceConverter = (DC == null ? _DistanceConverter : DC);
			_AngleConverter = (AC == null ? _AngleConverter : AC);
		}
		#endregion

		#region public methods
		public void Append
		(
			String ID, DateTime Timestamp, Boolean isLinePoint, double Station, 
			Side PositionReferenceRail, Side HeightReferenceRail, 
			double NominalDQ, double NominalDH, double NominalCant, 
			double BuiltDQ, double BuiltDH, double BuiltCant
		)
		{
			// No deduplication or formatting happens here, so repeated IDs are all kept until
			// Save.
			PointObject p = new PointObject {
				ID = ID, 
				Timestamp = Timestamp,
				isLinePoint = isLinePoint, 
				Station = Station, 
				PositionReferenceRail = PositionReferenceRail,
				HeightReferenceRail = HeightReferenceRail,
				NominalDQ = NominalDQ,
				NominalDH = NominalDH,
				NominalCant = NominalCant,
				BuiltDQ = BuiltDQ,
				BuiltDH = BuiltDH,
				BuiltCant = BuiltCant
			};

			_poList.Add(p);
		}

		public void Save(String Filename)
		{
			// Passing false overwrites any existing file instead of appending to it.
			StreamWriter sw = new StreamWriter(Filename, false);
					
			foreach(var h in _Headers)
				sw.WriteLine(h);

			// Sorting newest first and taking the first of each ID group keeps the latest entry
			// per ID. The stable sort makes equal timestamps keep the earliest appended entry. The
			// result is ordered by chainage and replaces _poList, so a second Save sees the
			// reduced list.
			_poList = _poList.OrderByDescending(pt=>pt.Timestamp).GroupBy(g=>new { g.ID }).Select(g=>g.First()).OrderBy(pt=>pt.Station).ToList();
			for(int i=0;i<_poList.Count;i++)
			{
				// This is the gap to the next point's chainage. Stations 100.0 and 112.5 print
				// "12.50" on the first point. The last point gets NaN and a blank cell.
				double dNextStationDistance = (i+1 < _poList.Count ? _poList[i+1].Station - _poList[i].Station : Double.NaN);

				sw.WriteLine("             |         |       |                         |                      ");
				// Slue is built minus nominal, but lift is nominal minus built. With nominal 1.500
				// and built 1.512 the slue is "12". With nominal height 0.300 and built 0.295 the
				// lift is "5".
				sw.WriteLine(" {0} |{1}|       |{2} {3} {4}  | {5}  {6}  {7}  ",
					StringExtensions.CenterAlign(_DistanceConverter(_poList[i].Station, 2, DISTANCE_SCALE.DISTANCE_BIG), 11),
					StringExtensions.CenterAlign(_poList[i].ID, 9),
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].NominalDQ, 3, DISTANCE_SCALE.DISTANCE_BIG), 8),
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].BuiltDQ, 3, DISTANCE_SCALE.DISTANCE_BIG), 8),					
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].BuiltDQ-_poList[i].NominalDQ, 0, DISTANCE_SCALE.DISTANCE_SMALL), 5),					
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].NominalDH, 0, DISTANCE_SCALE.DISTANCE_SMALL), 5),
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].BuiltDH, 0, DISTANCE_SCALE.DISTANCE_SMALL), 5),
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].NominalDH-_poList[i].BuiltDH, 0, DISTANCE_SCALE.DISTANCE_SMALL), 5));
				// The rail marks are "<" for Side.Left and ">" for any other side. "#LP#" flags
				// line points. The cant difference is nominal minus built, in millimeters.
				sw.WriteLine(" {0} | {1} | {2}   {3} |                         | {4}  {5}  {6}  ",
					StringExtensions.CenterAlign(Double.IsNaN(dNextStationDistance) ? "" : _DistanceConverter(dNextStationDistance, 2, DISTANCE_SCALE.DISTANCE_BIG), 11),
					StringExtensions.CenterAlign(_poList[i].isLinePoint ? "#LP#" : "", 7),
					_poList[i].PositionReferenceRail == Side.Left ? "<" : ">",this._poList[i].HeightReferenceRail == Side.Left? "<" : ">",
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].NominalCant, 0, DISTANCE_SCALE.DISTANCE_SMALL), 5),
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].BuiltCant, 0, DISTANCE_SCALE.DISTANCE_SMALL), 5),
					StringExtensions.RightAlign(_DistanceConverter(_poList[i].NominalCant-_poList[i].BuiltCant, 0, DISTANCE_SCALE.DISTANCE_SMALL), 5));

				// The writer is flushed after each point, so the lines written so far reach the
				// file.
				sw.Flush();
			}

			sw.Close();
		}		
		#endregion
	}
}
