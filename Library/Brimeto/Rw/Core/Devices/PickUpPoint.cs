using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices {
  /// <summary>
  /// Defines a Pick Up Point.
  /// </summary>
  public abstract class PickUpPoint {
    private IPickUpee mPickUpee;
    private IPickUper mPickUper;

    /// <summary>
    /// Initialize a new instance of the <see cref="PickUpPoint"/> class.
    /// </summary>
    /// <param name="pickUper">The <see cref="IPickUper"/> associated with the <see cref="PickUpPoint"/>.</param>
    protected PickUpPoint(IPickUper pickUper) { this.PickUper = pickUper; }

    /// <summary>
    /// Gets the <see cref="IPickUper"/> associated with the <see cref="PickUpPoint"/>.
    /// </summary>
    public IPickUper PickUper { 
      get { return this.mPickUper; }
      private set { this.mPickUper = value; } 
    }

    /// <summary>
    /// Gets or sets the <see cref="IPickUpee"/> associated with the <see cref="PickUpPoint"/>.
    /// </summary>
    public IPickUpee PickUpee {
      get { return this.mPickUpee; }
      // Assigning the same value does nothing, so no detach and reattach happens.
      set { if (this.mPickUpee != value) {
              var oldPickUpee = this.mPickUpee;
              // The field is cleared before the old pickupee is told, so a setter on the other
              // side that writes back into this property sees a different value and the exchange
              // ends instead of recursing.
              this.mPickUpee = null;
              if (oldPickUpee != null) {
                // Detaches the old pickupee so it no longer reports this point as its mount.
                oldPickUpee.PickUpPoint = null;
              }
              this.mPickUpee = value;
              if (this.mPickUpee != null) {
                // Keeps both sides linked: the new pickupee is pointed back at this point.
                this.mPickUpee.PickUpPoint = this;
              }
            }
           }
    }

    /// <summary>
    /// Returns the position of <paramref name="point"/> in the PickUpPoint's coordinates.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Point3D CalculateToPickUpPoint(Point3D point) {
      return this.CreateTransformationMatrixToPickUpPoint() * point;
    }

    /// <summary>
    /// Returns the position of <paramref name="point"/> in the PickUper's/base coordinates.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Point3D CalculateFromPickUpPoint(Point3D point) {
      return this.CreateTransformationMatrixFromPickUpPoint() * point;
    }

    /// <summary>
    /// Returns the position of <paramref name="point"/> in the PickUpPoint's coordinates to/relative to origin.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Point3D CalculateToOrigin(Point3D point) {
      return this.CreateTransformationMatrixToOrigin() * point;
    }

    /// <summary>
    /// Returns the position of <paramref name="point"/> in the PickUper's/base coordinates from origin.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Point3D CalculateFromOrigin(Point3D point) {
      return this.CreateTransformationMatrixFromOrigin() * point;
    }

    /// <summary>
    /// Returns an AffineTransform for transforming to Origin (rails Centreline).
    /// </summary>
    /// <returns></returns>
    public AffineTransform3D CreateTransformationMatrixToOrigin() {
      var pt = this;
      // Starts from the identity so a point with no carrier chain still gets its own single
      // transform.
      var result = new AffineTransform3D(Matrix3D.Identity, new Vector3D(0d, 0d, 0d));

      // Walks from this point out through each carrier that is itself mounted on another point;
      // the loop ends at the first carrier that is not an IPickUpee or has no PickUpPoint.
      while (pt != null) {
        // Each outer step is multiplied on the left, so the innermost transform is applied to the
        // point first and the outermost last.
        result = pt.CreateTransformationMatrixToPickUpPoint() * result;
        pt = (pt.PickUper as IPickUpee)?.PickUpPoint;
      }

      return result;
    }

    /// <summary>
    /// Returns an AffineTransform for transforming from Origin (rails Centreline).
    /// </summary>
    /// <returns></returns>
    public AffineTransform3D CreateTransformationMatrixFromOrigin() {
      var pt = this;
      var result = new AffineTransform3D(Matrix3D.Identity, new Vector3D(0d, 0d, 0d));

      while (pt != null) {
        // The inverse chain multiplies on the right, so the outermost inverse is applied first,
        // reversing the order used in CreateTransformationMatrixToOrigin.
        result = result * pt.CreateTransformationMatrixFromPickUpPoint();
        pt = (pt.PickUper as IPickUpee)?.PickUpPoint;
      }

      return result;
    }

    /// <summary>
    /// Returns a new Affine3DTransform for transforming to the PickUpPoint's point along the axes of PickUper.
    /// </summary>
    /// <returns></returns>
    public abstract AffineTransform3D CreateTransformationMatrixToPickUpPoint();

    /// <summary>
    /// Returns a new Affine3DTransform for transforming from the PickUpPoint's point along the axes of PickUper.
    /// </summary>
    /// <returns></returns>
    public abstract AffineTransform3D CreateTransformationMatrixFromPickUpPoint();

    /// <summary>
    /// Defines a common pick up point
    /// </summary>
    public class CommonPickUpPoint : PickUpPoint {

      /// <summary>
      /// Only code in this assembly can create a common pick up point.
      /// </summary>
      internal CommonPickUpPoint(IPickUper pickUper) :base(pickUper) {}

      /// <summary>
      /// Gets or sets the horizontal distance, in metres, along the longitude axis of the PickUper.
      /// </summary>
      /// <remarks>
      /// This axis is always horizontal
      /// The positive direction is from lesser to greater chainages
      /// This is the second to be applied in the transformation to PickUpPoint.
      /// </remarks>
      public virtual double OffsetX { get; set; }

      /// <summary>
      /// Gets or sets the horizontal distance, in metres, along the latitude axis of the PickUper.
      /// </summary>
      /// <seealso cref="PickUpPoint.PickUper"/>
      /// <remarks>
      /// This axis is always horizontal
      /// The positive direction is right of the main line (looking toward increasing chainages).
      /// This is the third to be applied in the transformation to PickUpPoint.
      /// </remarks>
      public virtual double OffsetY { get; set; }

      /// <summary>
      /// Gets or sets the vertical distance, in metres, along the height axis of the PickUper.
      /// </summary>
      /// <seealso cref="PickUpPoint.PickUper"/>
      /// <remarks>
      /// This axis is always vertical
      /// The positive direction is upwards.
      /// This is the first to be applied in the transformation to PickUpPoint.
      /// </remarks>
      public virtual double OffsetZ { get; set; }

      /// <summary>
      /// Gets or sets the angle between the horizontal (longitude) axis and the latitude axis of this PickUpPoint. in degrees.
      /// </summary>
      /// <seealso cref="PickUpPoint.PickUper"/>
      /// <remarks>
      /// This angle is always horizontal
      /// The positive angle is clockwise about the positive longitude axis.
      /// This is the third to be applied in the transformation to PickUpPoint.
      /// </remarks>
      public virtual double Pitch { get; set; }

      /// <summary>
      /// Gets or sets the angle between the <see cref="Pitch"/> and the longitude axis of this PickUpPoint. in degrees.
      /// </summary>
      /// <remarks>
      /// The positive angle is clockwise about the latitude axis.
      /// This is the fourth and last to be applied in the transformation to PickUpPoint.
      /// </remarks>
      public virtual double Yaw { get; set; }

      /// <summary>
      /// Returns a new <see cref="AffineTransform3D"/> for transforming to the PickUpPoint's point.
      /// </summary>
      /// <returns></returns>
      public override AffineTransform3D CreateTransformationMatrixToPickUpPoint() {
        // The rotation is yaw about Z times pitch about Y, so pitch acts on the vector before yaw;
        // the offset is then added as the translation.
        return new AffineTransform3D(Matrix3D.Rotate(Vector3D.ZAxis, this.Yaw) * Matrix3D.Rotate(Vector3D.YAxis, this.Pitch),
                                     new Vector3D(this.OffsetX, this.OffsetY, this.OffsetZ));
      }

      /// <summary>
      /// Returns a new <see cref="AffineTransform3D"/> for transforming from the PickUpPoint's point.
      /// </summary>
      /// <returns></returns>
      public override AffineTransform3D CreateTransformationMatrixFromPickUpPoint() {
        // The inverse rotation undoes the yaw and pitch in reverse order with negated axes, and
        // the negated offset is rotated so it is removed in the rotated frame; this must stay the
        // exact inverse of CreateTransformationMatrixToPickUpPoint.
        Matrix3D rotate = Matrix3D.Rotate(-Vector3D.YAxis, this.Pitch) * Matrix3D.Rotate(-Vector3D.ZAxis, this.Yaw);
        return new AffineTransform3D(rotate, rotate * new Vector3D(-this.OffsetX, -this.OffsetY, -this.OffsetZ));
      }
    }
  }
}
