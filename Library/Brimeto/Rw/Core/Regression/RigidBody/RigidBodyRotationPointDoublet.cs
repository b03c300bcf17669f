using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Regression.RigidBody
{
    /// <summary>
    /// A source point, the target point it should be carried to, and the weight of the pair in a
    /// <see cref="RigidBodyRegression"/>; the weight may be adjusted by the regression.
    /// </summary>
    public class RigidBodyRotationPointDoublet
    {
        public RigidBodyRotationPointDoublet(double weight, Point3D sourcePoint, Point3D targetPoint)
        {
            Weight = weight;
            SourcePoint = sourcePoint;
            TargetPoint = targetPoint;
        }

        public Point3D SourcePoint { get; }
        public Point3D TargetPoint { get; }
        public double Weight { get; set; }
    }
}
