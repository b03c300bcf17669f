/*
 * Estimates the rotation, scale and translation that carry rail edge positions in the IMU frame
 * onto world positions of distant reference points. Two points are solved by matching the single
 * direction between them. Three or more go through a least-squares fit that uses either the left
 * inner edges alone or the inner edges of both rails. Both fit variants center the points on their
 * centroids, lay the offsets out as 3×n matrices and pass them to a shared SVD step that returns
 * rotation and scale. Translation is then derived from the centroids.
 */
using System;
using System.Linq;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Calculations;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;

internal static class RailAlignmentSolver
{
    public static void Align(DistantReferencePoint[] points, out Matrix3D rotation, out double scale,
        out Vector3D translation)
    {
        AlignWithLeveling(points, null, out rotation, out scale, out translation);
    }

    /// <summary>
    /// Only arrays of exactly two points are solved here, and any other length throws
    /// ArgumentException, even counts the SVD solvers could take.
    /// </summary>
    public static void AlignWithLeveling(DistantReferencePoint[] points, LevelingData data, out Matrix3D rotation,
        out double scale, out Vector3D translation)
    {
        if (points.Length == 2)
        {
            TwoPointImplementation(points[0], points[1], out rotation, out scale, out translation);
        }
        else
        {
            throw new ArgumentException("Predict must have at least one value");
        }
    }

    /// <summary>
    /// Rotation maps the IMU direction from p0 to p1 onto the matching world direction, and scale
    /// is the ratio of their lengths. For example, a world length of 10.02 over an IMU length of
    /// 10.00 gives 1.002.
    /// </summary>
    private static void TwoPointImplementation(DistantReferencePoint p0, DistantReferencePoint p1,
        out Matrix3D rotation, out double scale, out Vector3D translation)
    {
        var world = p0.GetWorldLeftRailInnerEdge();
        var world1 = p1.GetWorldLeftRailInnerEdge();
        var vector2 = new Vector3D(world, world1);

        var imu = p0.GetIMULeftRailInnerEdge();
        var imu1 = p1.GetIMULeftRailInnerEdge();
        var vector = new Vector3D(imu, imu1);
        var dist = vector.Length();

        rotation = RailAlignmentSolver.BuildRotationMatrix(vector, vector2);
        // When the two IMU points coincide the length is zero, so scale falls back to 1 instead of
        // dividing by zero.
        scale = dist > 0 ? vector2.Length() / dist : 1;
        translation = p0.GetTargetOffset();
    }

    /// <summary>
    /// For each vector this builds a normalized frame of forward, side (forward × Z) and up (side ×
    /// forward). It then multiplies the target frame by the transposed source frame, so the source
    /// frame's axes are carried onto the target's. Up always stays in the plane of forward and Z,
    /// so no roll about the forward axis is estimated. A vector parallel to Z has a zero cross
    /// product with Z and gives no usable side axis.
    /// </summary>
    internal static Matrix3D BuildRotationMatrix(Vector3D from, Vector3D to)
    {
        var fromForward = from.Normalize();
        var fromSide = Vector3D.CrossProduct(fromForward, Vector3D.ZAxis).Normalize();
        var fromUp = Vector3D.CrossProduct(fromSide, fromForward).Normalize();
        var source = new Matrix3D(fromSide, fromForward, fromUp);

        var toForward = to.Normalize();
        var toSide = Vector3D.CrossProduct(toForward, Vector3D.ZAxis).Normalize();
        var toUp = Vector3D.CrossProduct(toSide, toForward).Normalize();

        return new Matrix3D(toSide, toForward, toUp) * source.Transpose();
    }

    /// <summary>
    /// Fits the left inner edges only and needs at least three points, since two points leave the
    /// rotation about the line joining them undetermined.
    /// </summary>
    public static void SolveLeftRailSvd(DistantReferencePoint[] points, out Matrix3D rotation, out double scale,
        out Vector3D translation)
    {
        var count = points.Length;
        if (count <= 2)
            throw new ArgumentException(ResourceStrings.GetString(64996) + count.ToString());

        var imuCentroid = new Point3D(0, 0, 0);
        var worldCentroid = new Point3D(0, 0, 0);
        for (var i = 0; i < count; i++)
        {
            imuCentroid += points[i].GetIMULeftRailInnerEdge();
            worldCentroid += points[i].GetWorldLeftRailInnerEdge();
        }

        imuCentroid /= count;
        worldCentroid /= count;

        // Column i holds point i's offset from its centroid. squaredSum adds up only the IMU
        // offsets, because the scale formula divides by the spread of the IMU points.
        var imuOffsets = new double[3, count];
        var worldOffsets = new double[3, count];
        var squaredSum = 0.0;
        for (var i = 0; i < count; i++)
        {
            var imuOffset = new Vector3D(imuCentroid, points[i].GetIMULeftRailInnerEdge());
            var worldOffset = new Vector3D(worldCentroid, points[i].GetWorldLeftRailInnerEdge());
            imuOffsets[0, i] = imuOffset.X;
            imuOffsets[1, i] = imuOffset.Y;
            imuOffsets[2, i] = imuOffset.Z;
            squaredSum += imuOffset.SquaredLength();
            worldOffsets[0, i] = worldOffset.X;
            worldOffsets[1, i] = worldOffset.Y;
            worldOffsets[2, i] = worldOffset.Z;
        }

        SolveFromOffsets(imuOffsets, worldOffsets, squaredSum, out rotation, out scale);
        // Translation is formed from the scaled, rotated offset of the IMU centroid and from the
        // world centroid, both taken relative to the first point's IMU left edge.
        translation = new Vector3D(scale * rotation * (imuCentroid - points[0].GetIMULeftRailInnerEdge()),
            worldCentroid - points[0].GetIMULeftRailInnerEdge());
    }

