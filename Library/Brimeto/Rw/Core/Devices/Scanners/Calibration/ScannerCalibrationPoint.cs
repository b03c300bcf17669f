/*
 * Models one scanner calibration point: a surveyed reference point and the point the scanner
 * measured for it, both re-expressed relative to the local track. The constructor projects the
 * reference point onto the track plane for this scanner's device. Both points are then written as
 * components along the track frame at that projection (trolley system) and mapped by the scan
 * geometry's forward transform matrix. Residual compares the stored points, while ResidualEstimate
 * first applies a candidate rotation to the measured point.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Devices.Scanners.Calibration
{
    public class ScannerCalibrationPoint
    {
        readonly Point3D refPoint;
        readonly Point3D measuredPoint;
        readonly int scannerDeviceId;
        readonly string measurement;
        readonly string id;
        /// <summary>
        /// Assigned once, during construction, to the projection result of the reference point.
        /// </summary>
        ILocalTrackPlaneProjectionResult trackInfo;
        readonly BSplineTrack track;
        readonly ScanGeometry scanGeometry;
        /// <summary>
        /// Components are (up, left, forward) offsets from the projected plane point; the two
        /// fields below hold the same points after the forward transform matrix.
        /// </summary>
        Point3D relativeReferencePointTrolleySystem;
        Point3D relativeMeasuredPointTrolleySystem;
        Point3D relativeReferencePoint;
        Point3D relativeMeasuredPoint;

        public ScannerCalibrationPoint(
            string measurement,
            string id,
            Point3D refPoint,
            BSplineTrack track,
            ScanGeometry scanGeometry,
            int deviceId,
            Point3D measuredPoint
            )
        {
            this.measurement = measurement;
            this.id = id;
            this.refPoint = refPoint;
            this.track = track;
            this.scanGeometry = scanGeometry;
            this.scannerDeviceId = deviceId;
            this.measuredPoint = measuredPoint;

            // Fills TrackInfo and all four relative points; if the projection fails it throws, so
            // a constructed instance always has them set.
            ComputeRelativeNaturalGeoloc();
        }

        public int ScannerDeviceId
        {
            get { return scannerDeviceId; }
        }

        public string Measurement
        {
            get { return measurement; }
        }

        public string Id
        {
            get { return id; }
        }

        public ILocalTrackPlaneProjectionResult TrackInfo
        {
            get { return trackInfo; }
            private set { trackInfo = value; }
        }

        internal BSplineTrack SplineTrack
        {
            get { return track; }
        }

        internal ScanGeometry Geometry
        {
            get { return scanGeometry; }
        }

        public Point3D RelativeReferencePointTrolleySystem
        {
            get { return relativeReferencePointTrolleySystem; }
            private set { relativeReferencePointTrolleySystem = value; }
        }

        public Point3D RelativeMeasuredPointTrolleySystem
        {
            get { return relativeMeasuredPointTrolleySystem; }
            private set { relativeMeasuredPointTrolleySystem = value; }
        }

        public Point3D RelativeReferencePoint
        {
            get { return relativeReferencePoint; }
            private set { relativeReferencePoint = value; }
        }

        public Point3D RelativeMeasuredPoint
        {
            get { return relativeMeasuredPoint; }
            private set { relativeMeasuredPoint = value; }
        }

        public Vector3D Residual(
            bool trolleySystem
            )
        {
            // Points from reference to measured point in the chosen frame, e.g. reference (0,0,0)
            // and measured (0.01,0,0) in the trolley system gives 0.01 along the up axis.
            return trolleySystem ?
                    new Vector3D(RelativeReferencePointTrolleySystem, RelativeMeasuredPointTrolleySystem) :
                    new Vector3D(RelativeReferencePoint, RelativeMeasuredPoint)
                ;
        }

        public Vector3D ResidualEstimate(
            bool trolleySystem,
            Matrix3D calibrationRotation
            )
        {
            // The candidate rotation acts only on the measured point and in the transformed frame,
            // before any mapping back to the trolley system.
            var rp = RelativeReferencePoint;
            var mp = calibrationRotation * RelativeMeasuredPoint;
            if (trolleySystem)
            {
                // Passing true selects the scan geometry's inverse transform matrix, which carries
                // both rotated points back toward trolley-system axes.
                Matrix3D matrix = computeSWAToLWT(true);
                rp = matrix * rp;
                mp = matrix * mp;
            }
            return new Vector3D(rp, mp);
        }

        public override string ToString()
        {
            Vector3D residual = Residual(true);
            // Length of the transformed reference offset, measured from the projected plane point
            // that serves as the origin.
            double distToAxis = Point3D.Distance(RelativeReferencePoint, new Point3D(0, 0, 0));
            return string.Format(ResourceStrings.GetString(62093), Id, residual, distToAxis);
        }

        private void ComputeRelativeNaturalGeoloc()
        {
            Plane3D scannerTrolleyPlane = scanGeometry.ComputeRelativeScannerPlane(scannerDeviceId);
            // The projection uses the left side and the scanner plane derived from this device id;
            // failure raises an error naming this point's Id.
            if (!new LocalTrackPlaneProjection(track.LocalTrack, scannerTrolleyPlane, Side.Left).TryProject(refPoint, out ILocalTrackPlaneProjectionResult refLocalTrack))
                throw new InvalidOperationException(string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(62135), Id));
            TrackInfo = refLocalTrack;

            // Both points use this same plane point as origin, so their difference equals the raw
            // measured-minus-reference offset in track axes.
            Point3D refPlanePoint = refLocalTrack.Plane.Point;
            RelativeReferencePointTrolleySystem = computeRelativePointInTrolleySystem(refPoint, refLocalTrack, refPlanePoint);
            RelativeMeasuredPointTrolleySystem = computeRelativePointInTrolleySystem(measuredPoint, refLocalTrack, refPlanePoint);

            // Only the matrix part of the affine transform is used, so any translation is dropped
            // and only the offsets are rotated.
            Matrix3D srcToAuto = computeSWAToLWT(false);
            RelativeReferencePoint = srcToAuto * RelativeReferencePointTrolleySystem;
            RelativeMeasuredPoint = srcToAuto * RelativeMeasuredPointTrolleySystem;
        }

        private Matrix3D computeSWAToLWT(
            bool reverse
            )
        {
            if (reverse)
            {
                // Both branches pass false to the scan geometry and differ only in forward versus
                // inverse direction.
                AffineTransform3D rot = scanGeometry.InverseTransform(false, ScannerDeviceId);
                return rot.Transformation;
            }
            else
            {
                AffineTransform3D rot = scanGeometry.ForwardTransform(false, ScannerDeviceId);
                return rot.Transformation;
            }
        }

        private static Point3D computeRelativePointInTrolleySystem(
            Point3D point,
            ILocalTrackInfo refLocalTrack,
            Point3D refPlanePoint
            )
        {
            Vector3D directionForward = refLocalTrack.DirectionForward;
            Vector3D directionLeft;
            Vector3D directionUp;
            // The out arguments overwrite directionForward, so the frame used below accounts for
            // the track inclination.
            TrackGeometryBase.BuildTrackFrame(directionForward, true, true, refLocalTrack.Inclination, out directionUp, out directionLeft, out directionForward);
            Vector3D other = new Vector3D(refPlanePoint, point);
            // Each component is a dot product with one frame axis; a point 0.5 up and 2 to the
            // left of the origin gives (0.5, 2, 0).
            var relaPoint = new Point3D(directionUp.DotProduct(other), directionLeft.DotProduct(other), directionForward.DotProduct(other));
            return relaPoint;
        }
    }
}
