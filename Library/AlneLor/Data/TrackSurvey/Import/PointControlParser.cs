using System.Collections.Generic;
using System.Xml;
using AlneLor.Data.Basic;
using Observation = AlneLor.Data.Basic.Observation;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

namespace AlneLor.Data.TrackSurvey.Import
{
    /// <summary>
    /// Parse point records and convert them into SgSharp objects.
    /// </summary>
    public class PointControlParser
    {
        /// <summary>
        /// Creates ControlPoint objects from point records. Returns the created points in a map with corresponding
        /// record uuids as keys.
        /// </summary>
        /// <param name="datafactory">Data factory to create points.</param>
        /// <param name="mapPointRecordsControl">Map of xml records for control points.</param>
        /// <param name="mapStations">Map of station information from the same xml file as the point records came from.</param>
        /// <param name="mapTargets">Map of target data from the same xml file as the point records came from.</param>
        /// <returns>New mapping in which keys are the uuids from input and values are new point objects created from each
        /// point record.
        /// </returns>
        public static Dictionary<StrID, SurveyControlPoint> ParseAllControlPoints(
            DataFactory datafactory,
            Dictionary<StrID, XmlElement> mapPointRecordsControl,
            Dictionary<StrID, TotalstationSetup> mapStations,
            Dictionary<StrID, Target> mapTargets)
        {
            // Only records with a setup, a target and defined coordinates appear in the result, so
            // it can hold fewer entries than the input.
            Dictionary<StrID, SurveyControlPoint> result = new Dictionary<StrID, SurveyControlPoint>();
            foreach (KeyValuePair<StrID, XmlElement> keyValuePair in mapPointRecordsControl)
            {
                StrID key = keyValuePair.Key;
                XmlElement value = keyValuePair.Value;
                PointRecordReader.PointRecordData takeRawPointRecord = PointRecordReader.ReadPointData(value);
                BasicPoint basicPoint = XmlValues.GetGridPoint(value, (string)StringTable.pao(30569));
                // The point is rebuilt so that it carries the record's name alongside the
                // coordinates.
                BasicPoint pointSystemAware =
                    new BasicPoint(basicPoint.East, basicPoint.North, basicPoint.Elevation, takeRawPointRecord.Name);
                Observation observation = XmlValues.GetObservation(value, (string)StringTable.pao(30588));
                TotalstationSetup convertedSetup = XmlValueReader.ReadTotalstationSetup(mapStations, value, (string)StringTable.pao(30581));
                Target convertedTarget = XmlValueReader.ReadTarget(mapTargets, value, (string)StringTable.pao(30603));
                // An incomplete record breaks into an attached debugger and is then skipped; with
                // no debugger attached it is skipped silently.
                if (convertedSetup == null || convertedTarget == null || !basicPoint.IsDefined())
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                }
                else
                {
                    SurveyControlPoint newPoint = datafactory.TrackSurveyData.CreateSurveyControlPoint();
                    ((ISurveyAuxPoint)newPoint).Init((VelreRo)pointSystemAware, takeRawPointRecord.Description,
                        takeRawPointRecord.Category, observation, convertedSetup, convertedTarget);
                    result[key] = newPoint;
                }
            }

            return result;
        }
    }
}
