/*
 * Abstract totalstation setup inside a Job. It holds a code, a timestamp, East/North/Elevation
 * coordinates, local and global chainage, a scale, the instrument, the weather, and the list of
 * trackbar measurements taken from it. Init sets all of these in one call. GetBacksights returns
 * the setup's backsight records, and Delete removes the setup.
 */
using System;
using System.Collections.Generic;

using AlneLor.Data.Cylenix;

namespace AlneLor.Data.Trackbar {
  public abstract class TotalstationSetup {
    public abstract String                  Name                { get; set; }
    public abstract Job                     JobOb               { get; set; }
    public abstract String                  Code                { get; set; }
    public abstract String                  TimeStamp           { get; set; }
    public abstract Double                  East                { get; set; }
    public abstract Double                  North               { get; set; }
    public abstract Double                  Elevation           { get; set; }
    public abstract Double                  Chainage            { get; set; }
    public abstract Double                  GlobalChainage      { get; set; }
    public abstract Double                  Scale               { get; set; }
    public abstract Totalstation            TotalstationOb      { get; set; }
    public abstract Weather                 WeatherOb           { get; set; }
    public abstract Int32                   Misc                { get; set; }
    public abstract List<TrackbarMeasurement> TrackbarMeasurements { get; }

    /// <summary>
    ///   Initialize the setup
    /// </summary>
    public abstract void                    Init                (String strName, Job job, String strCode, String strTimeStamp, Double dEast, Double dNorth, Double dElevation, Double dChainage, Double dGlobalChainage, Double dScale, Totalstation Totalstation, Weather Weather);
    /// <summary>
    ///   Delete the setup
    /// </summary>
    public abstract void                    Delete              ();

    public abstract List<SetupBacksight>    GetBacksights       ();
  }
}