    /// <summary>
    /// Runs the same fit as the left-rail version but pools both rails. Each point gives two
    /// samples, so the centroids divide by 2 × count.
    /// </summary>
    public static void SolveBothRailsSvd(DistantReferencePoint[] points, out Matrix3D rotation, out double scale,
        out Vector3D translation)
    {
        var count = points.Length;
        if (count <= 2)
            throw new ArgumentException(ResourceStrings.GetString(64773) + count.ToString());

        var imuCentroid = new Point3D(0, 0, 0);
        var worldCentroid = new Point3D(0, 0, 0);
        for (var i = 0; i < count; i++)
        {
            var imuLeft = points[i].GetIMULeftRailInnerEdge();
            var worldLeft = points[i].GetWorldLeftRailInnerEdge();
            var imuRight = points[i].GetIMURightRailInnerEdge();
            var worldRight = points[i].GetWorldRightRailInnerEdge();
            imuCentroid += imuLeft + imuRight;
            worldCentroid += worldLeft + worldRight;
        }

        imuCentroid /= 2 * count;
        worldCentroid /= 2 * count;

        // Left edges fill columns 0 to count-1 and right edges fill columns count to 2·count-1.
        // With 3 points, the right edge of point 1 sits in column 4.
        var imuOffsets = new double[3, 2 * count];
        var worldOffsets = new double[3, 2 * count];
        var squaredSum = 0.0;
        for (var i = 0; i < count; i++)
        {
            var imuLeft = new Vector3D(imuCentroid, points[i].GetIMULeftRailInnerEdge());
            var worldLeft = new Vector3D(worldCentroid, points[i].GetWorldLeftRailInnerEdge());
            var imuRight = new Vector3D(imuCentroid, points[i].GetIMURightRailInnerEdge());
            var worldRight = new Vector3D(worldCentroid, points[i].GetWorldRightRailInnerEdge());
            imuOffsets[0, i] = imuLeft.X;
            imuOffsets[0, i + count] = imuRight.X;
            imuOffsets[1, i] = imuLeft.Y;
            imuOffsets[1, i + count] = imuRight.Y;
            imuOffsets[2, i] = imuLeft.Z;
            imuOffsets[2, i + count] = imuRight.Z;
            squaredSum += imuLeft.SquaredLength() + imuRight.SquaredLength();
            worldOffsets[0, i] = worldLeft.X;
            worldOffsets[0, i + count] = worldRight.X;
            worldOffsets[1, i] = worldLeft.Y;
            worldOffsets[1, i + count] = worldRight.Y;
            worldOffsets[2, i] = worldLeft.Z;
            worldOffsets[2, i + count] = worldRight.Z;
        }

        SolveFromOffsets(imuOffsets, worldOffsets, squaredSum, out rotation, out scale);
        translation = new Vector3D(scale * rotation * (imuCentroid - points[0].GetIMULeftRailInnerEdge()),
            worldCentroid - points[0].GetIMULeftRailInnerEdge());
    }

    /// <summary>
    /// Forms the 3×3 cross-covariance of the IMU and world offsets and decomposes it as U·W·Vᵀ. The
    /// correction matrix is the identity with its last diagonal entry set to the determinant of
    /// U·Vᵀ. A reflection is therefore flipped into a proper rotation V·D·Uᵀ.
    /// </summary>
    private static void SolveFromOffsets(double[,] imuOffsets, double[,] worldOffsets, double squaredSum,
        out Matrix3D rotation, out double scale)
    {
        var svd = new SVD((new Matrix(imuOffsets) * new Matrix(worldOffsets).Transpose()).ToArray());
        var u = new Matrix(svd.U);
        var v = new Matrix(svd.V);
        var correction = Matrix.Identity(v.Columns, u.Columns);
        correction[2, 2] = (u * v.Transpose()).ToMatrix3D().Determinant();

        rotation = (v * correction * u.Transpose()).ToMatrix3D();
        // Scale is the trace of W·D divided by the IMU spread. For example, singular values 4, 3
        // and 1 with determinant −1 and squaredSum 8 give (4 + 3 − 1) / 8 = 0.75.
        scale = 1d / squaredSum * (Matrix.Diagonal(svd.W) * correction).Trace();
    }
}
