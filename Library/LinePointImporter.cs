/*
 * Creates line measure points from topographic point records, choosing the reading path by the job
 * XML major version. Both paths resolve each record's station and target, take the last matching
 * measurement element, fall back to other coordinates when the east value is NaN, pick a trolley
 * by the measurement suffix, and pass everything to MeasurePointFactory with the target height
 * added to the elevation. Version 1 looks orientations up in a global map by remark, while later
 * versions read them from each record's own TrolleyPointOrientation element and may stop with
 * TiltException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.CylenixRec;
using AlneLor.Exceptions.Import.Jxl;
using AlneLor.TalvoDor.Constants;

internal class LinePointImporter
{
		/// <summary>
		/// This method imports all line points as defined in the inner topographical point records.
		/// </summary>
		public static void ImportLinePoints(
			DataFactory datafactory,
			Dictionary<StrID, XmlElement> mapPointRecordsTopo, 
			Dictionary<StrID, BasicStationSetup> mapSetups, 
			Dictionary<StrID, Target> mapTargets, 
			Dictionary<StrID, Trolley> mapTrolleys,
			Dictionary<StrID, SideConfiguration> trolleyOrientations,
			JobXmlVersion xmlVersion)
		{
            //TP trolley orientations 
            if (xmlVersion.Major <= 1)
			{
				//Old version.
				ImportLinePointsV1(datafactory, mapPointRecordsTopo, mapSetups, mapTargets, mapTrolleys, trolleyOrientations);
			}
			else
			{
				// Newer files carry orientations inside each record, so no global orientation map
				// is passed.
				ImportLinePointsV2(datafactory, mapPointRecordsTopo, mapSetups, mapTargets, mapTrolleys);
			}
 
        }

        /// <summary>
        /// This method imports all line points with globally measured trolley orientations.
        /// </summary>
        public static void ImportLinePointsV1(
			DataFactory datafactory,
	        Dictionary<StrID, XmlElement> mapPointRecordsTopo,
	        Dictionary<StrID, BasicStationSetup> mapSetups, 
	        Dictionary<StrID, Target> mapTargets, 
	        Dictionary<StrID, Trolley> mapTrolleys,
	        Dictionary<StrID, SideConfiguration> trolleyOrientations )
		{
			foreach (var kvpTopoMp in mapPointRecordsTopo)
			{
				XmlElement xmlMp = kvpTopoMp.Value;

                ObservationRecordReader.ObservationRecord pointBase = ObservationRecordReader.ReadObservationRecord(xmlMp);

                // A setup that is not a Station becomes null and the record is skipped by the
                // check below.
                Station setup = XmlValues.SelectSetup(mapSetups, xmlMp, "InstSetupRecRef") as Station;
				Target target = XmlValues.SelectTarget(mapTargets, xmlMp, "TargetRecRef");

                // Records lacking a station, a target or a defined grid coordinate produce no
                // point.
                if (setup == null || target == null || !pointBase.Grid.IsDefined())
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    continue;
                }

                Weather weather = setup?.Weather;

                ObservationReader.ObservationRecord pointinfo = null;
                // When several measurement elements match, only the last one is kept.
                foreach (XmlElement xmlMeas in xmlMp.SelectNodes("Meas/Mono/Staff/Default/Meas"))
				{
					pointinfo = ObservationReader.ReadObservation(xmlMeas);
				}

				double targetHeight = (target != null) ? target.Height : 0.0;

				BasicPoint pointCoordMp = null;
				pointCoordMp = XmlValues.GetPoint(xmlMp, "");
				// Without a direct east coordinate, the last NonSimpleMeas/Stat point is used and
				// the target height is not added, since those coordinates are taken as they are.
				if (Values.IsNan(pointCoordMp.East))
				{
					foreach (XmlElement xmlNonSimpleMeas in xmlMp.SelectNodes("NonSimpleMeas/Stat"))
					{
						pointCoordMp = PointReader.ParsePoint(xmlNonSimpleMeas);
					}
					targetHeight = 0.0;
				}

				// A record without any matching measurement element is skipped.
				if (pointinfo == null || pointCoordMp == null)
				{
					continue;
				}

				// The trolley is chosen by the measurement suffix, the orientation by its remark
				// text.
				Trolley trolley = XmlValues.SelectTrolley(mapTrolleys, pointinfo.Suffix);

				SideConfiguration tpInfo = XmlValues.SelectOrientation(trolleyOrientations, pointinfo.Remark);
				TrolleyOrientation orientation = null;
				// Without a matching orientation entry the point is created with a null
				// orientation.
				if (tpInfo != null)
				{
					orientation = tpInfo.GetTrolleyOrientation();
				}

				// Every imported line point is created as Normal.
				LinePointType linePointType = LinePointType.Normal;

				// Create new point and import data
				MeasurePointFactory.AddMeasurePoint(
					datafactory
					, setup
					, weather
					, trolley
					, orientation
					, target
					, null
					, pointBase.Label
					, pointBase.Description
					, pointinfo.Label
					, pointBase.Time
					, pointBase.IsDeleted
					, pointCoordMp.East, pointCoordMp.North, pointCoordMp.Elevation + targetHeight
					, 0, 0, 0
					, pointinfo.Distance, pointinfo.Distance
					, pointinfo.Angle, pointinfo.Height
					, linePointType);
			}
		}

        /// <summary>
        /// This method imports all line points with trolley orientations defined per point record.
        /// </summary>
        public static void ImportLinePointsV2(
			DataFactory datafactory,
	        Dictionary<StrID, XmlElement> mapPointRecordsTopo, 
	        Dictionary<StrID, BasicStationSetup> mapSetups, 
	        Dictionary<StrID, Target> mapTargets, 
	        Dictionary<StrID, Trolley> mapTrolleys)
		{
			foreach (var kvpTopoMp in mapPointRecordsTopo)
			{
				XmlElement xmlMp = kvpTopoMp.Value;

                ObservationRecordReader.ObservationRecord pointBase = ObservationRecordReader.ReadObservationRecord(xmlMp);

                Station setup = XmlValues.SelectSetup(mapSetups, xmlMp, "InstSetupRecRef") as Station;
				Target target = XmlValues.SelectTarget(mapTargets, xmlMp, "TargetRecRef");

                if (setup == null || target == null || !pointBase.Grid.IsDefined())
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    continue;
                }

                Weather weather = setup?.Weather;

                ObservationReader.ObservationRecord pointinfo = null;
				// In newer files the measurement is read from NonSimpleMeas; the last such element
				// wins.
				foreach (XmlElement xmlMeas in xmlMp.SelectNodes("NonSimpleMeas"))
				{
					pointinfo = ObservationReader.ReadObservation(xmlMeas);
				}

				double targetHeight = (target != null) ? target.Height : 0.0;

				BasicPoint pointCoordMp = null;
				// The orientation element is a direct child of the record, so its parent node is
				// the record itself.
				XmlElement xmlTrolleyOrientation = (XmlElement)xmlMp.SelectSingleNode("TrolleyPointOrientation");
				pointCoordMp = XmlValues.GetPoint(xmlMp, "");
				// The fallback reads PointStatus/Coordinate from the record and drops the target
				// height; without an orientation element the NaN coordinates are kept.
				if (Values.IsNan(pointCoordMp.East) && xmlTrolleyOrientation != null)
				{
					pointCoordMp = XmlValues.GetPoint((XmlElement)xmlTrolleyOrientation.ParentNode, "PointStatus/Coordinate");
					targetHeight = 0.0;
				}

				if (pointinfo == null || pointCoordMp == null)
				{
					continue;
				}

				// When the prefix and the note both contain their string-table texts (compared in
				// lower case), the import stops with TiltException instead of skipping the point.
				if (!String.IsNullOrEmpty(pointinfo.Prefix)
					&& pointinfo.Prefix.ToLower().Contains(StringTable.Get(153684))
					&& pointinfo.Note.ToLower().Contains(StringTable.Get(153711)))
				{
					throw new TiltException();
				}

				Trolley trolley = XmlValues.SelectTrolley(mapTrolleys, pointinfo.Suffix);

				// The orientation comes from this record's own element; the null-conditional call
				// gives a null orientation when no reflector data is read.
				SideConfiguration tpInfo = ReflectorImporter.ReadReflector(datafactory, xmlTrolleyOrientation);
				TrolleyOrientation orientation = tpInfo?.GetTrolleyOrientation();

				LinePointType linePointType = LinePointType.Normal;

				// Create new point and import data
				MeasurePointFactory.AddMeasurePoint(
					datafactory
					, setup
					, weather
					, trolley
					, orientation
					, target
					, null
					, pointBase.Label
					, pointBase.Description
					, pointinfo.Label
					, pointBase.Time
					, pointBase.IsDeleted
					, pointCoordMp.East, pointCoordMp.North, pointCoordMp.Elevation + targetHeight
					, 0, 0, 0
					, pointinfo.Distance, pointinfo.Distance
					, pointinfo.Angle, pointinfo.Height
					, linePointType);
			}
		}

		/// <summary>
		/// Plain value holder with public fields; nothing here computes or checks the values.
		/// </summary>
		public class LinePointValues
		{
			public string Code;
			public double East;
			public double North;
			public double Elevation;
			public double Distance;
			public double Angle;
			public double Zenith;
			public double SlopeDistance;
			public double Height;
			public double Scale;
		}
}
