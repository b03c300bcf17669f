/*
 * Trolley device contract: reference settings per movement and chainage direction, current
 * position, direction and track geometry values, and conversions between the origin frame and a
 * frame chosen by abscissa, ordinate and coordinate system.
 */
using System;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Trolleys
{
   public interface ITrolley : IPickUper, IDevice
   {
      string Name { get; }
      Version Version { get; }
      /// <summary>
      /// Chainage direction, plus fixed, height and position reference sides, each given separately
      /// for movement and for chainage.
      /// </summary>
      Direction Chainage { get; set; }
      Side FixedSideMovement { get; set; }
      Side FixedSideChainage { get; set; }
      Side HeightReferenceMovement { get; set; }
      Side HeightReferenceChainage { get; set; }
      Side PositionReferenceMovement { get; set; }
      Side PositionReferenceChainage { get; set; }
      /// <summary>
      /// Read-only values of the current pose; Superelevation is read-only too, while cant base,
      /// gauges, inclination and gradient are settable.
      /// </summary>
      Point3D TotalPosition { get; }
      Vector3D DirectionVector { get; }
      double North { get; }
      double East { get; }
      double Elevation { get; }
      double CantBase { get; set; }
      double ReferenceGauge { get; set; }
      double GaugeValue { get; set; }
      Angle InclinationValue { get; set; }
      Angle GradientValue { get; set; }
      double Superelevation { get; }

      /// <summary>
      /// Matrix and point conversions share one frame selection: an abscissa for the lateral
      /// reference, an ordinate for the height reference, and a coordinate system.
      /// </summary>
      AffineTransform3D CreateTransformationMatrixFromOrigin(Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem);
      AffineTransform3D CreateTransformationMatrixToOrigin(Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem);
      Point3D ConvertFromOrigin(Point3D point, Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem);
      Point3D ConvertToOrigin(Point3D point, Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem);
      /// <summary>
      /// Finds the pick-up point that belongs to the given device.
      /// </summary>
      PickUpPoint FindPupByDevice(IDevice device);
   }
}
