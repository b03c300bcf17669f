/*
 * Abstract measurement segment that belongs to a Job and carries a sort mode. The mode is by
 * station, by line or over all points. Subclasses implement Init and Delete.
 */
using System;


namespace AlneLor.Data.Trackbar {
  public abstract class MeasurementSegment {
    public enum ESorting {
      ByStation,
      ByLine,
      AllPoints
    };

    public abstract String                  Name           { get; set; }
    public abstract Job                     JobOb          { get; set; }
    public abstract ESorting                Sorting        { get; set; }
    public abstract Int32                   Misc           { get; set; }

    /// <summary>
    ///   Initialize the MeasurementSegment
    /// </summary>
    public abstract void                    Init           (String strName, Job job, ESorting eSorting);
    /// <summary>
    ///   Delete the MeasurementSegment
    /// </summary>
    public abstract void                    Delete         ();
  }
}
