/*
 * Total station device that converts points between its own frame, its pick-up point and an origin
 * frame in both directions, and holds weather and PPM correction constants.
 */
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Totalstations
{
   public interface ITotalstation : IPickUpee, IDevice
   {
      /// <summary>
      /// Each conversion comes in four overloads: from a Measurement or a Point3D, with or without
      /// an explicit Prism.
      /// </summary>
      Point3D CalculateToPickUpPoint(Measurement measurement);
      Point3D CalculateToPickUpPoint(Point3D point);
      Point3D CalculateToPickUpPoint(Measurement measurement, Prism prism);
      Point3D CalculateToPickUpPoint(Point3D point, Prism prism);
      Point3D CalculateFromPickUpPoint(Measurement measurement);
      Point3D CalculateFromPickUpPoint(Point3D point);
      Point3D CalculateFromPickUpPoint(Measurement measurement, Prism prism);
      Point3D CalculateFromPickUpPoint(Point3D point, Prism prism);
      Point3D CalculateToOrigin(Measurement measurement);
      Point3D CalculateToOrigin(Point3D point);
      Point3D CalculateToOrigin(Measurement measurement, Prism prism);
      Point3D CalculateToOrigin(Point3D point, Prism prism);
      Point3D CalculateFromOrigin(Measurement measurement);
      Point3D CalculateFromOrigin(Point3D point);
      Point3D CalculateFromOrigin(Measurement measurement, Prism prism);
      Point3D CalculateFromOrigin(Point3D point, Prism prism);
      /// <summary>
      /// Return the same four conversions as affine transforms, so a caller can compose or reuse
      /// them instead of converting point by point.
      /// </summary>
      AffineTransform3D CreateTransformationMatrixToPickUpPoint();
      AffineTransform3D CreateTransformationMatrixFromPickUpPoint();
      AffineTransform3D CreateTransformationMatrixToOrigin();
      AffineTransform3D CreateTransformationMatrixFromOrigin();

      /// <summary>
      /// Atmospheric inputs held by the device, both settable.
      /// </summary>
      Weather Weather { get; set; }
      PPMCorrectionConstants PPMCorrectionConstants { get; set; }
   }
}
