using System.Collections.Generic;

namespace Brimeto.Rw.Core.Devices.Adapters
{
  /// <summary>
  /// An adapter provides a PickUpPoint.
  /// </summary>
  public class Adapter : IAdapter, IPickUpee, IDevice, IPickUper
  {
    /// <summary>
    /// The present Common PickUp Point.
    /// </summary>
    private readonly PickUpPoint.CommonPickUpPoint _Pup;

    /// <summary>
    /// The current PickUpPoint.
    /// </summary>
    private PickUpPoint _pickUpPoint;

    /// <summary>
    /// Initializes a new instance of the <see cref="Adapter"/> class.
    /// </summary>
    public Adapter()
    {
      // Each adapter owns exactly one common pick-up point, created once and never replaced.
      _Pup = new PickUpPoint.CommonPickUpPoint(this);
    }

    /// <summary>
    /// Gets the Common PickUp Point instance.
    /// </summary>
    /// <value>The PUP extension.</value>
    public PickUpPoint.CommonPickUpPoint PupExtension
    {
      get { return _Pup; }
    }

    /// <summary>
    /// X offset of the Common PickUp Point.
    /// </summary>
    /// <value>The dq.</value>
    public double Dq
    {
      // Dq, Ds, Dh, Shz and Sv store nothing themselves; they read and write the common pick-up
      // point directly.
      get { return PupExtension.OffsetX; }
      set { PupExtension.OffsetX = value; }
    }


    /// <summary>
    /// Y offset of the Common PickUp Point.
    /// </summary>
    /// <value>The ds.</value>
    public double Ds
    {
      get { return PupExtension.OffsetY; }
      set { PupExtension.OffsetY = value; }
    }

    /// <summary>
    /// Z offset of the Common PickUp Point.
    /// </summary>
    /// <value>The dh.</value>
    public double Dh
    {
      get { return PupExtension.OffsetZ; }
      set { PupExtension.OffsetZ = value; }
    }

    /// <summary>
    /// Pitch of the Common PickUp Point.
    /// </summary>
    /// <value>The shz.</value>
    public double Shz
    {
      get { return PupExtension.Pitch; }
      set { PupExtension.Pitch = value; }
    }

    /// <summary>
    /// Yaw of the Common PickUp Point.
    /// </summary>
    /// <value>The sv.</value>
    public double Sv
    {
      get { return PupExtension.Yaw; }
      set { PupExtension.Yaw = value; }
    }

    #region Implementation of IPickUpee

    /// <summary>
    /// Gets or sets the Pick Up Point.
    /// </summary>
    /// <value>The pick up point.</value>
    public PickUpPoint PickUpPoint
    {
      get { return _pickUpPoint; }
      set
      {
        // Setting the same instance again does nothing, which stops the back-reference updates
        // from running again.
        if (!ReferenceEquals(_pickUpPoint, value))
        {
          PickUpPoint oldPickUpPoint = _pickUpPoint;
          // The field is cleared before the old point's PickUpee is reset, so any reentrant call
          // back into this setter sees no current point.
          _pickUpPoint = null;
          if(oldPickUpPoint != null)
            oldPickUpPoint.PickUpee = null;
          _pickUpPoint = value; //sets _pickUpPoint
          if(_pickUpPoint != null)
            _pickUpPoint.PickUpee = this;
        }
      }
    }

    /// <summary>
    /// Gets all available PickUpPoints.
    /// </summary>
    /// <value>The pick up point.</value>
    public System.Collections.Generic.ICollection<PickUpPoint> Connectors
    {
      // Builds a new list on every call, so changes to the returned collection do not reach the
      // adapter.
      get { return new List<PickUpPoint> { PupExtension}; }
    }

    #endregion
  }
}
