/*
 * Creates TopoMeasurePoint objects in the DataFactory from point record XML elements. The two bulk
 * methods loop over a dictionary's values and call the matching single-record method for each.
 * Each single-record method reads the observation record, resolves its station setup and target,
 * and skips the record when either is missing. The trolley variant also takes the trolley and side
 * configuration from the record's last dc observation. Both variants correct the slope distance
 * with the setup's weather before initialising the point.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Misc;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.Cylenix;

using Station = AlneLor.Data.CylenixRec.Station;

/// <summary>
/// Creates topo measure points from point records
/// </summary>
internal class MeasurePointAdder
{
  #region public methods

  public static void AddTopoPoints(DataFactory datafactory,
                                   Dictionary<StrID, XmlElement> elemsPointRecordTopo,
                                   Dictionary<StrID, BasicStationSetup> mapSetups,
                                   Dictionary<StrID, Target> mapTargets)
  {
    if (elemsPointRecordTopo.Count < 1)
      return;


    // Records are processed in the dictionary's enumeration order; a record that cannot be
    // resolved is skipped without stopping the loop.
    foreach (XmlElement elemPointRecord in elemsPointRecordTopo.Values)
    {
      AddTopoPoint(datafactory,
                   elemPointRecord,
                   mapSetups, mapTargets);
    }
  }


  public static void AddTrolleyPoints(DataFactory datafactory,
                                      Dictionary<StrID, XmlElement> elemsPointRecordTopo,
                                      Dictionary<StrID, BasicStationSetup> mapSetups,
                                      Dictionary<StrID, Target> mapTargets,
                                      Dictionary<StrID, Trolley> mapTrolleys,
                                      Dictionary<StrID, SideConfiguration> mapSideConfigs)
  {
    if (elemsPointRecordTopo.Count < 1)
      return;


    foreach (XmlElement elemPointRecord in elemsPointRecordTopo.Values)
    {
      AddTrolleyPoint(datafactory, elemPointRecord, mapSetups,
                      mapTargets,
                      mapTrolleys,
                      mapSideConfigs);
    }
  }

  public static void AddTopoPoint(DataFactory datafactory,
                                  XmlElement elemPointRecord,
                                  Dictionary<StrID, BasicStationSetup> mapSetups,
                                  Dictionary<StrID, Target> mapTargets)
  {
    ObservationRecordReader.ObservationRecord ptInfo = ObservationRecordReader.ReadObservationRecord(elemPointRecord);

    // The setup is looked up through the record's dh/dHa value, and the target through its j
    // value.
    BasicStationSetup setup = XmlValues.SelectSetup(mapSetups, elemPointRecord, "dh/dHa");
    Target target = XmlValues.SelectTarget(mapTargets, elemPointRecord, "j");
    // An unresolved setup or target skips the record silently; the point is created only after
    // this check, so no empty point is left behind.
    if (setup == null || target == null)
    {
      if (System.Diagnostics.Debugger.IsAttached)
        System.Diagnostics.Debugger.Break();
      return;
    }

    AlneLor.Data.Cylenix.Weather weather = setup.Weather;

    AlneLor.Data.CylenixRec.TopoMeasurePoint data =
                        datafactory.CylenixRecData.MeasureData.CreateTopoMeasurePoint();

    // A setup that is not a Station gives null here instead of throwing.
    Station station = setup as Station;

    // A plain topo point has no trolley, trolley orientation or the other null arguments, and its
    // slope distance is corrected with the setup's weather.
    data.Init(station, weather, null, null, target, null, ptInfo.Label,
              ptInfo.Description, "", ptInfo.Time, ptInfo.IsDeleted, ptInfo.Grid.East, ptInfo.Grid.North, ptInfo.Grid.Elevation,
              Utils.GetCorrectedSD(ptInfo.Circle.Sd, weather), ptInfo.Circle.Hz, ptInfo.Circle.V);
  }

  public static void AddTrolleyPoint(DataFactory datafactory,
                                     XmlElement elemPointRecord,
                                     Dictionary<StrID, BasicStationSetup> mapSetups,
                                     Dictionary<StrID, Target> mapTargets,
                                     Dictionary<StrID, Trolley> mapTrolleys,
                                     Dictionary<StrID, SideConfiguration> mapSideConfigs)
  {
    ObservationRecordReader.ObservationRecord ptInfo = ObservationRecordReader.ReadObservationRecord(elemPointRecord);

    BasicStationSetup setup = XmlValues.SelectSetup(mapSetups, elemPointRecord, "dh/dHa");
    Target target = XmlValues.SelectTarget(mapTargets, elemPointRecord, "j");
    if (setup == null || target == null)
    {
      if (System.Diagnostics.Debugger.IsAttached)
        System.Diagnostics.Debugger.Break();
      return;
    }

    ObservationReader.ObservationRecord observation = null;
    // Every dc element is read, but each one overwrites the last, so only the final observation
    // decides the trolley and side configuration.
    foreach (XmlElement elemObservation in elemPointRecord.SelectNodes("dc"))
    {
      observation = ObservationReader.ReadObservation(elemObservation);
    }

    AlneLor.Data.Cylenix.Trolley trolley = null;
    AlneLor.Data.Cylenix.TrolleyOrientation trolleyorient = null;

    // With no dc element, trolley and orientation stay null and the point is initialised like a
    // plain topo point.
    if (observation != null)
    {
      trolley = XmlValues.SelectTrolley(mapTrolleys, observation.Suffix);
      SideConfiguration sideConfig = XmlValues.SelectOrientation(mapSideConfigs, observation.Remark);
      // An orientation is taken only when the observation's remark resolves to a side
      // configuration; the trolley comes from the suffix on its own.
      if (sideConfig != null)
        trolleyorient = sideConfig.GetTrolleyOrientation();
    }

    AlneLor.Data.Cylenix.Weather weather = setup.Weather;

    AlneLor.Data.CylenixRec.TopoMeasurePoint data = 
                        datafactory.CylenixRecData.MeasureData.CreateTopoMeasurePoint();

    Station station = setup as Station;

    data.Init(station, weather, trolley, trolleyorient, target, null, ptInfo.Label,
              ptInfo.Description, "", ptInfo.Time, ptInfo.IsDeleted, ptInfo.Grid.East, ptInfo.Grid.North, ptInfo.Grid.Elevation,
              Utils.GetCorrectedSD(ptInfo.Circle.Sd, weather), ptInfo.Circle.Hz, ptInfo.Circle.V);
  }

  #endregion //public methods. ------------------------------------------
}
