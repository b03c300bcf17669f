/*
 * Turns XML point records into topo points in the survey data held by the factory. For each record
 * it reads name, description and category, takes the measured grid coordinates under point_meas
 * and the observation, and resolves the referenced station and target through the supplied maps.
 * It then asks TrackSurveyData for a new topo point and initializes it with all of these.
 */
#region Using Directives

using System.Collections.Generic;

using AlneLor.Data;
using AlneLor.Data.Basic;
using Observation = AlneLor.Data.Basic.Observation;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

#endregion

namespace AlneLor.Data.TrackSurvey.Import
{
    public class TopoPointParser
    {
        public static void ParseAllTopoPoints(DataFactory datafactory, Dictionary<StrID, System.Xml.XmlElement> mapPointRecordsStakeout, Dictionary<StrID, TotalstationSetup> mapStations, Dictionary<StrID, Target> mapTargets)
        {
            // Only the map's values are parsed; the keys play no part.
            foreach (System.Xml.XmlElement elemPointRecord in mapPointRecordsStakeout.Values)
                ParseTopoPoint(datafactory, elemPointRecord, mapStations, mapTargets);
        }

        public static void ParseTopoPoint(DataFactory datafactory, System.Xml.XmlElement elemPointRecord, Dictionary<StrID, TotalstationSetup> mapStations, Dictionary<StrID, Target> mapTargets)
        {
            PointRecordReader.PointRecordData pointRecordData = PointRecordReader.ReadPointData(elemPointRecord);

            BasicPoint basicPointMeasured = XmlValues.GetGridPoint(elemPointRecord, "point_meas");
            // A new point is built so that it carries the record's name together with the measured
            // coordinates.
            BasicPoint basicPoint = new BasicPoint(basicPointMeasured.East, basicPointMeasured.North, basicPointMeasured.Elevation, pointRecordData.Name);

            Observation observation = XmlValues.GetObservation(elemPointRecord, "observation");

            TotalstationSetup totalstation = XmlValueReader.ReadTotalstationSetup(mapStations, elemPointRecord, "ref_station");
            Target target = XmlValueReader.ReadTarget(mapTargets, elemPointRecord, "ref_target");

            ISurveyAuxPoint surveyAuxPoint = datafactory.TrackSurveyData.CreateSurveyTopoPoint();
            surveyAuxPoint.Init(basicPoint, pointRecordData.Description, pointRecordData.Category, observation, totalstation, target);
        }
    }
}
