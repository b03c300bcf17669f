/*
 * Builds control measure points by pairing each control record with its linked point record and
 * measuring how far the linked record lies from the control record. For each entry in
 * mapPointRecordsControl, it reads both observation records and computes the east, north and
 * elevation differences, the 2D distance, the horizontal angle difference in gon, and a lateral
 * offset. A record is skipped when it has no linked point, or when its station setup, target or
 * grid coordinate can't be resolved; in the second case an attached debugger breaks first. The
 * rest are created through the data factory and returned keyed by the control record's ID.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;


namespace AlneLor.Data.CylenixRec.Import.JobXml
{
    public class GnssControlPointParser
    {
        public static Dictionary<StrID, ControlMeasurePoint> ParseAllControlPoints(DataFactory datafactory, Dictionary<StrID, XmlElement> mapPointRecordsControl, Dictionary<StrID, AlneLor.Data.Cylenix.BasicStationSetup> mapStations, Dictionary<StrID, AlneLor.Data.Cylenix.Target> mapTargets, List<XmlElement> pointRecords)
        {
            Dictionary<StrID, ControlMeasurePoint> dictionary = new Dictionary<StrID, ControlMeasurePoint>();
            foreach (KeyValuePair<StrID, XmlElement> keyValuePair in mapPointRecordsControl)
            {
                StrID key = keyValuePair.Key;
                XmlElement value = keyValuePair.Value;
                // A null result skips the record silently, with no debugger break.
                XmlElement xmlElement = XmlValues.GetLinkedPoint(value, pointRecords);
                if (xmlElement != null)
                {
                    ObservationRecordReader.ObservationRecord record = ObservationRecordReader.ReadObservationRecord(value);
                    AlneLor.Data.Cylenix.BasicStationSetup basicStationSetup = XmlValues.SelectSetup(mapStations, value, "detectedPositionXYZID");
                    AlneLor.Data.Cylenix.Target target = XmlValues.SelectTarget(mapTargets, value, "targetXYZID");
                    XmlValues.SelectTextAll(value, "control");
                    ObservationRecordReader.ObservationRecord matchedRecord = ObservationRecordReader.ReadObservationRecord(xmlElement);
                    // Each delta is linked minus control, so a linked east of 105.2 against a
                    // control east of 100.0 gives deltaEast 5.2.
                    double deltaEast = matchedRecord.Grid.East - record.Grid.East;
                    double deltaNorth = matchedRecord.Grid.North - record.Grid.North;
                    double deltaElevation = matchedRecord.Grid.Elevation - record.Grid.Elevation;
                    double deltaDistance = matchedRecord.Grid.Dist2D(record.Grid);
                    double deltaAngle = AlneLor.TalvoDor.Util.Angels.CalculateDifferenceBetweenAngleGon(matchedRecord.Circle.Hz, record.Circle.Hz);
                    // The deltas are computed before this check, so they are read even for records
                    // that are then skipped.
                    if (basicStationSetup == null || target == null || !record.Grid.IsDefined())
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                            System.Diagnostics.Debugger.Break();
                    }
                    else
                    {
                        AlneLor.Data.Cylenix.Weather weather = ((basicStationSetup != null) ? basicStationSetup.Weather : null);
                        // The factor is π/200, which turns gon into radians; the lateral offset is
                        // the sine of the angle difference times the linked record's
                        // weather-corrected slope distance, e.g. 1 gon over 100 m gives about
                        // 0.0157 × 100 ≈ 1.57 m.
                        double deltaLateral = System.Math.Sin(deltaAngle * 0.015707963267948967) * Utils.GetCorrectedSD(matchedRecord.Circle.Sd, weather);
                        ControlMeasurePoint controlMeasurePoint = datafactory.CylenixRecData.MeasureData.CreateControlMeasurePoint();
                        controlMeasurePoint.Init(basicStationSetup as Station, weather, null, null, target, null, record.Label, record.Description, "", record.Time, record.IsDeleted, record.Grid.East, record.Grid.North, record.Grid.Elevation, Utils.GetCorrectedSD(record.Circle.Sd, weather), record.Circle.Hz, record.Circle.V, deltaEast, deltaNorth, deltaElevation, deltaDistance, deltaAngle, deltaLateral);
                        dictionary[key] = controlMeasurePoint;
                    }
                }
            }
            return dictionary;
        }
    }
}
