/*
 * Stores the results of a camera calibration as plain settable values and offers helpers that turn
 * them into derived quantities in metres or pixels. Each helper checks whether its inputs look
 * set: zero (and, where tested, NaN) counts as unset, and the helper then returns an undefined
 * point or vector, NaN, or an empty array instead of a number. Callers must check for those
 * results before using them.
 */
using System.Linq;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Cameras
{
    /// <summary>
    ///     Parameters from a camera calibration.
    /// </summary>
    public sealed class CameraCalibrationParameters
    {
        private string m_cameraManufacturer;

        private string m_cameraModel;

        private string m_cameraSerialNumber;

        /// <summary>
        /// Backs ExposureTimeInS; nothing in this class reads it beyond the property.
        /// </summary>
        private double m_exposureTime;

        private double m_focalLengthInMm;

        private double m_sensorWidthInMm;

        private double m_sensorHeightInMm;

        private double m_fx;

        private double m_fy;

        /// <summary>
        /// Cx and Cy are read only by GetPrincipalPointPx, which treats a zero in either one as
        /// unset.
        /// </summary>
        private double m_cx;

        private double m_cy;

        /// <summary>
        /// K1, K2 and K3 are returned together, in that order, by GetRadialDistortion; P1 and P2
        /// are returned by GetTangentialDistortion.
        /// </summary>
        private double m_k1;

        private double m_k2;

        private double m_p1;

        private double m_p2;

        private double m_k3;

        /// <summary>
        /// The field-of-view values are stored as given; no helper derives them from sensor size or
        /// focal length.
        /// </summary>
        private double m_fovx;

        private double m_fovy;

        private double m_projectionError;

        public string CameraManufacturer
        {
            get
            {
                return m_cameraManufacturer;
            }
            set
            {
                m_cameraManufacturer = value;
            }
        }

        public string CameraModel
        {
            get
            {
                return m_cameraModel;
            }
            set
            {
                m_cameraModel = value;
            }
        }

        public string CameraSerialNumber
        {
            get
            {
                return m_cameraSerialNumber;
            }
            set
            {
                m_cameraSerialNumber = value;
            }
        }

        public double ExposureTimeInS
        {
            get
            {
                return m_exposureTime;
            }
            set
            {
                m_exposureTime = value;
            }
        }

        public double LensFocalLengthMm
        {
            get
            {
                return m_focalLengthInMm;
            }
            set
            {
                m_focalLengthInMm = value;
            }
        }

        public double SensorWidthMm
        {
            get
            {
                return m_sensorWidthInMm;
            }
            set
            {
                m_sensorWidthInMm = value;
            }
        }

        public double SensorHeightMm
        {
            get
            {
                return m_sensorHeightInMm;
            }
            set
            {
                m_sensorHeightInMm = value;
            }
        }

        public double Fx
        {
            get
            {
                return m_fx;
            }
            set
            {
                m_fx = value;
            }
        }

        public double Fy
        {
            get
            {
                return m_fy;
            }
            set
            {
                m_fy = value;
            }
        }

        public double Cx
        {
            get
            {
                return m_cx;
            }
            set
            {
                m_cx = value;
            }
        }

        public double Cy
        {
            get
            {
                return m_cy;
            }
            set
            {
                m_cy = value;
            }
        }

        public double K1
        {
            get
            {
                return m_k1;
            }
            set
            {
                m_k1 = value;
            }
        }

        public double K2
        {
            get
            {
                return m_k2;
            }
            set
            {
                m_k2 = value;
            }
        }

        public double P1
        {
            get
            {
                return m_p1;
            }
            set
            {
                m_p1 = value;
            }
        }

        public double P2
        {
            get
            {
                return m_p2;
            }
            set
            {
                m_p2 = value;
            }
        }

        public double K3
        {
            get
            {
                return m_k3;
            }
            set
            {
                m_k3 = value;
            }
        }

        public double FovxDeg
        {
            get
            {
                return m_fovx;
            }
            set
            {
                m_fovx = value;
            }
        }

        public double FovyDeg
        {
            get
            {
                return m_fovy;
            }
            set
            {
                m_fovy = value;
            }
        }

        public double RmsReprojectionErrorPixel
        {
            get
            {
                return m_projectionError;
            }
            set
            {
                m_projectionError = value;
            }
        }

        /// <summary>
        /// Gets the principal point location.
        /// </summary>
        /// <returns></returns>
        public Point2D GetPrincipalPointPx()
        {
            double x = this.Cx;
            double y = this.Cy;

            // Both coordinates must be nonzero, so (0, 240) is also reported as undefined. NaN
            // compares unequal to zero, so NaN coordinates pass this test and go into the returned
            // point.
            if (x != 0 && y != 0)
            {
                return new Point2D(x, y);
            }
            else
            {
                return Point2D.Undefined;
            }
        }

        /// <summary>
        ///     Return the camera pixel size in meter.
        /// </summary>
        /// <returns>Returns the camera pixel size in meter.</returns>
        public double GetPixelSizeM(System.Drawing.Size imgSizePx)
        {
            double width = this.SensorWidthMm;
            double height = this.SensorHeightMm;

            // A NaN or zero sensor dimension makes the result NaN without looking at the image
            // size.
            if (!double.IsNaN(width) && !double.IsNaN(height)
                && width != 0 && height != 0)
            {
                // A non-positive image width or height also gives NaN, which keeps the divisions
                // below from dividing by zero.
                if (imgSizePx.Width > 0 && imgSizePx.Height > 0)
                {
                    // Dividing by 1000 turns millimetres into metres before dividing by the pixel
                    // count: a 6.4 mm wide sensor over 640 px gives 0.0064 / 640 = 1e-5 m per
                    // pixel.
                    double pixelWidthMm = this.SensorWidthMm / 1000 / imgSizePx.Width;
                    double pixelHeightMm = this.SensorHeightMm / 1000 / imgSizePx.Height;
                    // Returns the mean of the horizontal and vertical pixel sizes: 1e-5 m and
                    // 1.2e-5 m give 1.1e-5 m.
                    return pixelWidthMm / 2 + pixelHeightMm / 2;
                }
            }

            return double.NaN;
        }

        /// <summary>
        ///     Gets the camera focal length in meter.
        /// </summary>
        /// <returns></returns>
        public Vector2D GetFocalLengthM()
        {
            double lensFocalLengthInMm = this.LensFocalLengthMm;

            // The > 0 test also rejects NaN, because any comparison with NaN is false.
            if (lensFocalLengthInMm > 0)
            {
                // Uses the same lens focal length for both components: 8 mm gives (0.008, 0.008).
                return new Vector2D(lensFocalLengthInMm / 1000, lensFocalLengthInMm / 1000);
            }
            else
            {
                return Vector2D.Undefined;
            }
        }

        /// <summary>
        ///     Returns radial distortion parameters K1, K2 and K3 if defined.
        /// </summary>
        /// <returns></returns>
        public double[] GetRadialDistortion()
        {
            double k1 = this.K1;
            double k2 = this.K2;
            double k3 = this.K3;

            // All three coefficients must be non-NaN and at least one must be nonzero. K1 = -0.2,
            // K2 = 0, K3 = 0 passes, but three zeros count as no radial distortion.
            if (!double.IsNaN(k1) && !double.IsNaN(k2) && !double.IsNaN(k3)
                && !(k1 == 0 && k2 == 0 && k3 == 0))
            {
                return new double[] { this.K1, this.K2, this.K3 };
            }

            // An empty array, not null, means no radial distortion, so callers should check
            // Length.
            return new double[0];
        }

        /// <summary>
        ///     Returns tangential distortion parameters P1 and P2 if defined.
        /// </summary>
        /// <returns></returns>
        public double[] GetTangentialDistortion()
        {
            double p1 = this.P1;
            double p2 = this.P2;

            // Applies the same rule as the radial check: neither value may be NaN, and both being
            // zero means unset.
            if (!double.IsNaN(p1) && !double.IsNaN(p2)
                && !(p1 == 0 && p2 == 0))
            {
                return new double[] { p1, p2 };
            }

            // Empty result means no tangential distortion.
            return new double[0];
        }
    }
}
