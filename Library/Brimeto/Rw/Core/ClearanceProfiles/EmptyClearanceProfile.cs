/*
 * A shared null-object clearance profile with no points or segments: no point is inside, every
 * point is infinitely far away, and the bounding box ignores the track.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.Core.ClearanceProfiles
{
    /// <summary>
    /// A clearance profile that has no intersection with any object.
    /// </summary>
    public class EmptyClearanceProfile : IClearanceProfile
    {
        /// <summary>
        /// A shared instance of the empty clearance profile
        /// </summary>
        public static EmptyClearanceProfile Instance => instance;

        private readonly double[][] vertices;
        private readonly double[][] flattened;
        private readonly Bounds2D bounds;
        private readonly string filename;
        private readonly string name;
        private readonly int windingNumber;

        /// <summary>
        /// Private so Instance, set from the static field at the end of the class, is the only
        /// object.
        /// </summary>
        private EmptyClearanceProfile()
        {
            vertices = new double[0][];
            // Reads Points after vertices is set, so both properties return the same empty array.
            flattened = Points;
            bounds = new Bounds2D(0, 0, 0, 0);
            filename = string.Empty;
            // Name is fixed rather than derived from the empty filename.
            name = "Empty";
            windingNumber = 0;
        }

        public double[][] Points => vertices;

        public double[][] Linearized => flattened;

        public Bounds2D Bounds => bounds;

        public string Filename => filename;

        public string Name => name;

        public int TotalWindingNumber => windingNumber;


        public bool IsPointInside(double x, double y, double localChainage)
        {
            return false;
        }

        public OrientedBoundingBox3D ComputeOientedBoundingBoxAlongTrack(
            BSplineTrack track, 
            ILocalTrackInfo from, 
            ILocalTrackInfo to, 
            double tolerance)
        {
            // A fixed 0.2-unit cube around (0, 0, 1) along the X axis; track, positions and
            // tolerance are not used.
            Point3D[] bounds = new Point3D[]
            {
                new Point3D(-0.1, -0.1, 0.9),
                new Point3D(0.1, 0.1, 1.1)
            };
            return new OrientedBoundingBox3D(
                Vector3D.XAxis, 
                bounds);
        }

        public double ComputeDistanceToProfile(double x, double y, double localChainage)
        {
            // Infinity puts every point beyond any finite distance threshold.
            return double.PositiveInfinity;
        }
        
        public IEnumerable<ISegment2D> GetStaticSegments()
        {
            yield break;
        }

        public override string ToString()
        {
            return Name;
        }

        private static readonly EmptyClearanceProfile instance = new EmptyClearanceProfile();
    }
}
