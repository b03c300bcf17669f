using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Scanners.Calibration
{
    /// <summary>
    /// Represents the scanner calibration. This instance keeps track of the observed
    /// reference points for the scanner and attempts to find the rotation matrix and
    /// translation that corrects the device so that reference points align.
    /// </summary>
    public class ScannerCalibration
    {
        private readonly ScanGeometry calibratedScanGeometry;  // The device local scangeometry
        private BSplineTrack firstMeasurementTrack;           // The BSplineTrack of the first measurement

        private readonly int deviceId;           // The device for which the calibration is being performed
        private readonly string configName;        // The target device name for which the calibration is being performed
        private readonly ScanGeometry originalScanGeometry;  // The scangeometry of the device

        private readonly Dictionary<string, List<ScannerCalibrationPoint>> calibrationData;   // The collection of calibration points
        private ScannerCalibrationResult status;           // Indicates the result of the calibration
        private Vector3D errorBefore;  // The error before the fix
        private Matrix3D rotation;           // The rotation matrix resulting from the calibration
        private Vector3D systemTranslation;          // The system translation
        private Vector3D errorAfter;   // The error of the fit after adjustment

        /// <summary>
        /// Initializes a new instance of the <see cref="ScannerCalibration"/> class.
        /// </summary>
        /// <param name="scanGeometry">The scangeometry we are to perform the scanner calibration upon</param>
        /// <param name="deviceId">The device ID.</param>
        /// <exception cref="ArgumentNullException">Thrown if the scan geometry is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the device ID does not represent a scanner in the scanGeometry</exception>
        public ScannerCalibration(ScanGeometry scanGeometry, int deviceId)
        {
            if (scanGeometry == null)
                throw new ArgumentNullException("scanGeometry");
            // The device id must exist in the geometry, or the lookup of the config name would
            // fail.
            if (scanGeometry.Devices.All(a => a.DeviceId != deviceId))
                throw new ArgumentOutOfRangeException("deviceId");

            originalScanGeometry = scanGeometry;
            this.deviceId = deviceId;
            configName = scanGeometry[deviceId].ConfigName;

            // The constructor keeps a separate copy so that calibration never changes the geometry
            // passed in, which stays available through ScanGeometry.
            calibratedScanGeometry = scanGeometry.Clone(true);
            calibrationData = new Dictionary<string, List<ScannerCalibrationPoint>>();
            Status = ScannerCalibrationResult.NotCalculated;
            Rotation = Matrix3D.Undefined;
            SystemTranslation = Vector3D.Undefined;
        }

        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <value>
        /// The device identifier.
        /// </value>
        public int DeviceId { get { return deviceId; } }
        public string ConfigName { get { return configName; } }

        /// <summary>
        /// Adds the specified measuremement point. Multiple measurements can be made over one reference point. This
        /// is expected.
        /// </summary>
        /// <param name="measurement">An identifier for the calibration measurement.</param>
        /// <param name="ptno">An identifier for the calibration reference point. This is the reference point.</param>
        /// <param name="refPoint">The reference point.</param>
        /// <param name="track">The full track. We only keep the track for the first measurement.</param>
        /// <param name="scanGeometry">The scangeometry that is during the measurement. It should match that of the track.
        /// Specifically, the scanner device should be on that same track.</param>
        /// <param name="measuredPoint">The measured point.</param>
        public void AddMeasurementPoint(string measurement, string ptno, Point3D refPoint, BSplineTrack track, ScanGeometry scanGeometry, Point3D measuredPoint)
        {
            var scp = new ScannerCalibrationPoint(measurement, ptno, refPoint, track, scanGeometry, DeviceId, measuredPoint);
            
            List<ScannerCalibrationPoint> scpl;
            // Add to the bucket
            if (!CalibrationData.TryGetValue(ptno, out scpl))
                CalibrationData.Add(ptno, scpl = new List<ScannerCalibrationPoint>());
            scpl.Add(scp);
            
            // Only the track from the first measurement is kept; later tracks are ignored for
            // FirstTrackDirection.
            if (firstMeasurementTrack == null)
                firstMeasurementTrack = track;
        }

        /// <summary>
        /// Gets the ScanGeometry as it was at the first observation. This is also the returned ScanGeometry if the calibration was
        /// not possible to calculate, or was unsuccessful
        /// </summary>
        public ScanGeometry ScanGeometry { get { return originalScanGeometry; } }

        /// <summary>Gets the calibration data.</summary>
        /// <value>The calibration data.</value>
        /// <remarks>The key is the reference point Id.</remarks>
        public Dictionary<string, List<ScannerCalibrationPoint>> CalibrationData { get { return calibrationData; } }      //The "key" is the point no

        /// <summary>
        /// Gets the first track direction for reference purposes.
        /// </summary>
        public Vector3D FirstTrackDirection
        {
            get
            {
                var firstTrack = firstMeasurementTrack;
                // Before the first measurement is added, there is no track, so Undefined is
                // returned.
                if (firstTrack == null)
                    return Vector3D.Undefined;
                Vector3D res;
                // The direction is evaluated at the start of the reference spline, at parameter 0.
                firstMeasurementTrack.LocalTrack.ReferenceSpline.EvaluateAtParametric(0, out res);
                return res;
            }
        }

        /// <summary>
        /// Gets the reference point count.
        /// </summary>
        /// <value>
        /// The reference point count.
        /// </value>
        public int ReferencePointCount { get { return CalibrationData.Count; } }

        /// <summary>
        /// Gets a value indicating whether this Scanner Calibration has the same number of
        /// measurements for each calibration point.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is calibration data homogeneous]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCalibrationDataHomogeneous
        {
            get
            {
                if (ReferencePointCount == 0)
                    return false;
                // Homogeneous means every reference point has the same number of measurements, and
                // that number is greater than one. A single measurement per point therefore never
                // counts as homogeneous.
                var res = CalibrationData.Select(a => a.Value.Count).Distinct().ToArray();
                if (res.Length == 1)
                    return res[0] > 1;
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has been calibrated.
        /// Once calibrated, it is fixed for the entire project.
        /// </summary>
        public ScannerCalibrationResult Status { get { return status; } private set { status = value; } }

        public bool IsValid { get { return Status == ScannerCalibrationResult.Valid; } }
        
        /// <summary>
        /// Gets the error before the calibration - this is really an estimate of the scatter in the measurements, and may
        /// depend on the environment more than the equipment
        /// </summary>
        /// <value>
        /// The error before.
        /// </value>
        public Vector3D ErrorBefore { get { return errorBefore; } private set { errorBefore = value; } }

        public Matrix3D Rotation { 
            get { return rotation; } 
            private set
            {
                rotation = value;
            } 
        }

        public Vector3D SystemTranslation
        {
            get { return systemTranslation; }
            private set 
            { 
                systemTranslation = value;
            }
        }
        /// <summary>
        /// Each angle getter decomposes the whole matrix again in XZY order, and the angles are in
        /// radians.
        /// </summary>
        public double RotationX { get { var x = Rotation.EulerAnglesFromRotationMatrixXzy(); return x[0]; } }
        public double RotationY { get { var x = Rotation.EulerAnglesFromRotationMatrixXzy(); return x[1]; } }
        public double RotationZ { get { var x = Rotation.EulerAnglesFromRotationMatrixXzy(); return x[2]; } }

        public Vector3D ErrorAfter { get { return errorAfter; } private set { errorAfter = value; } }

        /// <summary>
        /// Gets a scangeometry calibrated to reduce the error against the reference points.
        /// If the Scanner Calibration is not valid (has not been successfully calculated) then this scangeometry
        /// is the same as the original scangeometry (which is the scangeometry at the first observation) 
        /// </summary>
        /// <value>
        /// The calibrated scan geometry.
        /// </value>
        public ScanGeometry CalibratedScanGeometry { get { return IsValid ? calibratedScanGeometry : ScanGeometry; } }
        public double ErrorBeforeX { get { return ErrorBefore.X; } }
        public double ErrorBeforeY { get { return ErrorBefore.Y; } }
        public double ErrorBeforeZ { get { return ErrorBefore.Z; } }

        public double ErrorAfterX { get { return ErrorAfter.X; } }
        public double ErrorAfterY { get { return ErrorAfter.Y; } }
        public double ErrorAfterZ { get { return ErrorAfter.Z; } }

        public double SystemTranslationX { get { return SystemTranslation.X; } }
        public double SystemTranslationY { get { return SystemTranslation.Y; } }
        public double SystemTranslationZ { get { return SystemTranslation.Z; } }

        private static readonly Matrix3D ReflectZ = new Matrix3D(
                                        1, 0, 0,
                                        0, 1, 0,
                                        0, 0, -1);

        /// <summary>
        /// Try to calculate the alignment fix values.
        /// </summary>
        /// <returns></returns>
        public bool TryCalibrate()
        {
            // calculate the error first
            ErrorBefore = ComputeResidualError(false, false);

            // These values are reset before the checks so that a rejected attempt leaves an
            // identity rotation and zero offset, not results from an earlier successful run.
            Rotation = Matrix3D.Identity;
            SystemTranslation = new Vector3D(0d, 0d, 0d);
            ErrorAfter = default(Vector3D);
            
            // A rotation in 3D needs at least three distinct reference points; repeated
            // measurements of one point do not count.
            if (ReferencePointCount < 3)
            {   // Too few points
                Status = ScannerCalibrationResult.NotEnoughReferencePoints;
                return false;
            }

            if (!IsCalibrationDataHomogeneous)
            {   // Heteregenous point count
                Status = ScannerCalibrationResult.HeteregenousReferencePointCount;
                return false;
            }

            // All measurements of all points are flattened into pairs, each given the same weight.
            // Homogeneous data gives every reference point the same influence on the fit.
            var data = CalibrationData.Values.SelectMany(item => item)
                .Select(a => new PointPair(a.RelativeReferencePoint, a.RelativeMeasuredPoint))
                .ToArray();
            // attempt calibration
            Vector3D rotatedTranslation;
            Rotation = Caclulatev2(data, out rotatedTranslation);
            
            // reverse rotation of translation to get system translation
            SystemTranslation = ScanGeometry.InverseTransform(false, DeviceId).Transformation * rotatedTranslation;

            // Status must be Valid before ErrorAfter is computed and the device is updated, since
            // CalibratedScanGeometry only returns the clone when IsValid is true.
            Status = ScannerCalibrationResult.Valid;
            
            ErrorAfter = ComputeResidualError(true, false);  // after optimization

            // Tranfer the result to the device
            var originalDevice = ScanGeometry[DeviceId];

            // The clone starts from the original device's calibration values before the new fit is
            // applied. Otherwise the result would stack on whatever the clone held from an earlier
            // run of TryCalibrate.
            ScanGeometryDevice device = calibratedScanGeometry[DeviceId];
            device.ScannerCalibrationX = originalDevice.ScannerCalibrationX;
            device.ScannerCalibrationY = originalDevice.ScannerCalibrationY;
            device.ScannerCalibrationZ = originalDevice.ScannerCalibrationZ;
            // This runs after Status has been set to Valid and Rotation and SystemTranslation have
            // been assigned, because it reads them back from this instance.
            calibratedScanGeometry.ApplyScannerCalibrationForDevice(this);

            return true;
        }

        /// <summary>
        /// Enumerates the user selections for custom headings.
        /// </summary>
        public IEnumerable<string> EnumerateUserOrientations(Func<double, string> angleFormatter)
        {
            HashSet<double> headings = new HashSet<double>();
            HashSet<string> tracks = new HashSet<string>();
            foreach(ScannerCalibrationPoint scp in CalibrationData.SelectMany(a => a.Value))
            {
                string trackConfigName;
                // A measurement whose scanner device has a config name is listed by that name.
                // Only when it has none is its heading derived from the scanner angles.
                if ((trackConfigName = scp.Geometry[scp.ScannerDeviceId]
                    .ConfigName) != null)
                {
                    tracks.Add(trackConfigName);
                    continue;
                }
                var sg = scp.Geometry;
                var angz = sg.ScannerMechanicalAngleZ + sg.ScannerIntrinsicAngleZ;
                // The heading is the scanner's mechanical plus intrinsic Z angle, offset by a
                // quarter turn. The set removes duplicate headings.
                headings.Add(angz + Math.PI / 2);
            }

            // Headings are listed first, in descending order, followed by the track names in
            // descending order.
            foreach (double d in headings.OrderByDescending(a => a))
                yield return angleFormatter(d);
            foreach (var t in tracks.OrderByDescending(a => a))
                yield return t;
        }

        public override string ToString()
        {
            if (Status == ScannerCalibrationResult.Valid)
                return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(62227),
                    RotationX * 180d / Math.PI, RotationY * 180d / Math.PI, RotationZ * 180d / Math.PI);

            if (ReferencePointCount == 0)
                return ResourceStrings.GetString(62289);

            if (IsCalibrationDataHomogeneous)
            {
                // When the data is homogeneous, every point has the same count, so the first entry
                // stands for all of them.
                int measurementCount = CalibrationData.First().Value.Count;
                string[] pointIds = CalibrationData.Keys.ToArray();
                return string.Format(ResourceStrings.GetString(62299), ConfigName, measurementCount,
                    string.Join(ResourceStrings.GetString(62330), pointIds));
            }

            var sb = new StringBuilder(ResourceStrings.GetString(62335));
            bool first = true;
            // Points are listed in ascending order of measurement count, so the least-measured
            // points appear first.
            foreach (var entry in CalibrationData.OrderBy(a => a.Value.Count))
            {
                if (!first)
                    sb.Append(ResourceStrings.GetString(62330));
                sb.AppendFormat(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(62081), entry.Key, entry.Value.Count);
                first = false;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Kabsch fit of a rotation and translation that maps measured points onto reference
        /// points. With n pairs the covariance is H = sum(measured * reference^T) / n, built from
        /// points centred on their centroids first. Needs at least three non-collinear pairs
        /// for a unique rotation; TryCalibrate rejects fewer than three reference points before
        /// calling here.
        /// </summary>
        private static Matrix3D Caclulatev2(PointPair[] pts, out Vector3D resultTranslation)
        {                   // http://en.wikipedia.org/wiki/Kabsch_algorithm
            int dim = pts.Length;
            double h11 = 0, h12 = 0, h13 = 0;
            double h21 = 0, h22 = 0, h23 = 0;
            double h31 = 0, h32 = 0, h33 = 0;

            // Centroids of the measured and reference points
            double cmx = 0, cmy = 0, cmz = 0, crx = 0, cry = 0, crz = 0;
            for (int p = 0; p < dim; p++)
            {
                cmx += pts[p].Second.X / dim; cmy += pts[p].Second.Y / dim; cmz += pts[p].Second.Z / dim;
                crx += pts[p].First.X / dim; cry += pts[p].First.Y / dim; crz += pts[p].First.Z / dim;
            }

            // Accumulate the covariance of measured against reference points
            for (int p = 0; p < dim; p++)
            {
                var pt = pts[p];
                Point3D measured = pt.Second;
                Point3D reference = pt.First;
                h11 += measured.X * reference.X / dim;
                h12 += measured.X * reference.Y / dim;
                h13 += measured.X * reference.Z / dim;
                h21 += measured.Y * reference.X / dim;
                h22 += measured.Y * reference.Y / dim;
                h23 += measured.Y * reference.Z / dim;
                h31 += measured.Z * reference.X / dim;
                h32 += measured.Z * reference.Y / dim;
                h33 += measured.Z * reference.Z / dim;
            }

            // Remove the centroid product so the covariance is that of the centred points
            h11 -= cmx * crx; h12 -= cmx * cry; h13 -= cmx * crz;
            h21 -= cmy * crx; h22 -= cmy * cry; h23 -= cmy * crz;
            h31 -= cmz * crx; h32 -= cmz * cry; h33 -= cmz * crz;

            SVD svd = new SVD(new double[][] {   new []{h11, h12, h13},
                                                  new []{h21, h22, h23},
                                                  new []{h31, h32, h33} });
            Matrix3D V = new Matrix3D(svd.V);
            Matrix3D U = new Matrix3D(svd.U);
            Matrix3D Ut = U.Transpose();

            // With H = U * S * V^T, the rotation V * U^T minimises the squared distance from the
            // rotated measured points to the reference points.
            Matrix3D sigma = V * Ut;

            double d = sigma.Determinant();

            // A negative determinant means V * U^T is a reflection, not a rotation. Flipping the
            // sign of the smallest singular direction (third column, since the SVD orders values
            // descending) gives the nearest proper rotation.
            if (d < 0)
                sigma = V * ReflectZ * Ut;

            Point3D avgPt1 = new Point3D(), avgPt2 = new Point3D();
            
            // Compute translation
            for (int p = 0; p < dim; p++)
            {
                PointPair opt = pts[p];
                avgPt1 += opt.Second / (double)dim;
                avgPt2 += opt.First / (double)dim;
            }
            // The translation maps the rotated measured centroid onto the reference centroid. For
            // example, a reference mean of (1,2,3), an identity rotation and a measured mean of
            // (1,2,2.5) give a translation of (0,0,0.5).
            resultTranslation = (Vector3D)(avgPt2 - sigma * avgPt1);
            return sigma;
        }

        /// <summary>
        /// Computes the mean error of the point cloud defined by the measurements against the reference points,
        /// per axis.
        /// </summary>
        /// <param name="optimal">if set to <c>true</c>, the residuals are estimated using the calculated rotation.</param>
        /// <param name="rootMeanSquare">if set to <c>true</c>, the root mean square error is returned; otherwise the mean absolute error.</param>
        internal Vector3D ComputeResidualError(bool optimal, bool rootMeanSquare)
        {
            ScannerCalibrationPoint[] pts = CalibrationData              // Will work on individual point
                                .SelectMany(a => a.Value).ToArray();

            int count = pts.Length;
            // With no measurements, a zero vector is returned rather than dividing by zero.
            if (count == 0)
                return default(Vector3D);

            double errX = 0, errY = 0, errZ = 0;
            foreach (ScannerCalibrationPoint pt in pts)
            {
                // With optimal set, residuals are re-estimated using the fitted Rotation;
                // otherwise they are the raw residuals.
                var res = optimal ? pt.ResidualEstimate(true, Rotation) : pt.Residual(true);
                if (rootMeanSquare)
                {
                    errX += res.X * res.X / count;
                    errY += res.Y * res.Y / count;
                    errZ += res.Z * res.Z / count;
                }
                else
                {
                    errX += Math.Abs(res.X) / count;
                    errY += Math.Abs(res.Y) / count;
                    errZ += Math.Abs(res.Z) / count;
                }
            }

            if (rootMeanSquare)
            {
                // Each running sum is already divided by the count, so the root of the mean square
                // is taken here. For example, residuals of 3 and -3 give sqrt((9+9)/2) = 3.
                errX = errX > 0 ? Math.Sqrt(errX) : 0;
                errY = errY > 0 ? Math.Sqrt(errY) : 0;
                errZ = errZ > 0 ? Math.Sqrt(errZ) : 0;
            }
            return new Vector3D(errX, errY, errZ);
        }
    }
}
