using System;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Profilers
{
   /// <summary>
   /// Rotating laser profiler. A reading is a distance and the angle theta about the profiler's
   /// y-axis (along the track), measured from its z-axis, so it lies in the profiler's x-z plane.
   /// </summary>
   public class CYLENIXProfiler20 : IProfiler
   {
      private PickUpPoint _pickUpPoint;

      public CYLENIXProfiler20(string name, Version version)
      {
         Name = name;
         Version = version;
      }

      public string Name { get; }
      public Version Version { get; }

      public PickUpPoint PickUpPoint
      {
         get => _pickUpPoint;
         set
         {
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
      /// The reading in the profiler's own frame.
      /// </summary>
      public static Point3D CalculateLocal(double distanceInMeter, Angle theta) => new SphericalPoint(distanceInMeter, Angle.Zero, theta);

      /// <summary>
      /// The reading carried through the profiler's pick-up point chain to the origin.
      /// </summary>
      public Point3D CalculateToOrigin(double distanceInMeter, Angle theta)
      {
         return PickUpPoint.CreateTransformationMatrixToOrigin() * CalculateLocal(distanceInMeter, theta);
      }

      /// <summary>
      /// The reading of a profiler mounted at a prism: its pick-up point offsets are taken
      /// relative to the prism centre, whose own chain leads to the origin.
      /// </summary>
      public Point3D CalculateToOrigin(double distanceInMeter, Angle theta, Prism prism)
      {
         return prism.CreateTransformationMatrixToOrigin() * PickUpPoint.CreateTransformationMatrixToPickUpPoint() * CalculateLocal(distanceInMeter, theta);
      }
   }
}
