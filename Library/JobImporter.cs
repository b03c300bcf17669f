/*
 * Turns parsed job XML into survey records and picks trolley settings for them. BuildCollection
 * walks every target element, and ConvertTarget reads each one's coordinate and observation
 * values. It then looks up the occupied and backsight setups through GetObservedPoint, which
 * resolves elements and station setups from the shared lookup dictionaries. When hasPrep is set,
 * prism readings refine both setups via ApplyPrismCorrection before a SurveyRecord is assembled.
 * Missing data returns null, while failed lookups throw and are swallowed by BuildCollection, so
 * one bad target does not stop the rest. GetFirstModel and CreateTrolleyFor turn a loaded trackbar
 * model into a Trolley.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using Utils = AlneLor.Data.Cylenix.Import.JobXml.Misc.Utils;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.Trackbar;
using Station = AlneLor.Data.CylenixRec.Station;

internal class JobImporter {
    #region importer
    /// <summary>
    /// Converts each element of mTargetElems independently and passes null as the trolley
    /// orientation. A target that throws anywhere during conversion is skipped silently, while a
    /// null result is handed to Add unchanged.
    /// </summary>
    public static SurveyExporter BuildCollection(DataFactory dataFactory,
                                                 Dictionary<StrName, XmlElement> mTargetElems,
                                                 Dictionary<StrName, XmlElement> mGendaiElems,
                                                 Dictionary<StrID, BasicStationSetup> mStations,
                                                 Dictionary<StrID, Target> mTargets,
                                                 Trolley trolley,
                                                 bool hasPrep) {
        var measurements = new SurveyExporter();
        foreach(var i in mTargetElems.Values) {
            try {
                var measurement = ConvertTarget(dataFactory, i, mGendaiElems, mStations, mTargets, trolley, null, hasPrep);
                measurements.Add(measurement);
            }
            catch {
            }
        }

        return measurements;
    }
    
    /// <summary>
    /// Returns null when a required element, the east coordinate, the observation record or either
    /// station element is absent. Lookup and parse failures throw instead and are left to the
    /// caller.
    /// </summary>
    private static SurveyRecord ConvertTarget(DataFactory dataFactory,
                                              XmlElement targetElem,
                                              Dictionary<StrName, XmlElement> mGendaiElems,
                                              Dictionary<StrID, BasicStationSetup> mStations,
                                              Dictionary<StrID, Target> mTargets,
                                              Trolley trolley,
                                              TrolleyOrientation trolleyOrientation,
                                              bool hasPrep) {
        #region 器械局，ターゲット観測値をGEDOライブラリ形式に変換
        // Each guard below stops at the first missing level of the nested BSTPointSetting and
        // BSTPointObsValue path, so deeper indexing never runs on a null element.
        if(XmlValues.IsEmpty(targetElem)) {
            return null;
        }

        var targetAttr = targetElem["BSTPointSetting"];
        if(targetAttr == null) {
            return null;
        }

        var targetAttr2 = targetAttr["BSTPointObsValue"];
        if(targetAttr2 == null) {
            return null;
        }

        var obsValueElem = targetAttr2[StringTable.GetString(152106)];
        if(obsValueElem == null) {
            return null;
        }

        // A target whose east coordinate is NaN is dropped; north and elevation are not checked
        // here.
        var coord = XmlValues.GetGridPoint(targetElem, "BSTCoord");
        var targetEast = coord.East;
        var targetNorth = coord.North;
        var targetElev = coord.Elevation;
        if(double.IsNaN(targetEast)) {
            return null;
        }

        var name = targetElem.GetAttribute("Name");
        var dateAttr = targetElem.GetAttribute("Date");

        // The occupied station name is the suffix of every related element key built below. If
        // BSTOccupy is missing, the name stays null and each concatenated key is just its table
        // prefix.
        var stationName = targetElem["BSTOccupy"] != null ? targetElem["BSTOccupy"].InnerText : null;
        var backsightName = targetElem["BSTBackSight"] != null
                                ? targetElem["BSTBackSight"].InnerText
                                : null;

        ObservationRecord2 gendaiAttr;
        // The primary element names are tried first; the fallback set is read only when the
        // primary record lacks a label or an instrument height.
        gendaiAttr = ReadObservation(obsValueElem);
        if(gendaiAttr == null) {
            gendaiAttr = ReadFallbackObservation(obsValueElem);
        }

        // With a debugger attached, an unreadable observation pauses execution here before the
        // target is dropped.
        if(gendaiAttr == null) {
            if(System.Diagnostics.Debugger.IsAttached) {
                System.Diagnostics.Debugger.Break();
            }
            return null;
        }

        var instrumentHeight = XmlConvert.ToDouble(gendaiAttr.InstrumentHeight);
        var targetHeight = XmlConvert.ToDouble(gendaiAttr.TargetHeight);
        var reflectorOffset = XmlConvert.ToDouble(gendaiAttr.ReflectorOffset);
        var hzDouble = XmlConvert.ToDouble(gendaiAttr.HorizontalAngle);
        var vDouble = XmlConvert.ToDouble(gendaiAttr.VerticalAngle);
        var sdDouble = XmlConvert.ToDouble(gendaiAttr.SlopeDistance);
        var sdBackDouble = XmlConvert.ToDouble(gendaiAttr.TargetId);
        _ = ((AngleInDeg) hzDouble).Gon;
        // The vertical angle is mirrored about 180 before conversion: a reading of 85 becomes 95,
        // and 180 becomes 0.
        var correctionV = ((AngleInDeg) (180d - vDouble)).Gon;
        // Both keys join a fixed prefix to the station name. A record is built only when both the
        // occupied-station element and the backsight element exist in mGendaiElems.
        var stTargetName = StringTable.GetString(152157) + stationName;

        var stBackName = StringTable.GetString(152154) + stationName;

        var find1 = mGendaiElems.ContainsKey((StrName) stTargetName);
        var find2 = mGendaiElems.ContainsKey((StrName) stBackName);
        if(!find1 || !find2) {
            return null;
        }

        // GetObservedPoint can return null or throw. A null result fails at the first member
        // access below, which BuildCollection also treats as a skipped target.
        var occupyStation = GetObservedPoint(stTargetName, mStations, mTargets, mGendaiElems);
            //観測局設定
        var backsightStation = GetObservedPoint(stBackName, mStations, mTargets, mGendaiElems);
                //後視局設定

        if(hasPrep) {
            // Each prism correction is optional. If its element or station lookup throws, the
            // catch keeps the uncorrected setup, and a null prism reading leaves a plain copy.
            try {
                var prepAttr = GetObservedPoint(StringTable.GetString(152151) + stationName, mStations, mTargets,
                                                mGendaiElems);
                occupyStation = ApplyPrismCorrection(occupyStation, prepAttr);
            }
            catch {
            }

            try {
                var prepAttr = GetObservedPoint(StringTable.GetString(152147) + stationName, mStations, mTargets,
                                                mGendaiElems);
                backsightStation = ApplyPrismCorrection(backsightStation, prepAttr);
            }
            catch {
            }
        }

        // Two target objects are created. One uses the target's slope distance with the occupied
        // setup's prism constant; the other uses the TargetId value with the backsight setup's
        // prism constant.
        var measurement = dataFactory.Cylenix.CreateTarget();
        measurement.Init(sdDouble, occupyStation.PrismConstant);
        var backMeasurement = dataFactory.Cylenix.CreateTarget();
        backMeasurement.Init(sdBackDouble, backsightStation.PrismConstant);

        var centerMeasurement = new TrackbarMeasurement.CenterMeasurement();
        //目標（中心）観測値
        centerMeasurement.North = targetNorth;
        centerMeasurement.East = targetEast;
        centerMeasurement.Elevation = targetElev;

        var occupy = occupyStation.Station;

        // The occupied setup must be an instance of Station. Otherwise station is null, reading
        // Weather throws, and the target is skipped.
        var dateTime = AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(dateAttr);
        var station = occupy as Station;
        var sw = station.Weather;
        // Both slope distances pass through GetCorrectedSD with the occupied station's weather, so
        // the backsight distance uses the same conditions. The label comes from the observation
        // record, and the line type is fixed to Normal.
        var res = new SurveyRecord(station, stationName, backsightName, gendaiAttr.Label, dateTime, false,
                                   reflectorOffset, (double) correctionV, targetHeight,
                                   instrumentHeight, occupyStation.East, occupyStation.North,
                                   occupyStation.Elevation,
                                   Utils.GetCorrectedSD(occupyStation.SlopeDistance, sw),
                                   occupyStation.Hz,
                                   occupyStation.V,
                                   backsightStation.East,
                                   backsightStation.North,
                                   backsightStation.Elevation,
                                   Utils.GetCorrectedSD(backsightStation.SlopeDistance, sw),
                                   backsightStation.Hz,
                                   backsightStation.V,
                                   measurement,
                                   backMeasurement,
                                   LinePointType.Normal,
                                   sw,
                                   trolley,
                                   trolleyOrientation);
        #endregion
        return res;
    }

    /// <summary>
    /// Returns null for a null point and otherwise a new object, so the caller's original setup is
    /// never modified.
    /// </summary>
    private static ObservedPoint ApplyPrismCorrection(ObservedPoint point, ObservedPoint prism) {
        ObservedPoint res = null;
        if(point != null) {
            res = new ObservedPoint(point);
            if(prism != null) {
                // With a prism reading, the point's relative observation is reduced against the
                // prism's via red2L. The position is then replaced by the center point that
                // GetCenterPoint derives from the point and the prism.
                var rel = new AlneLor.Data.Basic.Observation(point.Hz, point.V, point.SlopeDistance);
                var prismRel = new AlneLor.Data.Basic.Observation(prism.Hz, prism.V, prism.SlopeDistance);
                var reduced = rel.red2L(prismRel);
                res.Hz = reduced.Hz;
                res.V = reduced.V;
                res.SlopeDistance = reduced.Sd;
                IVelreRo center = point.GetCenterPoint(prism);
                res.East = center.East;
                res.North = center.North;
                res.Elevation = center.Elevation;
            }
        }

        return res;
    }

    /// <summary>
    /// Builds an observed point from the named element. The relative angles and distance come from
    /// BSTObs, the grid position from a table-named child, the prism constant from mTargets, and
    /// the setup from the station named in BSTOccupy.
    /// </summary>
    private static ObservedPoint GetObservedPoint(string elementName,
                                                  Dictionary<StrID, BasicStationSetup> mStations,
                                                  Dictionary<StrID, Target> mTargets,
                                                  Dictionary<StrName, XmlElement> mGendaiElems) {
        // Throws when the element name is not in mGendaiElems, so callers must catch or pre-check
        // with ContainsKey.
        var gendaiElem = GetElement(elementName, mGendaiElems);

        var obs = XmlValues.GetRelStationPointFromElement(gendaiElem, "BSTObs");
        var diffHz = obs.DiffHz;
        var diffAlt = obs.DiffAlt;
        var diffDist = obs.DiffDist;
        var point = XmlValues.GetGridPoint(gendaiElem, StringTable.GetString(152168));
        var east = point.East;
        var north = point.North;
        var elevation = point.Elevation;
        // A missing horizontal difference or a NaN east yields null. DiffAlt and DiffDist are not
        // checked here, and the nullable casts below throw if either is null.
        if(diffHz == null ||
           AlneLor.TalvoDor.Constants.Values.IsNan(east)) {
            return null;
        }

        var stationName =
            gendaiElem["BSTOccupy"] == null ? null : gendaiElem["BSTOccupy"].InnerText;
        var dateAttr = gendaiElem.GetAttribute("Date");
        var prismAttr = gendaiElem["BSTPrism"] == null ? null : gendaiElem["BSTPrism"].InnerText;
        var prismConst = XmlValues.SelectTarget(mTargets, gendaiElem, "BSTPrism");
        // Throws IndexOutOfRangeException when the occupied station is not in mStations, rather
        // than returning null.
        var stationSetup = GetStationSetup(stationName, mStations);

        return new ObservedPoint {
                                     North         = north,
                                     East          = east,
                                     Elevation     = elevation,
                                     PrismConstant = prismConst.PrismConst,
                                     Hz            = (double) diffHz,
                                     V             = (double) diffAlt,
                                     SlopeDistance = (double) diffDist,
                                     Station       = stationSetup
                                 };
    }
    
    
    /// <summary>
    /// Any failure of the key cast or lookup, such as a missing key, is rethrown as
    /// IndexOutOfRangeException whose message names the requested element.
    /// </summary>
    private static XmlElement GetElement(string stationName, Dictionary<StrName, XmlElement> mStationsElem) {
        try {
            var index = (StrName) stationName;
            return mStationsElem[index];
        }
        catch {
            throw new IndexOutOfRangeException(StringTable.GetString(152197) + stationName + "'s element not found.");
        }
    }

    /// <summary>
    /// Works like GetElement but against the station setup table, keyed by StrID instead of
    /// StrName.
    /// </summary>
    private static BasicStationSetup GetStationSetup(string stationName,
                                                     Dictionary<StrID, BasicStationSetup> mStations) {
        try {
            var stationID = (StrID) stationName;
            return mStations[stationID];
        }
        catch {
            throw new IndexOutOfRangeException(StringTable.GetString(152269) + stationName + "'s station not found.");
        }
    }
    #endregion
    /// <summary>
    /// Returns whichever entry the dictionary enumerates first, or null for an empty dictionary.
    /// </summary>
    internal static TrackbarModel GetFirstModel(Dictionary<StrName, TrackbarModel> pTri) {

        if(pTri.Count == 0) {
            return null;
        }

        var currentTri = pTri.First();
        return currentTri.Value;
    }

    internal static Trolley CreateTrolleyFor(TrackbarModel trackbarContainer, DataFactory dataFactory) {
        return CreateTrolley(trackbarContainer.Model, dataFactory);
    }

    /// <summary>
    /// Only the Movable type gets the "Movable" trolley; every other model type falls through to
    /// "Fixed". Both branches pass identical numeric values, so the name is the only difference.
    /// </summary>
    private static Trolley CreateTrolley(TrackbarDevice.EModelType eM, DataFactory dataFactory) {
        var DeltaZero = 1E+08;
        if(eM == TrackbarDevice.EModelType.Movable) {
            var movableTrolley = dataFactory.Cylenix.CreateTrolley();
            movableTrolley.Init("Movable", 0, 0, 0, 0, 0, 0, DeltaZero, 2);
            return movableTrolley;
        }

        var trolley = dataFactory.Cylenix.CreateTrolley();
        trolley.Init("Fixed", 0, 0, 0, 0, 0, 0, DeltaZero, 2);
        return trolley;
    }

    /// <summary>
    /// Mirrors ReadObservation but with a second set of element names; absent elements stay null
    /// rather than becoming empty strings.
    /// </summary>
    private static ObservationRecord2 ReadFallbackObservation(XmlElement obsElement) {
        var label = obsElement[StringTable.GetString(152304)] != null ? obsElement[StringTable.GetString(152304)].InnerText : null;
        var instrumentHeight = obsElement[StringTable.GetString(152832)] != null ? obsElement[StringTable.GetString(152832)].InnerText : null;
        var targetHeight = obsElement[StringTable.GetString(152859)] != null ? obsElement[StringTable.GetString(152859)].InnerText : null;
        var reflectorOffset = obsElement[StringTable.GetString(152853)] != null ? obsElement[StringTable.GetString(152853)].InnerText : null;
        var horizontalAngle = obsElement[StringTable.GetString(152868)] != null ? obsElement[StringTable.GetString(152868)].InnerText : null;
        var verticalAngle = obsElement[StringTable.GetString(152885)] != null ? obsElement[StringTable.GetString(152885)].InnerText : null;
        var slopeDistance = obsElement[StringTable.GetString(152898)] != null ? obsElement[StringTable.GetString(152898)].InnerText : null;
        var targetId = obsElement[StringTable.GetString(152938)] != null ? obsElement[StringTable.GetString(152938)].InnerText : null;
        // Only label and instrument height are required here. The other fields may be null and
        // fail only later, when ConvertTarget parses them.
        if(!string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(instrumentHeight)) {
            return new ObservationRecord2 {
                                              Label           = label,
                                              InstrumentHeight = instrumentHeight,
                                              TargetHeight    = targetHeight,
                                              ReflectorOffset = reflectorOffset,
                                              HorizontalAngle = horizontalAngle,
                                              VerticalAngle   = verticalAngle,
                                              SlopeDistance   = slopeDistance,
                                              TargetId        = targetId
                                          };
        }

        return null;
    }

    /// <summary>
    /// Reads the primary element names. A record is returned only when both label and instrument
    /// height have text; otherwise null lets ConvertTarget try the fallback names.
    /// </summary>
    private static ObservationRecord2 ReadObservation(XmlElement obsElement) {
        var label = obsElement[StringTable.GetString(152944)] != null ? obsElement[StringTable.GetString(152944)].InnerText : null;
        var instrumentHeight = obsElement[StringTable.GetString(152960)] != null ? obsElement[StringTable.GetString(152960)].InnerText : null;
        var targetHeight = obsElement[StringTable.GetString(152987)] != null ? obsElement[StringTable.GetString(152987)].InnerText : null;
        var reflectorOffset = obsElement[StringTable.GetString(152981)] != null ? obsElement[StringTable.GetString(152981)].InnerText : null;
        var horizontalAngle = obsElement[StringTable.GetString(152996)] != null ? obsElement[StringTable.GetString(152996)].InnerText : null;
        var verticalAngle = obsElement[StringTable.GetString(153013)] != null ? obsElement[StringTable.GetString(153013)].InnerText : null;
        var slopeDistance = obsElement[StringTable.GetString(153026)] != null ? obsElement[StringTable.GetString(153026)].InnerText : null;
        var targetId = obsElement[StringTable.GetString(153066)] != null ? obsElement[StringTable.GetString(153066)].InnerText : null;
        if(!string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(instrumentHeight)) {
            return new ObservationRecord2 {
                                              Label           = label,
                                              InstrumentHeight = instrumentHeight,
                                              TargetHeight    = targetHeight,
                                              ReflectorOffset = reflectorOffset,
                                              HorizontalAngle = horizontalAngle,
                                              VerticalAngle   = verticalAngle,
                                              SlopeDistance   = slopeDistance,
                                              TargetId        = targetId
                                          };
        }

        return null;
    }
}
