namespace Brimeto.Rw.Core.Devices.Scanners
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;
    using Brimeto.Rw.Core.VectorMath;

    /// <summary>
    /// A part of a scanner configuration
    /// </summary>
    [DataContract(Namespace = "urn:Brimeto.Rw.Core")]
    public sealed class ScanGeometryDevice : IEquatable<ScanGeometryDevice>, ICloneable
    {
        /// <summary>
        /// Gets or sets the device Id of the device
        /// </summary>
        [DataMember(Name = "DeviceId", IsRequired = false, EmitDefaultValue = false)]
        public int DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the storage name of this configuration
        /// </summary>
        [DataMember(Name = "ConfigName", IsRequired = false, EmitDefaultValue = false)]
        public String ConfigName { get; set; }

        /// <summary>
        /// Gets or sets the ScannerType
        /// </summary>
        [DataMember(Name = "ScannerType")]
        public ScannerType ScannerType { get; set; }

        /// <summary>
        /// Gets or sets the scanner SN
        /// </summary>
        [DataMember(Name = "ScannerSerialNo")]
        public String ScannerSerialNo { get; set; }

        /// <summary>
        /// Gets or sets the offset of the scanner in the lengthwise direction
        /// from the center of the benchmark, in meters
        /// </summary>
        [DataMember(Name = "ScannerDq")]
        public double ScannerDq { get; set; }

        /// <summary>
        /// Gets or sets the offset of the scanner in the crosswise direction
        /// from the center of the benchmark, in meters.
        /// </summary>
        [DataMember(Name = "ScannerDs")]
        public double ScannerDs { get; set; }

        /// <summary>
        /// Gets or sets the offset of the scanner in the up/down direction
        /// from the center of the benchmark, in meters
        /// </summary>
        [DataMember(Name = "ScannerDh")]
        public double ScannerDh { get; set; }

        /// <summary>
        /// Gets or sets the rotation of the scanner in relation to the Settings
        /// rotation around the x-axis, in radians.
        /// </summary>
        [DataMember(Name = "ScannerRotationX", EmitDefaultValue = false)]
        public double ScannerRotationX { get; set; }

        /// <summary>
        /// Gets or sets the rotation of the scanner in relation to the Settings
        /// rotation around the y-axis, in radians.
        /// </summary>
        [DataMember(Name = "ScannerRotationY", EmitDefaultValue = false)]
        public double ScannerRotationY { get; set; }

        /// <summary>
        /// Gets or sets the rotation of the scanner in relation to the Settings
        /// rotation around the z-axis, in radians.
        /// </summary>
        [DataMember(Name = "ScannerRotationZ", EmitDefaultValue = false)]
        public double ScannerRotationZ { get; set; }

        /// <summary>
        /// Gets or sets the latest scanner calibrations, at this location
        /// Calibration date
        /// </summary>
        [DataMember(Name = "ScannerCalibrationDate", EmitDefaultValue = false)]
        public DateTime ScannerCalibrationDate { get; set; }

        /// <summary>
        /// Gets or sets the latest scanner calibrations, at this location
        /// Current position offset from the center of the smallest benchmark
        /// in the lengthwise direction, in meters.
        /// </summary>
        [DataMember(Name = "ScannerCalibrationX", EmitDefaultValue = false)]
        public double ScannerCalibrationX { get; set; }

        /// <summary>
        /// Gets or sets the latest scanner calibrations, at this location
        /// Current position offset from the center of the benchmark in the
        /// crosswise direction, in meters.
        /// </summary>
        [DataMember(Name = "ScannerCalibrationY", EmitDefaultValue = false)]
        public double ScannerCalibrationY { get; set; }

        /// <summary>
        /// Gets or sets the latest scanner calibrations, at this location
        /// Current position offset from the center of the benchmark in the vertical
        /// direction, in meters.
        /// </summary>
        [DataMember(Name = "ScannerCalibrationZ", EmitDefaultValue = false)]
        public double ScannerCalibrationZ { get; set; }

        /// <summary>
        /// Calibrated
        /// </summary>
        /// <returns> true if calibrated </returns>
        public bool IsCalibrated()
        {
            // A default date means never calibrated; dates in or before the year 2000 are also
            // treated as not calibrated.
            return ScannerCalibrationDate != default(DateTime) && ScannerCalibrationDate.Year > 2000;
        }

        /// <summary>
        /// Apply the specific calibration
        /// </summary>
        /// <param name="calibrated"> the calibrated ScanGeometryDevice instance </param>
        public void ApplyCalibration(ScanGeometryDevice calibrated)
        {
            // The message text is passed as the parameter name, so the exception's ParamName holds
            // this sentence.
            if (null == calibrated)
            {
                throw new ArgumentNullException("\"calibrated\" can not be null");
            }

            // Only a calibrated source is accepted; its ToString output becomes the exception
            // message.
            if (!calibrated.IsCalibrated())
            {
                throw new ArgumentException(calibrated.ToString());
            }
            else if (null == ScannerSerialNo)
            {
                // A device without a serial number adopts the one from the calibration, so later
                // calibrations must match it.
                ScannerSerialNo = calibrated.ScannerSerialNo;
            }
            else if (ScannerSerialNo != calibrated.ScannerSerialNo)
            {
                // A serial number mismatch throws before any calibration field changes, leaving
                // this instance untouched.
                throw new InvalidOperationException(
                    $@"Cannot change scanner SN during calibration. ({ScannerSerialNo} -> {calibrated.ScannerSerialNo}");
            }

            // Only the date and the three calibration offsets are copied; offsets, rotations, type
            // and name keep their configured values.
            ScannerCalibrationDate = calibrated.ScannerCalibrationDate;
            ScannerCalibrationX = calibrated.ScannerCalibrationX;
            ScannerCalibrationY = calibrated.ScannerCalibrationY;
            ScannerCalibrationZ = calibrated.ScannerCalibrationZ;
        }

        /// <summary>
        /// calculate the location
        /// </summary>
        internal Vector3D ToVector3D()
        {
            // Maps the lengthwise, crosswise and vertical offsets to x, y and z in that order.
            return new Vector3D(this.ScannerDq, this.ScannerDs, this.ScannerDh);
        }

        /// <summary>
        /// test if the calibrated tilt is below the given angle and there is
        /// no rotation around the x-axis and the z-axis
        /// </summary>
        internal bool IsRotationNegligible(double maxAngle)
        {
            // The calibration z value is compared directly against an angle here, so it is read as
            // a tilt in the same unit as maxAngle.
            if (Math.Abs(ScannerCalibrationZ) >= maxAngle)
            {
                return false;
            }

            // Exact comparison: any nonzero x or z rotation, however small, makes the rotation
            // count as not negligible, while the y rotation is ignored.
            return ScannerRotationX.Equals(0d) && ScannerRotationZ.Equals(0d);
        }

        /// <summary>
        /// Compare to another object, without comparing the calibration
        /// </summary>
        /// <param name="other"> the other object </param>
        /// <returns> true if the have the name Id and the same offsets and rotations </returns>
        public bool IsSimilarTo(ScanGeometryDevice other)
        {
            if (null == other)
            {
                return false;
            }

            if (DeviceId != other.DeviceId)
            {
                return false;
            }

            if (ConfigName != other.ConfigName)
            {
                return false;
            }

            if (ScannerType != other.ScannerType)
            {
                return false;
            }

            // A missing serial number on either side matches any serial number, so a device not
            // yet calibrated can still match its configured counterpart.
            if (ScannerSerialNo != null && other.ScannerSerialNo != null && ScannerSerialNo != other.ScannerSerialNo)
            {
                return false; // Consider this equal even if one of the scanners has no SN
            }

            if (!ScannerDq.Equals(other.ScannerDq))
            {
                return false;
            }

            if (!ScannerDs.Equals(other.ScannerDs))
            {
                return false;
            }

            if (!ScannerDh.Equals(other.ScannerDh))
            {
                return false;
            }

            if (!ScannerRotationX.Equals(other.ScannerRotationX))
            {
                return false;
            }

            if (!ScannerRotationY.Equals(other.ScannerRotationY))
            {
                return false;
            }

            if (!ScannerRotationZ.Equals(other.ScannerRotationZ))
            {
                return false;
            }

             // Calibration fields are never compared, so a device keeps matching its configuration
             // after calibration data is applied.
             return true;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same
        /// type
        /// </summary>
        /// <param name="other"> An object to compare with this object. </param>
        /// <returns>
        /// true if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        public bool Equals(ScanGeometryDevice other)
        {
            if (null == other)
            {
                return false;
            }

            // Equals compares every field that GetHashCode mixes in: the fields IsSimilarTo
            // compares, the serial number strictly, and the calibration.
            if (!IsSimilarTo(other))
            {
                return false;
            }

            // Serial numbers and names are compared ordinally, case sensitive; two null values are
            // equal.
            if (ScannerSerialNo != other.ScannerSerialNo)
            {
                return false;
            }

            if (!ScannerCalibrationDate.Equals(other.ScannerCalibrationDate))
            {
                return false;
            }

            if (!ScannerCalibrationX.Equals(other.ScannerCalibrationX))
            {
                return false;
            }

            if (!ScannerCalibrationY.Equals(other.ScannerCalibrationY))
            {
                return false;
            }

            if (!ScannerCalibrationZ.Equals(other.ScannerCalibrationZ))
            {
                return false;
            }

            return true;
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <param name="obj"> The object to compare with the current object. </param>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise,
        /// false.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // Reference equality is checked first; any other type yields false through the as
            // cast.
            return this == obj || Equals(obj as ScanGeometryDevice);
        }

        /// <summary>Serves as a hash function for a particular type. </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"></see>.</returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            unchecked
            {
                // The multiply by 397 and xor chain mixes each field into the running value;
                // unchecked lets the products wrap instead of throwing on overflow.
                var hashCode = (int) ScannerType;
                hashCode = (hashCode * 397) ^ DeviceId;
                // The persistent hash is used for strings and the date so the result does not
                // depend on per-process string hash randomization.
                hashCode = (hashCode * 397) ^ ConfigName.GetPersistentHashCode();
                hashCode = (hashCode * 397) ^ ScannerSerialNo.GetPersistentHashCode();
                hashCode = (hashCode * 397) ^ ScannerDq.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerDs.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerDh.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerRotationX.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerRotationY.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerRotationZ.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerCalibrationDate.GetPersistentHashCode();
                hashCode = (hashCode * 397) ^ ScannerCalibrationX.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerCalibrationY.GetHashCode();
                hashCode = (hashCode * 397) ^ ScannerCalibrationZ.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns> an exact duplicate </returns>
        public object Clone()
        {
            // All members are value types or immutable strings, so this field-by-field copy shares
            // no mutable state with the source.
            return new ScanGeometryDevice
                   {
                       DeviceId = DeviceId,
                       ConfigName = ConfigName,
                       ScannerType = ScannerType,
                       ScannerSerialNo = ScannerSerialNo,
                       ScannerDq = ScannerDq,
                       ScannerDs = ScannerDs,
                       ScannerDh = ScannerDh,
                       ScannerRotationX = ScannerRotationX,
                       ScannerRotationY = ScannerRotationY,
                       ScannerRotationZ = ScannerRotationZ,
                       ScannerCalibrationDate = ScannerCalibrationDate,
                       ScannerCalibrationX = ScannerCalibrationX,
                       ScannerCalibrationY = ScannerCalibrationY,
                       ScannerCalibrationZ = ScannerCalibrationZ
                   };
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(ScannerType.ToString());
            builder.Append(' ');
            builder.Append('#');
            builder.Append(DeviceId);
            builder.Append(' ');
            builder.Append('\'');
            // Null name and serial number print as [NULL] so the output never throws and stays
            // distinguishable from an empty string.
            builder.Append(ConfigName ?? "[NULL]");
            builder.Append('\'');
            builder.Append("; SN: ");
            builder.Append(ScannerSerialNo ?? "[NULL]");
            // The calibration date is printed only when IsCalibrated holds, in the universal
            // sortable "u" format.
            if (IsCalibrated())
            {
                builder.Append("; Calibration data: ");
                builder.Append(ScannerCalibrationDate.ToString("u"));
            }

            return builder.ToString();
        }
    }
}
