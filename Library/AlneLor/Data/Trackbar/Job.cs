/*
 * Abstract model of a trackbar job: a name, a timestamp, an alignment value, and lists of station
 * setups, measurement segments and line names. Subclasses supply storage through Init and Delete.
 * GetLineStations returns LineStation records, each pairing a line id with a station setup and the
 * side of the trackbar that is fixed.
 */
using System;
using System.Collections.Generic;


namespace AlneLor.Data.Trackbar {
  public abstract class Job {
    public abstract   String                Name                { get; set; }
    public abstract   String                TimeStamp           { get; set; }
    public abstract   Int32                 Alignment           { get; set; }
    public abstract   Int32                 Misc                { get; set; }
    public abstract   List<TotalstationSetup> Stations            { get; }
    public abstract   List<MeasurementSegment> Segments          { get; }
    public abstract   List<String>          Lines               { get; }

    /// <summary>
    ///   Initialize the Job
    /// </summary>
    public abstract   void                  Init                (String strName, String strTimeStamp, Int32 iAlignment);
    /// <summary>
    ///   Delete the Job
    /// </summary>
    public abstract   void                  Delete              ();

    public abstract   List<LineStation>     GetLineStations     ();

    public class LineStation {
      private string                    idLine;
      private TotalstationSetup         station;
      private OrientationHelper.TrackbarOrientation  trackbarOrientation;

      public string IdLine {
        get { return idLine; }
        set { idLine = value; }
      }

      public TotalstationSetup Station {
        get { return station; }
        set { station = value; }
      }

      public OrientationHelper.TrackbarOrientation TrackbarOrientation {
        get { return trackbarOrientation; }
        set { trackbarOrientation = value; }
      }
    }

  }
}
