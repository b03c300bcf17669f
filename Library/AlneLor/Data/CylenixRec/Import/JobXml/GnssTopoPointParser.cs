/*
 * Turns each stakeout point record into a topo measure point created through the data factory.
 * ParseAllTopoPoints passes every value of the map to ParseTopoPoint and returns nothing.
 * ParseTopoPoint reads the observation record and resolves the station setup and target through
 * the detectedPositionXYZID and targetXYZID references. It then initialises the point with the
 * record's grid coordinates, weather-corrected slope distance and circle readings.
 */
using System.Collections.Generic;
using System.Xml;

using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;


namespace AlneLor.Data.CylenixRec.Import.JobXml
{
    public class GnssTopoPointParser
    {
        public static void ParseAllTopoPoints(DataFactory datafactory, Dictionary<StrID, XmlElement> mapPointRecordsStakeout, Dictionary<StrID, AlneLor.Data.Cylenix.BasicStationSetup> mapStations, Dictionary<StrID, AlneLor.Data.Cylenix.Target> mapTargets)
        {
            foreach (XmlElement elemPointRecord in mapPointRecordsStakeout.Values)
            {
                GnssTopoPointParser.ParseTopoPoint(datafactory, elemPointRecord, mapStations, mapTargets);
            }
        }

        /// <summary>
        /// Unlike the control parser, this does not check record.Grid.IsDefined(), so records with
        /// undefined grid coordinates still produce a point.
        /// </summary>
        public static void ParseTopoPoint(DataFactory datafactory, XmlElement elemPointRecord, Dictionary<StrID, AlneLor.Data.Cylenix.BasicStationSetup> mapStations, Dictionary<StrID, AlneLor.Data.Cylenix.Target> mapTargets)
        {
            ObservationRecordReader.ObservationRecord record = ObservationRecordReader.ReadObservationRecord(elemPointRecord);
            AlneLor.Data.Cylenix.BasicStationSetup basicStationSetup = XmlValues.SelectSetup(mapStations, elemPointRecord, "detectedPositionXYZID");
            AlneLor.Data.Cylenix.Target target = XmlValues.SelectTarget(mapTargets, elemPointRecord, "targetXYZID");
            // A missing station or target skips the record, after a break under a debugger.
            if (basicStationSetup == null || target == null)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                return;
            }
            // The setup is known to be non-null here, so the weather is simply the setup's
            // weather, which may itself be null when passed to GetCorrectedSD.
            AlneLor.Data.Cylenix.Weather weather = ((basicStationSetup != null) ? basicStationSetup.Weather : null);
            TopoMeasurePoint topoMeasurePoint = datafactory.CylenixRecData.MeasureData.CreateTopoMeasurePoint();
            topoMeasurePoint.Init(basicStationSetup as Station, weather, null, null, target, null, record.Label, record.Description, "", record.Time, record.IsDeleted, record.Grid.East, record.Grid.North, record.Grid.Elevation, Utils.GetCorrectedSD(record.Circle.Sd, weather), record.Circle.Hz, record.Circle.V);
        }
    }
}
