/*
 * Builds a B-spline through the given coordinates and a projection onto that spline. The raw
 * points and the feature code are kept alongside them. The spline, the projection and the stored
 * points are fixed at construction; only the reference track name can be reassigned later.
 */
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.VectorMath;


namespace Brimeto.Rw.Core.Track.Lines
{
    public class ShapeTracingLine : ILine
    {
        private string referenceTrackName;
        private readonly string freatureCode;
        private readonly Point3D[] coordinates;
        private readonly BSpline line;
        private readonly BSplineProjection projection;

        public string ReferenceTrackName { get => this.referenceTrackName; set => this.referenceTrackName = value; }
        public string FreatureCode => this.freatureCode;
        public Point3D[] Coordinates => this.coordinates;
        public BSpline Line => this.line;
        public BSplineProjection Projection => this.projection;

        public ShapeTracingLine(Point3D[] coordinates, string featureCode, string trackName)
        {
            this.coordinates = coordinates;
            // The spline and Coordinates are both built from the caller's array, which is stored
            // as given rather than copied here.
            this.line = new BSpline(coordinates);
            this.freatureCode = featureCode;
            this.ReferenceTrackName = trackName;
            if (Line != null)
                this.projection = BSplineProjection.CreateProjection(Line, true);
        }
    }
}
