/*
 * Track geometry at one location: spline parameter and local station, rail and center points,
 * inclination, gauge and cant values, bearing and gradient, reference rails and local direction
 * vectors, plus transforms of lateral and height offsets into 3D and cant, axis and elevation
 * queries.
 */
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track
{
   public interface ILocalTrackInfo
   {
      double ParametricSplineLocation { get; }
      double LocalStation { get; }
      Point3D LeftRailAtInnerEdge { get; }
      Point3D LeftRailAtMidOfRailHead { get; }
      Point3D TrackCenter { get; }
      Point3D RightRailAtInnerEdge { get; }
      Point3D RightRailAtMidOfRailHead { get; }
      double Inclination { get; }
      double Gauge { get; }
      GaugeExtensionDetails GaugeExtension { get; }
      double ReferenceGauge { get; }
      double CantBase { get; }
      double BearingAngle { get; }
      double GradientAngle { get; }
      Side HeightReferenceRail { get; }
      Side PositionReferenceRail { get; }
      Vector3D DirectionRight { get; }
      Vector3D DirectionForward { get; }
      Vector3D DirectionUpwards { get; }

      /// <summary>
      /// The two boolean flags choose whether offsets are taken perpendicular to the gradient and
      /// to the cant; TransformPoint starts from a given reference, the others from the 3D axis or
      /// the center.
      /// </summary>
      Point3D TransformPoint(Point3D reference, double lateral, double height, bool perpendicularToGradient, bool perpendicularToCant);
      Point3D TransformPointFromAxis3D(double lateral, double height, bool perpendicularToGradient, bool perpendicularToCant);
      Point3D TransformPointFromCenter(double lateral, double height, bool perpendicularToGradient, bool perpendicularToCant);
      double GetCant(DesignTrackType trackType);
      double GetSignedCant();
      double GetCant();
      double GetCantOffset();
      CantDetails GetCantDetails();
      /// <summary>
      /// Virtual variants compute with the given reference rails instead of the ones stored for
      /// this location.
      /// </summary>
      double GetCantVirtual(Side virtualHeightReferenceRail);
      Point3D GetTrackAxis(DesignTrackType trackType);
      Point3D GetTrackAxis3D();
      Point3D GetTrackAxisDbStd();
      Point3D GetTrackAxisVirtual(Side virtualPositionReferenceRail, Side virtualHeightReferenceRail, bool elevationFromGradient);
      double GetElevationOnGradient(bool ignoreCantOffset = true);
      double GetElevationOnGradientVirtual(Side virtualHeightReferenceRail, bool ignoreCantOffset);
   }
}
