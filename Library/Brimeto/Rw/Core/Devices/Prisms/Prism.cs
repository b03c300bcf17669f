using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Prisms
{
   /// <summary>
   /// Prism mounted on a pick-up point; its centre is the origin of its own frame.
   /// </summary>
   public class Prism : IPickUpee, IDevice
   {
      private PickUpPoint _pickUpPoint;

      public PickUpPoint PickUpPoint
      {
         get => _pickUpPoint;
         set
         {
            // Same two-way link as the other pick-up-point devices.
            if (!ReferenceEquals(_pickUpPoint, value))
            {
               var oldValue = _pickUpPoint;
               _pickUpPoint = null;
               if (oldValue != null)
                  oldValue.PickUpee = null;
               _pickUpPoint = value;
               if (_pickUpPoint != null)
                  _pickUpPoint.PickUpee = this;
            }
         }
      }

      /// <summary>
      /// Transformation from the prism centre's frame to the origin. Throws if PickUpPoint is null.
      /// </summary>
      public AffineTransform3D CreateTransformationMatrixToOrigin() => PickUpPoint.CreateTransformationMatrixToOrigin();

      /// <summary>
      /// Transformation from the origin to the prism centre's frame. Throws if PickUpPoint is null.
      /// </summary>
      public AffineTransform3D CreateTransformationMatrixFromOrigin() => PickUpPoint.CreateTransformationMatrixFromOrigin();

      /// <summary>
      /// Position of the prism centre relative to the origin.
      /// </summary>
      public Vector3D CalculateToOrigin() => (Vector3D)(CreateTransformationMatrixToOrigin() * new Point3D(0, 0, 0));
   }
}
