/*
 * Creates one stakeout point per element from several inputs: the point record fields, a setup
 * record read from the same element, grid coordinates, an observation, the station setup and
 * target looked up in the passed maps, and two measurement sets. The validator sees each record
 * before the point is created.
 */
using System.Collections.Generic;
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Basic;
using Observation = AlneLor.Data.Basic.Observation;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Import;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

internal class StakeoutPointImporter
{
	public static void ImportStakeoutPoints(DataFactory dataFactory, Dictionary<StrID, XmlElement> pointElements, Dictionary<StrID, TotalstationSetup> setups, Dictionary<StrID, Target> targets, RecordWarrantyValidator validator)
	{
		foreach (XmlElement element in pointElements.Values)
		{
			ImportStakeoutPoint(dataFactory, element, setups, targets, validator);
		}
	}

	public static void ImportStakeoutPoint(DataFactory dataFactory, XmlElement element, Dictionary<StrID, TotalstationSetup> setups, Dictionary<StrID, Target> targets, RecordWarrantyValidator validator)
	{
		PointRecordReader.PointRecordData rawPointRecord = PointRecordReader.ReadPointData(element);
		SetupParser.SetupData setupData = SetupParser.ReadSetupRecord(dataFactory, element);
		BasicPoint basicPoint = XmlValues.GetGridPoint(element, StringTable.pao(30594));
		// Copies the record name onto the grid point, so it carries the point name just as the
		// fallback point built below does.
		if (rawPointRecord != null && basicPoint != null)
		{
			basicPoint.Name = rawPointRecord.Name;
		}
		validator.ValidateRecord(rawPointRecord, setupData);
		// Stakeout position comes from the coordinates read above; the setup measurements are
		// used only when the element carries no coordinates.
		BasicPoint pointSystemAware = basicPoint.IsDefined() ? basicPoint : new BasicPoint(setupData.Measurement01, setupData.Measurement02, setupData.Measurement03, rawPointRecord.Name);
		Observation observation = XmlValues.GetObservation(element, StringTable.pao(30613));
		TotalstationSetup convertedSetup = XmlValueReader.ReadTotalstationSetup(setups, element, StringTable.pao(30638));
		Target convertedTarget = XmlValueReader.ReadTarget(targets, element, StringTable.pao(30628));
		// This set takes the odd-numbered setup measurements 05, 07, 09, 11 and 13, and the set
		// below takes the even-numbered 04 to 12 in the same slots; Measurement01 to 03 are used
		// only as fallback coordinates.
		SurveyMeasurementSet sourceDistancesHorizontal = new SurveyMeasurementSet
		{
			dStation = setupData.Measurement05,
			MeasurementHorizontal = new SurveyMeasurement
			{
				Distance = setupData.Measurement07,
				HeightDifference = setupData.Measurement09
			},
			MeasurementCanted = new SurveyMeasurement
			{
				Distance = setupData.Measurement11,
				HeightDifference = setupData.Measurement13
			}
		};
		SurveyMeasurementSet sourceDistancesCanted = new SurveyMeasurementSet
		{
			dStation = setupData.Measurement04,
			MeasurementHorizontal = new SurveyMeasurement
			{
				Distance = setupData.Measurement06,
				HeightDifference = setupData.Measurement08
			},
			MeasurementCanted = new SurveyMeasurement
			{
				Distance = setupData.Measurement10,
				HeightDifference = setupData.Measurement12
			}
		};
		// The set built from odd-numbered measurements is passed before the one from even-numbered
		// measurements, so swapping them in this call would swap them in the stored point.
		dataFactory.TrackSurveyData.CreateSurveyStakeoutPoint().Init(pointSystemAware, rawPointRecord.Description, rawPointRecord.Category, observation, convertedSetup, convertedTarget, sourceDistancesHorizontal, sourceDistancesCanted);
	}
}
