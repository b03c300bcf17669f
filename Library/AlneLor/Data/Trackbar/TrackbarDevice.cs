/*
 * Abstract trackbar device that is either fixed or movable, with reference cant and gauge values.
 * Init sets all three at once, and subclasses implement storage and Delete.
 */
using System;


namespace AlneLor.Data.Trackbar {
  public abstract class TrackbarDevice {
    public enum EModelType {
      Fixed,
      Movable
    }

    public abstract EModelType          ModelType                   { get; set; }

    public abstract Double              ReferenceCant               { get; set; }

    public abstract Double              ReferenceGauge              { get; set; }

    public abstract Int32               Misc                        { get; set; }


    /// <summary>
    ///   Initialize the trackbar device
    /// </summary>
    public abstract void                Init                        (EModelType eModelType, Double dReferenceCant, Double dReferenceGauge);

    /// <summary>
    ///   Delete the trackbar device
    /// </summary>
    public abstract void                Delete                      ();
  }
}
