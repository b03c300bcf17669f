/*
 * Turns control point records into control measure points by pairing each record with its linked
 * point record and storing the differences between the two. For each record it reads both
 * observations, looks up the setup and target, computes the east, north and elevation differences,
 * the 2D distance, the horizontal angle difference in gon and a side distance derived from it, and
 * then initializes a new ControlMeasurePoint. Records without a linked point, setup, target or
 * defined grid coordinate are skipped.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.TalvoDor.Util;

namespace AlneLor.Data.CylenixRec.Import.JobXml
{
    public class ControlPointParser
    {
        /// <summary>
		/// This method parses all the control points as they are defined in the point records (i.e. targets over targets).
		/// </summary>
		/// <param name="datafactory">DataFactory used for data access.</param>
		/// <param name="mapPointRecordsControl">Contains all control points defined in the point records.</param>
		/// <param name="mapStations">Contains all setups.</param>
		/// <param name="mapTargets">Contains all targets.</param>
		/// <param name="pointRecords">Contains all point records.</param>
		public static Dictionary<StrID, ControlMeasurePoint> ParseAllControlPoints(
            DataFactory datafactory,
            Dictionary<StrID, XmlElement> mapPointRecordsControl,
	        Dictionary<StrID, BasicStationSetup> mapStations, 
	        Dictionary<StrID, Target> mapTargets,
		    List<XmlElement> pointRecords
		    )
		{
            var dict = new Dictionary<StrID, ControlMeasurePoint>();

            foreach (var xmlMp in mapPointRecordsControl)
            {
                XmlElement p = xmlMp.Value;
                // The linked point is searched for in the full record list built during
                // categorization, not only among the control records.
                XmlElement xmlLinkedMp = XmlValues.GetLinkedPoint(p, pointRecords);

                if (xmlLinkedMp == null)
                {
                    continue;
                }

                ObservationRecordReader.ObservationRecord pb = ObservationRecordReader.ReadObservationRecord(p);

                StrID linkedPointId = xmlMp.Key;

                BasicStationSetup setup = XmlValues.SelectSetup(mapStations, xmlMp.Value, "InstSetupRecRef");
                Target target = XmlValues.SelectTarget(mapTargets, xmlMp.Value, "TargetRecRef");
                XmlValues.SelectTextAll(xmlMp.Value, "NonSimpleMeas/Trolley");
                ObservationRecordReader.ObservationRecord pointinfo = ObservationRecordReader.ReadObservationRecord(xmlLinkedMp);

                // Each difference is the linked point minus this record, e.g. linked east 105.0
                // and own east 100.0 give dHd = 5.0.
                double dHd = pointinfo.Grid.East - pb.Grid.East;
                double dHh = pointinfo.Grid.North - pb.Grid.North;
                double dHz = pointinfo.Grid.Elevation - pb.Grid.Elevation;

                double dHdr = pointinfo.Grid.Dist2D(pb.Grid);
                // The angle difference between the two horizontal circle readings is computed in
                // gon.
                double dVa = Angels.CalculateDifferenceBetweenAngleGon(pointinfo.Circle.Hz, pb.Circle.Hz);
                // The differences above are computed for every linked record, but a point is only
                // created when setup, target and this record's grid coordinate are all present.
                if (setup == null || target == null || !pb.Grid.IsDefined())
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    continue;
                }
                // The gon difference is divided by RHO before Math.Sin, which works in radians,
                // then scaled by the linked point's weather-corrected slope distance; a zero angle
                // difference gives 0.
                double dSda = System.Math.Sin(dVa / AlneLor.TalvoDor.Constants.Geometry.RHO) * Utils.GetCorrectedSD(pointinfo.Circle.Sd, setup?.Weather);

                ControlMeasurePoint cmp = datafactory.CylenixRecData.MeasureData.CreateControlMeasurePoint();
                // A setup that is not a Station is passed as null here.
                cmp.Init(
                    setup as Station
                    , setup?.Weather
                    , null
                    , null
                    , target
                    , null
                    , pb.Label
                    , pb.Description
                    , ""
                    , pb.Time
                    , pb.IsDeleted
                    , pb.Grid.East, pb.Grid.North, pb.Grid.Elevation
                    , Utils.GetCorrectedSD(pb.Circle.Sd, setup?.Weather)
                    , pb.Circle.Hz
                    , pb.Circle.V
                    , dHd, dHh, dHz, dHdr, dVa, dSda);
                // Results are keyed by the control record ID, so each record yields at most one
                // point.
                dict[xmlMp.Key] = cmp;
            }

            return dict;
        }
    }
}
