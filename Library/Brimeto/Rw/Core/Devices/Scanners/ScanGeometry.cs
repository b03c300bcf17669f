namespace Brimeto.Rw.Core.Devices.Scanners
{
    using System;
    using System.Linq;
    using Brimeto.Rw.Core.Devices.Scanners.Calibration;
    using Brimeto.Rw.Core.VectorMath;
    using Brimeto.Rw.Core.VectorMath.Geometry;

    /// <summary>
    /// Geometry of the scanners on a trolley: the trolley nodes (fixed rail, centre), the tower on
    /// one of them and the scanner devices on the tower.
    /// The trolley frame has its origin at the fixed rail (inner edge, track top); x is crosswise
    /// (q), y lengthwise (s), z up (h). A device pose is tower node + tower offsets + mast, then the
    /// device offsets turned with the tower, and the rotation tower · device (z·y·x) · calibration
    /// (x·z·y).
    /// </summary>
    public sealed class ScanGeometry
    {
        /// <summary>
        /// Trolley node that carries the tower.
        /// </summary>
        public enum TowerPosition
        {
            Undefined = 0,
            Center = 1,
            Fixed = 2,
            Delta = 3,
        }

        /// <summary>
        /// Offset of the delta pick-up point of the trolley.
        /// </summary>
        private static readonly Vector3D DeltaNode = new Vector3D(0.080, -0.092, 0.1137);

        public ScanGeometry(ScanGeometryDevice[] devices)
        {
            Devices = devices;
            ScanDirection = Direction.NotSet;
            ScannerIntrinsicCalibrationZ = double.NaN;
        }

        public ScanGeometryDevice[] Devices { get; set; }

        /// <summary>
        /// All known mountings, to choose from by device id and name.
        /// </summary>
        public ScanGeometryDevice[] Configurations { get; set; }

        public ScanGeometryDevice this[int deviceId]
        {
            get { return Devices.Single(d => d.DeviceId == deviceId); }
        }

        public int NumberOfDevices => Devices?.Length ?? 0;

        public DateTime FileCreationDate { get; set; }
        public int StoredHashCode { get; set; }

        public TowerPosition TowerPositionOnTrolley { get; set; }
        public double TowerDq { get; set; }
        public double TowerDs { get; set; }
        public double TowerDh { get; set; }
        /// <summary>Tilt of the mast about the lengthwise axis, radians.</summary>
        public double TowerJointAngle { get; set; }
        /// <summary>Turn of the tower about the vertical axis, radians.</summary>
        public double TowerHorizontalRotationAngle { get; set; }
        /// <summary>Length of the mast above the joint, metres.</summary>
        public double TowerJointLength { get; set; }

        public string TrolleySerialNo { get; set; }
        public string TrolleyFirmwareVersion { get; set; }
        public double TrolleyFixedDq { get; set; }
        public double TrolleyFixedDs { get; set; }
        public double TrolleyFixedDh { get; set; }
        public double TrolleyGaugeAdapterDq { get; set; }
        public double TrolleyCenterDq { get; set; }
        public double TrolleyCenterDs { get; set; }
        public double TrolleyCenterDh { get; set; }

        public string ScanName { get; set; }
        public string ScanMode { get; set; }
        public string ScanQuality { get; set; }
        public Direction ScanDirection { get; set; }
        public double ScannerMechanicalAngleZ { get; set; }
        public double ScannerIntrinsicAngleZ { get; set; }
        /// <summary>NaN when not set.</summary>
        public double ScannerIntrinsicCalibrationZ { get; set; }

        /// <summary>
        /// Position of the tower node on the trolley, with the tower offsets when
        /// <paramref name="includeTowerOffsets"/> is set (metres).
        /// </summary>
        public Vector3D GetAntennaTranslationVectorMm(bool includeTowerOffsets)
        {
            Vector3D node;
            switch (TowerPositionOnTrolley)
            {
                case TowerPosition.Center:
                    node = new Vector3D(TrolleyCenterDq + TrolleyGaugeAdapterDq, TrolleyCenterDs, TrolleyCenterDh);
                    break;
                case TowerPosition.Fixed:
                    node = new Vector3D(TrolleyFixedDq, TrolleyFixedDs, TrolleyFixedDh);
                    break;
                case TowerPosition.Delta:
                    node = DeltaNode;
                    break;
                default:
                    throw new InvalidOperationException(ScanGeometryState.UndefinedTowerPosition.ToString());
            }
            return includeTowerOffsets ? node + new Vector3D(TowerDq, TowerDs, TowerDh) : node;
        }

        /// <summary>
        /// Scanner frame to trolley frame.
        /// </summary>
        public AffineTransform3D InverseTransform(bool withCalibration, int deviceId)
        {
            var device = this[deviceId];
            var tower = Matrix3D.Rotate(Vector3D.ZAxis, TowerHorizontalRotationAngle) * Matrix3D.Rotate(Vector3D.YAxis, TowerJointAngle);
            var rotation = tower * Matrix3D.RotateIntrinsic3D(RotationConvention.ZYX, device.ScannerRotationZ, device.ScannerRotationY, device.ScannerRotationX);
            if (withCalibration && device.IsCalibrated())
                rotation = rotation * CalibrationRotation(device);
            var position = GetAntennaTranslationVectorMm(true) + tower * new Vector3D(0, 0, TowerJointLength) + tower * device.ToVector3D();
            return new AffineTransform3D(rotation, position);
        }

        /// <summary>
        /// Trolley frame to scanner frame; the inverse of <see cref="InverseTransform"/>.
        /// </summary>
        public AffineTransform3D ForwardTransform(bool withCalibration, int deviceId)
        {
            var inverse = InverseTransform(withCalibration, deviceId);
            var rotation = inverse.Transformation.Transpose();
            return new AffineTransform3D(rotation, -(rotation * inverse.Translation));
        }

        /// <summary>
        /// The scan plane of a device (through the scanner, normal to its lengthwise axis) in the
        /// trolley frame, that is relative to the fixed rail.
        /// </summary>
        public Plane3D ComputeRelativeScannerPlane(int deviceId)
        {
            var pose = InverseTransform(true, deviceId);
            return new Plane3D((Point3D)pose.Translation, pose.Transformation * Vector3D.YAxis);
        }

        /// <summary>
        /// Takes a successful calibration into the device: its rotation is composed with the
        /// device's calibration rotation, stored as the x, y, z angles, and dated now.
        /// </summary>
        public void ApplyScannerCalibrationForDevice(ScannerCalibration calibration)
        {
            if (calibration == null) throw new ArgumentNullException(nameof(calibration));
            if (!calibration.IsValid) throw new InvalidOperationException(calibration.Status.ToString());
            var device = this[calibration.DeviceId];
            var angles = (calibration.Rotation * CalibrationRotation(device)).EulerAnglesFromRotationMatrixXzy();
            device.ScannerCalibrationX = angles[0];
            device.ScannerCalibrationY = angles[1];
            device.ScannerCalibrationZ = angles[2];
            device.ScannerCalibrationDate = DateTime.Now;
        }

        private static Matrix3D CalibrationRotation(ScanGeometryDevice device)
        {
            return Matrix3D.RotateIntrinsic3D(RotationConvention.XZY, device.ScannerCalibrationX, device.ScannerCalibrationZ, device.ScannerCalibrationY);
        }

        /// <summary>
        /// A copy; with <paramref name="deep"/> the devices and configurations are copied too.
        /// </summary>
        public ScanGeometry Clone(bool deep)
        {
            var copy = (ScanGeometry)MemberwiseClone();
            if (deep)
            {
                copy.Devices = Devices?.Select(d => (ScanGeometryDevice)d.Clone()).ToArray();
                copy.Configurations = Configurations?.Select(d => (ScanGeometryDevice)d.Clone()).ToArray();
            }
            return copy;
        }

        /// <summary>
        /// Hash of the content (not of FileCreationDate or StoredHashCode), stable across processes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (int)TowerPositionOnTrolley;
                foreach (var value in new[] { TowerDq, TowerDs, TowerDh, TowerJointAngle, TowerHorizontalRotationAngle, TowerJointLength,
                    TrolleyFixedDq, TrolleyFixedDs, TrolleyFixedDh, TrolleyGaugeAdapterDq, TrolleyCenterDq, TrolleyCenterDs, TrolleyCenterDh,
                    ScannerMechanicalAngleZ, ScannerIntrinsicAngleZ, ScannerIntrinsicCalibrationZ })
                    hashCode = (hashCode * 397) ^ value.GetHashCode();
                foreach (var text in new[] { TrolleySerialNo, TrolleyFirmwareVersion, ScanName, ScanMode, ScanQuality })
                    hashCode = (hashCode * 397) ^ text.GetPersistentHashCode();
                hashCode = (hashCode * 397) ^ (int)ScanDirection;
                foreach (var device in (Devices ?? new ScanGeometryDevice[0]).Concat(Configurations ?? new ScanGeometryDevice[0]))
                    hashCode = (hashCode * 397) ^ device.GetHashCode();
                return hashCode;
            }
        }
    }
}
