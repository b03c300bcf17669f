/*
 * Imports line measure points from control records, choosing a parser by the job XML major
 * version. Both parsers resolve the station setup through detectedPositionXYZID and the target
 * through targetXYZID, and skip records with an unresolved setup or target or an undefined grid,
 * after a break under an attached debugger. Each then reads the last "range" observation, finds a
 * point coordinate, picks a trolley by the observation's suffix, and adds the point through
 * MeasurePointFactory. They differ in where the coordinate and orientation come from. The legacy
 * path reads the record's own point, falls back to backsightXYZ, and takes the orientation from
 * the deviation map keyed by the observation's remark. The current path reads the coordinate
 * through the backsightXYZ element and the orientation from that element's reflector sides.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Import.JobXml;


internal class PointImportDispatcher
{
    public class PointImportRow
    {
        public string Name;
        public double East;
        public double North;
        public double Elevation;
        public double Sd;
        public double Hz;
        public double V;
        public double Height;
        public double Offset;
        public double Scale;
    }

    public static void ImportPoints(DataFactory datafactory, Dictionary<StrID, XmlElement> mapPointRecordsControl, Dictionary<StrID, BasicStationSetup> mapStations, Dictionary<StrID, Target> mapTargets, Dictionary<StrID, Trolley> mapTrolleys, Dictionary<StrID, SideConfiguration> mapTrolleyOrientationDeviations, JobXmlVersion version)
    {
        // A major version of 1 or lower, including 0, goes to the legacy parser; 2 and above go to
        // the current one.
        if (version.Major <= 1)
        {
            PointImportDispatcher.ImportPointsLegacy(datafactory, mapPointRecordsControl, mapStations, mapTargets, mapTrolleys, mapTrolleyOrientationDeviations);
        }
        else
        {
            // The current parser takes no orientation deviation map, because it derives the
            // orientation from the reflector element.
            PointImportDispatcher.ImportPointsCurrent(datafactory, mapPointRecordsControl, mapStations, mapTargets, mapTrolleys);
        }
    }

    public static void ImportPointsLegacy(DataFactory datafactory, Dictionary<StrID, XmlElement> mapPointRecordsControl, Dictionary<StrID, BasicStationSetup> mapStations, Dictionary<StrID, Target> mapTargets, Dictionary<StrID, Trolley> mapTrolleys, Dictionary<StrID, SideConfiguration> mapTrolleyOrientationDeviations)
    {
        foreach (KeyValuePair<StrID, XmlElement> keyValuePair in mapPointRecordsControl)
        {
            XmlElement value = keyValuePair.Value;
            ObservationRecordReader.ObservationRecord record = ObservationRecordReader.ReadObservationRecord(value);
            BasicStationSetup basicStationSetup = XmlValues.SelectSetup(mapStations, value, "detectedPositionXYZID");
            Target target = XmlValues.SelectTarget(mapTargets, value, "targetXYZID");
            if (basicStationSetup == null || target == null || !record.Grid.IsDefined())
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
            else
            {
                Weather weather = ((basicStationSetup != null) ? basicStationSetup.Weather : null);
                ObservationReader.ObservationRecord observation = null;
                // Only the last range element is kept; with none, the record is skipped further
                // down.
                foreach (object obj in value.SelectNodes("range"))
                {
                    observation = ObservationReader.ReadObservation((XmlElement)obj);
                }
                // The target height is added to the elevation only when the record's own point is
                // used, e.g. 100.0 + 1.5 = 101.5; the backsight fallback zeroes it.
                double num = ((target != null) ? target.Height : 0.0);
                BasicPoint basicPoint = null;
                basicPoint = XmlValues.GetPoint(value, "");
                // A NaN east marks the record's own point as missing and triggers the backsight
                // fallback.
                if (AlneLor.TalvoDor.Constants.Values.IsNan(basicPoint.East))
                {
                    // When several backsightXYZ elements exist, the last one wins; when there are
                    // none, the point with the NaN east is kept.
                    foreach (object obj2 in value.SelectNodes("backsightXYZ"))
                    {
                        basicPoint = AltPointReader.ParsePoint((XmlElement)obj2);
                        num = 0.0;
                    }
                }
                if (observation != null && basicPoint != null)
                {
                    Trolley trolley = XmlValues.SelectTrolley(mapTrolleys, observation.Suffix);
                    SideConfiguration sideConfiguration = XmlValues.SelectOrientation(mapTrolleyOrientationDeviations, observation.Remark);
                    TrolleyOrientation trolleyOrientation = null;
                    if (sideConfiguration != null)
                    {
                        // The orientation comes straight from the deviation selected by the
                        // observation's remark, with no flip for descending chainage.
                        trolleyOrientation = sideConfiguration.GetTrolleyOrientation();
                    }
                    datafactory.CylenixRecData.MeasureData.CreateLineMeasurePoint();
                    AlneLor.LinePointType linePointType = AlneLor.LinePointType.Normal;
                    MeasurePointFactory.AddMeasurePoint(datafactory, basicStationSetup as Station, weather, trolley, trolleyOrientation, target, null, record.Label, record.Description, observation.Label, record.Time, record.IsDeleted, basicPoint.East, basicPoint.North, basicPoint.Elevation + num, Utils.GetCorrectedSD(record.Circle.Sd, weather), record.Circle.Hz, record.Circle.V, observation.Distance, observation.Distance, observation.Angle, observation.Height, linePointType);
                }
            }
        }
    }

    public static void ImportPointsCurrent(DataFactory datafactory, Dictionary<StrID, XmlElement> mapPointRecordsControl, Dictionary<StrID, BasicStationSetup> mapStations, Dictionary<StrID, Target> mapTargets, Dictionary<StrID, Trolley> mapTrolleys)
    {
        foreach (KeyValuePair<StrID, XmlElement> keyValuePair in mapPointRecordsControl)
        {
            XmlElement value = keyValuePair.Value;
            ObservationRecordReader.ObservationRecord record = ObservationRecordReader.ReadObservationRecord(value);
            BasicStationSetup basicStationSetup = XmlValues.SelectSetup(mapStations, value, "detectedPositionXYZID");
            Target target = XmlValues.SelectTarget(mapTargets, value, "targetXYZID");
            if (basicStationSetup == null || target == null || !record.Grid.IsDefined())
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
            else
            {
                Weather weather = ((basicStationSetup != null) ? basicStationSetup.Weather : null);
                ObservationReader.ObservationRecord observation = null;
                foreach (object obj in value.SelectNodes("range"))
                {
                    observation = ObservationReader.ReadObservation((XmlElement)obj);
                }
                double num = ((target != null) ? target.Height : 0.0);
                BasicPoint basicPoint = null;
                // The coordinate is read from the parent of backsightXYZ, which is the record
                // itself, through relativeCoordinateXYZID.
                XmlElement xmlElement = (XmlElement)value.SelectSingleNode("backsightXYZ");
                if (xmlElement != null)
                {
                    basicPoint = XmlValues.GetGridPoint((XmlElement)xmlElement.ParentNode, "relativeCoordinateXYZID");
                    num = 0.0;
                }
                // Without a backsightXYZ element the point stays null and the record is skipped,
                // so the num set before the check is never added in this path.
                if (observation != null && basicPoint != null)
                {
                    Trolley trolley = XmlValues.SelectTrolley(mapTrolleys, observation.Suffix);
                    // The reflector is read from the backsightXYZ element, and its sides give the
                    // trolley orientation directly.
                    SideConfiguration sideConfiguration = ReflectorImporter.ReadReflector(datafactory, xmlElement);
                    TrolleyOrientation trolleyOrientation = null;
                    if (sideConfiguration != null)
                    {
                        trolleyOrientation = sideConfiguration.GetTrolleyOrientation();
                    }
                    AlneLor.LinePointType linePointType = AlneLor.LinePointType.Normal;
                    MeasurePointFactory.AddMeasurePoint(datafactory, basicStationSetup as Station, weather, trolley, trolleyOrientation, target, null, record.Label, record.Description, observation.Label, record.Time, record.IsDeleted, basicPoint.East, basicPoint.North, basicPoint.Elevation + num, Utils.GetCorrectedSD(record.Circle.Sd, weather), record.Circle.Hz, record.Circle.V, observation.Distance, observation.Distance, observation.Angle, observation.Height, linePointType);
                }
            }
        }
    }
}
