/*
 * Corrects a recorded IMU trajectory between chained pairs of distant reference points. Each
 * segment's constructor derives a scale factor from rail-edge geometry, a rotation that turns the
 * measured reference direction onto the surveyed one, and an offset. It then optionally refines
 * these until both references match. ApplyCorrections walks the data points in order, switches to
 * the next segment when a point passes the current segment's end timestamp, and changes each point
 * in place. Segments must share reference objects end to start.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Devices.IMU.Processing.WithGnss;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Brimeto.Rw.Core.Devices;
using System.Threading;
using System.Linq;
using System.Globalization;
using Brimeto.Rw.Core.Devices.IMU;

internal sealed class TrackSegment2
{
    /// <summary>
    /// Residual length below which both references count as matched and refinement stops.
    /// </summary>
    internal const double LengthTolerance = 0.1e-3;

    private readonly DistantReferencePoint left;
    private readonly DistantReferencePoint right;
    /// <summary>
    /// Scale factor for this segment; a value of 1 means no stretching.
    /// </summary>
    private readonly double leftStatus;
    private readonly double centerModifiedOdometer;
    /// <summary>
    /// Extra odometer length this segment's scaling adds. Later segments shift their odometers by
    /// this amount.
    /// </summary>
    private readonly double intermediateDistance;
    private readonly Matrix3D rotationMatrix;
    private readonly Point3D offsetPoint;
    private readonly Vector3D offset;

    /// <summary>
    /// Only one segment switch can happen per point, so the data is expected in ascending time
    /// order. Points after the last segment's end still use the last segment. The progress argument
    /// must be non-null because it is reported before the loop.
    /// </summary>
    internal static void ApplyCorrections(IList<TrolleyIMUDataPoint> data, IProgress<int> progress, CancellationToken cancel, params TrackSegment2[] pairHandlers)
    {
        if (pairHandlers == null || pairHandlers.Length == 0)
            throw new ArgumentNullException(ResourceStrings.GetString(288));

        EnsureConnected(pairHandlers);

        int index = 0;
        double luecke = 0;
        var isLastPointPair = index == pairHandlers.Length - 1;
        var pairHandler = pairHandlers[index];
        var nextPositionTimeStamp = pairHandler.right.IMUData.TimeStamp;
        TrolleyIMUDataPoint prevPoint = null;
        var useZTransform = false;
        Plane3D zTransform = Plane3D.Undefined;

        var prevProgress = 0;
        progress.Report(prevProgress);

        for (var i = 0; i < data.Count; i++)
        {
            var imuPoint = data[i];

            if (!isLastPointPair && imuPoint.TimeStamp > nextPositionTimeStamp)
            {
                // Collects the odometer gain of every finished segment so that later odometers
                // continue without a jump.
                luecke += pairHandler.intermediateDistance;
                index += 1;
                isLastPointPair = index == pairHandlers.Length - 1;
                pairHandler = pairHandlers[index];
                nextPositionTimeStamp = pairHandler.right.IMUData.TimeStamp;
                // Builds a plane at the last corrected point, facing its forward direction. When
                // no earlier point exists, the plane is undefined.
                zTransform = prevPoint != null ? new Plane3D(prevPoint.Position, prevPoint.Forward) : Plane3D.Undefined;
                useZTransform = true;
            }

            pairHandler.CalculateNewPoint(imuPoint, luecke);

            // Position der auf die im Vorgänger-Cluster definierte Ebene transformieren, wenn imuPoint nicht in diesem Cluster liegt!
            if (useZTransform)
            {
                // After correction, points lying behind the previous segment's end plane are
                // snapped onto it. Clamping stops at the first point on or ahead of the plane.
                if (zTransform.SignedDistance(imuPoint.Position) < 0)
                    imuPoint.Position = zTransform.Point;
                else
                    useZTransform = false;
            }

            prevPoint = imuPoint;

            // Cancelling leaves earlier points corrected and later ones untouched.
            if (cancel.IsCancellationRequested)
                return;

            // Progress uses i before this point is counted, so it never reaches 100. With 200
            // points, the last report is 99.
            var newProgress = (int)(100d * (i) / ((double)data.Count));
            if (newProgress > prevProgress)
            {
                prevProgress = newProgress;
                progress.Report(prevProgress);
            }
        }
    }

    /// <summary>
    /// The odometer is scaled about the segment start and then shifted by luecke. For example,
    /// scale 1.01, start 100, odometer 150 and luecke 0.5 give 0.5 + 50.5 + 100 = 151. The position
    /// is read before RotateCoordinates and then rotated about offsetPoint, scaled, and shifted by
    /// offset.
    /// </summary>
    private void CalculateNewPoint(TrolleyIMUDataPoint imuPoint, double luecke)
    {
        var scaleFactor = this.leftStatus;
        var baseDifference = this.centerModifiedOdometer;
        var distance = imuPoint.ModifiedOdometer - baseDifference;

        var point = imuPoint.Position;
        imuPoint.ModifiedOdometer = luecke + scaleFactor * distance + baseDifference;
        imuPoint.RotateCoordinates(this.rotationMatrix);
        imuPoint.Position = this.rotationMatrix * (point - this.offsetPoint) * scaleFactor + this.offsetPoint + this.offset;
    }

    /// <summary>
    /// Both references need defined positions, and left must be strictly earlier than right.
    /// </summary>
    public TrackSegment2(DistantReferencePoint left, DistantReferencePoint right)
    {
        this.left = left ?? throw new ArgumentNullException(ResourceStrings.GetString(303));
        this.right = right ?? throw new ArgumentNullException(ResourceStrings.GetString(300));

        if (left.IMUData.Position.IsUndefined || right.IMUData.Position.IsUndefined)
            throw new ArgumentException(ResourceStrings.GetString(305));
        if (left.IMUData.TimeStamp >= right.IMUData.TimeStamp)
            throw new ArgumentException(ResourceStrings.GetString(324));
        
        this.leftStatus = LinearInterpolationOfLeftStatus(left, right, out var offsetPoint, out var referencePoint);
        var mod0 = left.IMUData.ModifiedOdometer;
        var mod1 = right.IMUData.ModifiedOdometer;
        this.centerModifiedOdometer = mod0;
        // For example, scale 1.002, mod0 1000 and mod1 1500 give 0.002 × 500 = 1.0.
        this.intermediateDistance = (this.leftStatus - 1) * (mod1 - mod0);

        var inPlaneVector = new Vector3D(offsetPoint, referencePoint);
        var targetPlaneVector = new Vector3D(left.ReferencePoint, right.ReferencePoint);
        this.rotationMatrix = CalculateRotationMatrix(inPlaneVector, targetPlaneVector); 
        this.offsetPoint = left.IMUData.Position;
        // The offset is computed from the local reference point (the out variable), not from the
        // field assigned just above.
        this.offset = CalculateNewOffset(left, offsetPoint, rotationMatrix);

        // Refinement runs only when at least one inclination value is not NaN.
        if (!(double.IsNaN(left.InclinationValue) && double.IsNaN(right.InclinationValue)))
        {
            int cycle = 0;
            // Each pass, up to 20 in all, applies the current transform to fresh copies and
            // measures the residuals left at both references.
            while (cycle++ < 20)
            {
                var a = left.CloneWithCopiedImuData();
                var b = right.CloneWithCopiedImuData();

                this.CalculateNewPoint(a.IMUData, 0);
                this.CalculateNewPoint(b.IMUData, 0);

                var aErr = a.ResidualErrorAbsolute;
                var bErr = b.ResidualErrorAbsolute;

                if ((aErr.Length() < LengthTolerance) && (bErr.Length() < LengthTolerance))
                    break;

                // The left residual moves the offset. The rotation is then composed with one that
                // turns the residual-bent direction back onto the surveyed direction.
                this.offset = this.offset - aErr;
                var newTarget = -aErr + targetPlaneVector + bErr;
                this.rotationMatrix = this.rotationMatrix * CalculateRotationMatrix(newTarget, targetPlaneVector);
            }
        }
    }

    public DistantReferencePoint StartReference => this.left;

    public DistantReferencePoint EndReference => this.right;

    public double ScaleFactor => this.leftStatus;

    public double StartOdometer => this.centerModifiedOdometer;

    public double ScaledOdometerDelta => this.intermediateDistance;

    public Matrix3D Rotation => this.rotationMatrix;

    public Point3D Origin => this.offsetPoint;

    public Vector3D Offset => this.offset;

    /// <summary>
    /// Returns the scale factor and sets the local reference point pair. A sphere is centered on
    /// the left local reference, with the surveyed reference distance as radius. It is cut with a
    /// line through the right local reference along the rail-edge direction, and the intersection
    /// with the smallest absolute parameter wins. For example, length 100 with a positive parameter
    /// and a distance of 0.2 gives 1.002. A near-zero edge length or no intersection yields 1.
    /// </summary>
    private static double LinearInterpolationOfLeftStatus(DistantReferencePoint left, DistantReferencePoint right, out Point3D offset, out Point3D referencePoint)
    {
        var leftBorder = left.GetIMULeftRailInnerEdge();
        var rightBorder = right.GetIMULeftRailInnerEdge();
        offset = left.GetReferencePointInLocalImuSystem();
        var target = right.GetReferencePointInLocalImuSystem();
        var targetVector = new Vector3D(leftBorder, rightBorder);
        var resultLength = targetVector.Length();
        if (resultLength < 0.001)
        {
            referencePoint = target;
            return 1;
        }

        var referenceRadius = Point3D.Distance(left.ReferencePoint, right.ReferencePoint);
        var sphere = new Sphere3D(offset, referenceRadius);
        var line = new Line3D(target, targetVector);
        var intersections = sphere.Intersect(line);
        var firstIntersection = intersections.OrderBy(i => Math.Abs(i.Item1)).FirstOrDefault();
        if (firstIntersection == null)
        {
            referencePoint = target;
            return 1;
        }

        referencePoint = firstIntersection.Item2;
        var targetOffset = Point3D.Distance(target, referencePoint);

        return (resultLength + (Math.Sign(firstIntersection.Item1) * targetOffset)) / resultLength;
    }

    /// <summary>
    /// Builds a side/forward/up frame for each vector, with Z as the vertical reference. The
    /// product of the target frame and the transposed source frame turns the source forward
    /// direction onto the target forward direction.
    /// </summary>
    private static Matrix3D CalculateRotationMatrix(Vector3D inPlaneVector, Vector3D targetPlaneVector)
    {
        Vector3D is_forward = inPlaneVector.Normalize();
        Vector3D is_side = Vector3D.CrossProduct(is_forward, Vector3D.ZAxis).Normalize();
        Vector3D is_up = Vector3D.CrossProduct(is_side, is_forward).Normalize();

        Matrix3D rotMatIS = new Matrix3D(is_side, is_forward, is_up);

        Vector3D tp_forward = targetPlaneVector.Normalize();
        Vector3D tp_side = Vector3D.CrossProduct(tp_forward, Vector3D.ZAxis).Normalize();
        Vector3D tp_up = Vector3D.CrossProduct(tp_side, tp_forward).Normalize();

        return new Matrix3D(tp_side, tp_forward, tp_up) * rotMatIS.Transpose();
    }

    /// <summary>
    /// Adds the reference's target offset to the shift that rotating about offsetPoint gives the
    /// left IMU position.
    /// </summary>
    private static Vector3D CalculateNewOffset(DistantReferencePoint dr, Point3D offsetPoint, Matrix3D rotationMatrix)
    {
        var offsetReference = dr.GetTargetOffset();
        var offsetCenter = new Vector3D(offsetPoint, dr.IMUData.Position);
        var offsetRotated = (rotationMatrix * offsetCenter) - offsetCenter;
        return offsetReference + offsetRotated;
    }

    /// <summary>
    /// Shows the scale as a percentage and the rotation angle in degrees, formatted with the
    /// invariant culture.
    /// </summary>
    public override string ToString()
    {
        var q = new Quaternion(this.Rotation);
        return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(348), 100 * this.leftStatus, 180 * q.Angle / Math.PI, this.Offset, this.left.Id, this.right.Id);
    }

    /// <summary>
    /// Each segment's end reference must be the very same object as the next segment's start.
    /// </summary>
    private static void EnsureConnected(TrackSegment2[] pairHandlers)
    {
        for (var i = 1; i < pairHandlers.Length; i++)
        {
            var previous = pairHandlers[i - 1];
            var next = pairHandlers[i];

            if (previous == null || next == null)
                throw new ArgumentNullException(ResourceStrings.GetString(138));

            if (!ReferenceEquals(previous.right, next.left))
                throw new InvalidOperationException(previous.right?.ToString() + ResourceStrings.GetString(145) + next.left?.ToString());
        }
    }
}
