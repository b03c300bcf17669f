/*
 * Imports line measure points from control records, taking the record's own point first and
 * falling back to the parent of an "assistPOBorhp" element. For each record it resolves the target
 * and the station, reads the last "range" observation, and picks a trolley by the observation's
 * suffix. It builds an orientation from the deviation selected by the observation's remark
 * combined with the reflector sides, then adds the point through MeasurePointFactory. Unlike the
 * other line importers, it throws a TiltException for an observation whose prefix contains
 * "horcol" and whose note contains "polar", ignoring case. It also passes zero for the slope
 * distance and the horizontal and vertical angles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

using AlneLor;
using AlneLor.Exceptions.Import.Jxl;

using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Import.JobXml;


internal class TiltAwarePointImporter
{
    public class PointImportDraft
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

    public static void ImportTiltAwarePoints(DataFactory datafactory, Dictionary<StrID, XmlElement> mapPointRecordsControl, Dictionary<StrID, BasicStationSetup> mapStations, Dictionary<StrID, Target> mapTargets, Dictionary<StrID, Trolley> mapTrolleys, Dictionary<StrID, SideConfiguration> mapTrolleyOrientationDeviations)
    {
        foreach (KeyValuePair<StrID, XmlElement> keyValuePair in mapPointRecordsControl)
        {
            XmlElement value = keyValuePair.Value;
            ObservationRecordReader.ObservationRecord record = ObservationRecordReader.ReadObservationRecord(value);
            Target target = XmlValues.SelectTarget(mapTargets, value, "targetXYZID");
            // A setup that is not a Station becomes null through the "as" cast, and the record is
            // then skipped like an unresolved one.
            Station station = XmlValues.SelectSetup(mapStations, value, "detectedPositionXYZID") as Station;
            if (station == null || target == null || !record.Grid.IsDefined())
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
            else
            {
                Weather weather = ((station != null) ? station.Weather : null);
                ObservationReader.ObservationRecord observation = null;
                foreach (object obj in value.SelectNodes("range"))
                {
                    observation = ObservationReader.ReadObservation((XmlElement)obj);
                }
                // The target height is added only when the record's own point is used, e.g. 50.0 +
                // 2.0 = 52.0; the assist fallback zeroes it.
                double num = ((target != null) ? target.Height : 0.0);
                BasicPoint basicPoint = null;
                XmlElement xmlElement = (XmlElement)value.SelectSingleNode("assistPOBorhp");
                basicPoint = XmlValues.GetPoint(value, "");
                // The fallback needs both a NaN east and an assist element; otherwise the record's
                // own point is kept, even with its NaN east.
                if (AlneLor.TalvoDor.Constants.Values.IsNan(basicPoint.East) && xmlElement != null)
                {
                    basicPoint = XmlValues.GetGridPoint((XmlElement)xmlElement.ParentNode, "relativeCoordinateXYZID");
                    num = 0.0;
                }
                if (observation != null && basicPoint != null)
                {
                    // The prefix must be non-empty before both strings are lowercased and searched
                    // for the two markers.
                    if (!string.IsNullOrEmpty(observation.Prefix) && observation.Prefix.ToLower().Contains("horcol") && observation.Note.ToLower().Contains("polar"))
                    {
                        // The exception leaves the loop, so no record after this one is imported
                        // by this call.
                        throw new TiltException();
                    }
                    Trolley trolley = XmlValues.SelectTrolley(mapTrolleys, observation.Suffix);
                    TrolleyOrientation trolleyOrientation = null;
                    SideConfiguration deviation = XmlValues.SelectOrientation(mapTrolleyOrientationDeviations, observation.Remark);
                    SideConfiguration pointSides = ReflectorImporter.ReadReflector(datafactory, xmlElement);
                    if (deviation != null && pointSides != null)
                    {
                        AlneLor.Side side = pointSides.EndSide;
                        AlneLor.Side side2 = pointSides.RightSide;
                        // For descending chainage, the reflector's end and right sides are
                        // flipped, and the start and left sides come unchanged from the deviation.
                        if (deviation.Order == ChainageOrder.DESCENDING)
                        {
                            side = AlneLor.SideExtensions.Opposite(side);
                            side2 = AlneLor.SideExtensions.Opposite(side2);
                        }
                        trolleyOrientation = datafactory.Cylenix.CreateTrolleyOrientation();
                        trolleyOrientation.Init(deviation.StartSide, deviation.LeftSide, side, side2, deviation.Order);
                    }
                    // An empty or missing observation label becomes "Forward".
                    if (string.IsNullOrEmpty(observation.Label))
                    {
                        observation.Label = "Forward";
                    }
                    AlneLor.LinePointType linePointType = AlneLor.LinePointType.Normal;
                    // The slope distance and the horizontal and vertical angles are passed as 0.0
                    // here rather than taken from the record's circle readings.
                    MeasurePointFactory.AddMeasurePoint(datafactory, station, weather, trolley, trolleyOrientation, target, null, record.Label, record.Description, observation.Label, record.Time, record.IsDeleted, basicPoint.East, basicPoint.North, basicPoint.Elevation + num, 0.0, 0.0, 0.0, observation.Distance, observation.Distance, observation.Angle, observation.Height, linePointType);
                }
            }
        }
    }
}
