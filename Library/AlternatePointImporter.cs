/*
 * Imports line measure points from control records whose coordinate comes from the record holding
 * an "assistPOBorhp" element. For each record it resolves the station setup through
 * detectedPositionXYZID and the target through centerXYZID, and reads the last "range" child as
 * the observation. It picks a trolley by the observation's suffix and builds a trolley orientation
 * from an orientation deviation, selected by the observation's remark, combined with the reflector
 * sides. The point is then added through MeasurePointFactory. Records with an unresolved setup or
 * target, or an undefined grid, break into an attached debugger and are skipped; records with no
 * range or no assistPOBorhp element are skipped silently.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Import.JobXml;

using System.Xml;

internal class AlternatePointImporter
{
    public class PointImportSample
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

    public static void ImportAlternatePoints(DataFactory datafactory, Dictionary<StrID, XmlElement> mapPointRecordsControl, Dictionary<StrID, BasicStationSetup> mapStations, Dictionary<StrID, Target> mapTargets, Dictionary<StrID, Trolley> mapTrolleys, Dictionary<StrID, SideConfiguration> mapTrolleyOrientationDeviations)
    {
        foreach (KeyValuePair<StrID, XmlElement> keyValuePair in mapPointRecordsControl)
        {
            XmlElement value = keyValuePair.Value;
            ObservationRecordReader.ObservationRecord record = ObservationRecordReader.ReadObservationRecord(value);
            BasicStationSetup basicStationSetup = XmlValues.SelectSetup(mapStations, value, "detectedPositionXYZID");
            // The target is resolved through centerXYZID here, where the other importers use
            // targetXYZID.
            Target target = XmlValues.SelectTarget(mapTargets, value, "centerXYZID");
            if (basicStationSetup == null || target == null || !record.Grid.IsDefined())
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
            else
            {
                Weather weather = ((basicStationSetup != null) ? basicStationSetup.Weather : null);
                ObservationReader.ObservationRecord observation = null;
                // Each range element overwrites the previous one, so only the last counts; with
                // none, observation stays null and the record is dropped.
                foreach (object obj in value.SelectNodes("range"))
                {
                    observation = ObservationReader.ReadObservation((XmlElement)obj);
                }
                XmlElement xmlElement = (XmlElement)value.SelectSingleNode("assistPOBorhp");
                // The point is only set in the branch that zeroes num, so every point added here
                // uses the read elevation without the target height.
                double num = ((target != null) ? target.Height : 0.0);
                BasicPoint basicPoint = null;
                if (xmlElement != null)
                {
                    // The selected node is a direct child of the record, so its parent is the
                    // record element itself.
                    basicPoint = XmlValues.GetGridPoint((XmlElement)xmlElement.ParentNode, "relativeCoordinateXYZID");
                    num = 0.0;
                }
                if (observation != null && basicPoint != null)
                {
                    Trolley trolley = XmlValues.SelectTrolley(mapTrolleys, observation.Suffix);
                    TrolleyOrientation trolleyOrientation = null;
                    SideConfiguration deviation = XmlValues.SelectOrientation(mapTrolleyOrientationDeviations, observation.Remark);
                    SideConfiguration pointSides = ReflectorImporter.ReadReflector(datafactory, xmlElement);
                    // An orientation is built only when both the deviation and the reflector sides
                    // are found; otherwise null is passed on.
                    if (deviation != null && pointSides != null)
                    {
                        AlneLor.Side side = pointSides.EndSide;
                        AlneLor.Side side2 = pointSides.RightSide;
                        // For descending chainage, the reflector's end and right sides are flipped
                        // with Opposite(), while the start and left sides from the deviation are
                        // kept as they are.
                        if (deviation.Order == ChainageOrder.DESCENDING)
                        {
                            side = side.Opposite();
                            side2 = side2.Opposite();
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
                    // Station angles and the weather-corrected slope distance come from the
                    // record, coordinates from the assist point, and the trailing distance, angle
                    // and height values from the range observation.
                    MeasurePointFactory.AddMeasurePoint(datafactory, basicStationSetup as Station, weather, trolley, trolleyOrientation, target, null, record.Label, record.Description, observation.Label, record.Time, record.IsDeleted, basicPoint.East, basicPoint.North, basicPoint.Elevation + num, Utils.GetCorrectedSD(record.Circle.Sd, weather), record.Circle.Hz, record.Circle.V, observation.Distance, observation.Distance, observation.Angle, observation.Height, linePointType);
                }
            }
        }
    }
}
