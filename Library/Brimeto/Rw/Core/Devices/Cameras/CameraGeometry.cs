/*
 * Holds how a camera is mounted on a scan trolley, as offsets and angles for the mounting and for
 * the sensor, together with its calibration parameters. InverseTransform builds one affine
 * transform from these values: the trolley adapter offset comes from the mounting position, and
 * the mounting translation is added to it. The mounting rotation is then combined with the sensor
 * offset, and the sensor rotation is applied last. Angles are stored in degrees and turned into
 * radians before matrices are built. The calibration parameters are only held here and do not take
 * part in the transform.
 */
using System;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Cameras
{
    /// <summary>
    ///     Defines a data structure for the camera mounting.
    /// </summary>
    public class CameraGeometry
    {
        /// <summary>
        /// Chooses how DetermineTrolleyAdapterTransformation finds the adapter offset: Center reads
        /// it from the scan geometry, and Delta uses a fixed vector.
        /// </summary>
        public enum CameraMountingPosition:int
        {
            Center,
            Delta
        }

        /// <summary>
        /// An unset field holds Center, the enum's zero value.
        /// </summary>
        private CameraMountingPosition m_trolleyAdapterPosition;

        /// <summary>
        /// The three mounting translations are added to the trolley adapter offset to form a pure
        /// translation.
        /// </summary>
        private double m_translationMountingX;

        private double m_translationMountingY;

        private double m_translationMountingZ;

        /// <summary>
        /// The mounting angles are in degrees and are applied in Z, X, Y order through
        /// RotateExtrinsic3D.
        /// </summary>
        private double m_rotationMountingXDeg;

        private double m_rotationMountingYDeg;

        private double m_rotationMountingZDeg;

        /// <summary>
        /// The sensor translation is paired with the mounting rotation rather than the sensor
        /// rotation.
        /// </summary>
        private double m_translationCameraSensorX;

        private double m_translationCameraSensorY;

        private double m_translationCameraSensorZ;

        private double m_rotationCameraSensorXDeg;

        private double m_rotationCameraSensorYDeg;

        private double m_rotationCameraSensorZDeg;

        private CameraCalibrationParameters m_cameraCalibrationParameters;

        public CameraMountingPosition TrolleyAdapterPosition
        {
            get 
            {
                return m_trolleyAdapterPosition; 
            }
            set 
            {
                m_trolleyAdapterPosition = value;
            }
        }

        public double TranslationMountingX
        {
            get
            {
                return m_translationMountingX;
            }
            set
            {
                m_translationMountingX = value;
            }
        }

        public double TranslationMountingY
        {
            get
            {
                return m_translationMountingY;
            }
            set
            {
                m_translationMountingY = value;
            }
        }

        public double TranslationMountingZ
        {
            get
            {
                return m_translationMountingZ;
            }
            set
            {
                m_translationMountingZ = value;
            }
        }

        public double RotationMountingXDeg
        {
            get
            {
                return m_rotationMountingXDeg;
            }
            set
            {
                m_rotationMountingXDeg = value;
            }
        }

        public double RotationMountingYDeg
        {
            get
            {
                return m_rotationMountingYDeg;
            }
            set
            {
                m_rotationMountingYDeg = value;
            }
        }

        public double RotationMountingZDeg
        {
            get
            {
                return m_rotationMountingZDeg;
            }
            set
            {
                m_rotationMountingZDeg = value;
            }
        }

        public double TranslationCameraSensorX
        {
            get
            {
                return m_translationCameraSensorX;
            }
            set
            {
                m_translationCameraSensorX = value;
            }
        }

        public double TranslationCameraSensorY
        {
            get
            {
                return m_translationCameraSensorY;
            }
            set
            {
                m_translationCameraSensorY = value;
            }
        }

        public double TranslationCameraSensorZ
        {
            get
            {
                return m_translationCameraSensorZ;
            }
            set
            {
                m_translationCameraSensorZ = value;
            }
        }

        public double RotationCameraSensorXDeg
        {
            get
            {
                return m_rotationCameraSensorXDeg;
            }
            set
            {
                m_rotationCameraSensorXDeg = value;
            }
        }

        public double RotationCameraSensorYDeg
        {
            get
            {
                return m_rotationCameraSensorYDeg;
            }
            set
            {
                m_rotationCameraSensorYDeg = value;
            }
        }

        public double RotationCameraSensorZDeg
        {
            get
            {
                return m_rotationCameraSensorZDeg;
            }
            set
            {
                m_rotationCameraSensorZDeg = value;
            }
        }

        public CameraCalibrationParameters CameraCalibrationParameters
        {
            get
            {
                return m_cameraCalibrationParameters;
            }
            set
            {
                m_cameraCalibrationParameters = value;
            }
        }

        /// <summary>
        ///     Creates the inverse of the scan trolley to camera sensor transform.
        /// </summary>
        /// <param name="scanGeo"></param>
        /// <returns></returns>
        public AffineTransform3D InverseTransform(ScanGeometry scanGeo)
        {
            // Runs first, so a null scanGeo throws ArgumentNullException before any values are
            // read.
            Vector3D trolleyToScanner = this.DetermineTrolleyAdapterTransformation(scanGeo);

            double mountingX = this.TranslationMountingX;
            double mountingY = this.TranslationMountingY;
            double mountingZ = this.TranslationMountingZ;

            // Degrees to radians: 90 becomes π/2 ≈ 1.5708.
            double rotationMountingZ = this.RotationMountingZDeg * Math.PI / 180;
            double rotationMountingX = this.RotationMountingXDeg * Math.PI / 180;
            double rotationMountingY = this.RotationMountingYDeg * Math.PI / 180;

            Vector3D mountingOffsetVec = new Vector3D(mountingX, mountingY, mountingZ);

            // The angles are passed as Z, X, Y to match RotationConvention.ZXY; swapping them
            // changes the rotation.
            Matrix3D cameraMountingMat
                = Matrix3D.RotateExtrinsic3D(RotationConvention.ZXY,
                    rotationMountingZ, rotationMountingX, rotationMountingY);

            // Translation only. In the Delta case with a mounting offset of (0, 0, 0.02) this
            // gives (0.080, -0.092, 0.1337).
            AffineTransform3D cameraMountingXform
                = new AffineTransform3D(trolleyToScanner + mountingOffsetVec);

            double sensorX = this.TranslationCameraSensorX;
            double sensorY = this.TranslationCameraSensorY;
            double sensorZ = this.TranslationCameraSensorZ;
            Vector3D sensorOffsetVec = new Vector3D(sensorX, sensorY, sensorZ);

            double rotationSensorZ = this.RotationCameraSensorZDeg * Math.PI/180;
            double rotationSensorX = this.RotationCameraSensorXDeg * Math.PI/180;
            double rotationSensorY = this.RotationCameraSensorYDeg * Math.PI/180;

            Matrix3D cameraSensorMat
                = Matrix3D.RotateExtrinsic3D(RotationConvention.ZXY,
                    rotationSensorZ, rotationSensorX, rotationSensorY);

            // One transform carries both the mounting rotation and the sensor offset.
            AffineTransform3D cameraSensorXform
                = new AffineTransform3D(cameraMountingMat, sensorOffsetVec);

            // The operand order sets the result, because affine transform products do not commute
            // in general; reordering these three factors gives a different transform.
            return new AffineTransform3D(cameraSensorMat) * cameraSensorXform * cameraMountingXform;
        }

        /// <summary>
        /// Gives the translation from the trolley to the camera adapter for the current mounting
        /// position.
        /// </summary>
        private Vector3D DetermineTrolleyAdapterTransformation(ScanGeometry strip)
        {
            if(strip == null)
            {
                throw new ArgumentNullException("strip");
            }

            switch(this.TrolleyAdapterPosition)
            {
                case CameraGeometry.CameraMountingPosition.Center:
                    // Takes the scan geometry's antenna translation vector, called with true.
                    return strip.GetAntennaTranslationVectorMm(true);
                case CameraGeometry.CameraMountingPosition.Delta:
                    // A fixed offset that does not depend on the scan geometry, though a null
                    // geometry has still thrown above.
                    return new Vector3D(0.080, -0.092, 0.1137);
                default:
                    // Any other value, such as an enum cast from 2, throws NotSupportedException
                    // with that value in the message.
                    throw new NotSupportedException(this.TrolleyAdapterPosition.ToString());
            }
        }
    }
}
