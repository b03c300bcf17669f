using System;
using System.Globalization;

namespace Brimeto.Rw.Core.IMU.Models.Config {
    /// <summary>
    /// Data for  setting alignment
    /// </summary>
    public sealed class ImuAlignmentData : IEquatable<ImuAlignmentData> {
        /// <summary>
        /// Station near Prosselsheim, Germany
        /// </summary>
        public static readonly ImuAlignmentData ProsselsheimStation = new ImuAlignmentData(
            0.870298413317066, 0.17669083283330625, 250);

        /// <summary>
        /// Headquarters near Wiesentheid, Germany
        /// </summary>
        public static readonly ImuAlignmentData WiesentheidHeadquarters = new ImuAlignmentData(
            0.8689367423412451, 0.180526839636387, 250);

        /// <summary>
        /// Default value, is used when setting alignment location is not set
        /// </summary>
        public static readonly ImuAlignmentData DefaultAlignment = new ImuAlignmentData(
            0.8690244, 0.18052800028033958, 250);

        /// <summary>
        ///     <see cref="Latitude" />
        /// </summary>
        private double _Latitude;

        /// <summary>
        ///     <see cref="Longitude" />
        /// </summary>
        private double _Longitude;

        /// <summary>
        ///     <see cref="Height" />
        /// </summary>
        private double _Height;

        /// <summary>
        ///     Creates new instance of <see cref="ImuAlignmentData" />
        /// </summary>
        [Obsolete("CTOR for deserialization only")]
        public ImuAlignmentData() {
        }

        /// <summary>
        ///     Creates new instance of <see cref="ImuAlignmentData" />
        /// </summary>
        public ImuAlignmentData(double latitude, double longitude, double height) {
            // NaN is rejected first because every range comparison with NaN is false, so NaN would
            // pass the checks below. Infinity is rejected here as well.
            if (double.IsNaN(latitude) || double.IsNaN(longitude) || double.IsInfinity(latitude) || double.IsInfinity(longitude)) {
                throw new ArgumentException(ResourceStrings.GetString(55018));
            }

            // Bounds are in radians and inclusive. A latitude given in degrees, for example 49.8,
            // fails here.
            if (latitude < -Math.PI / 2 || latitude > Math.PI /2) {
                var message = string.Format(NumberFormatInfo.InvariantInfo,
                    ResourceStrings.GetString(55026), latitude);
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(54810), message);
            }

            // The longitude bounds are inclusive, so both -pi and pi are accepted.
            if (longitude < -Math.PI || longitude > Math.PI) {
                var message = string.Format(NumberFormatInfo.InvariantInfo,
                    ResourceStrings.GetString(54817), longitude);
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(54852), message);
            }
            // Height is not validated, so any double, including NaN, is stored. The property
            // setters bypass all the checks above.
            Latitude = latitude;
            Longitude = longitude;
            Height = height;
        }

        /// <summary>
        ///     Latitude in radians, [-pi /2,+pi /2]
        /// </summary>
        public double Latitude {
            get { return _Latitude; }
            set { _Latitude = value; }
        }

        /// <summary>
        ///     Longitude in radians, [-pi, +pi]
        /// </summary>
        public double Longitude {
            get { return _Longitude; }
            set { _Longitude = value; }
        }

        /// <summary>
        ///     Height in meters
        /// </summary>
        public double Height {
            get { return _Height; }
            set { _Height = value; }
        }

        /// <summary>
        /// Checks if it the initialization data is similar to another
        /// </summary>
        public bool IsSimilar(ImuAlignmentData other, double angleTolerance) {
            // Height is ignored. The tolerance is in radians with a strict comparison; 0.001 rad
            // of latitude is about 6.4 km on the Earth's surface.
            if (other == null) {
                return false;
            }

            if (Math.Abs(Latitude - other.Latitude) < angleTolerance) {
                return Math.Abs(Longitude - other.Longitude) < angleTolerance;
            }

            return false;
        }

        /// <summary>
        ///     Equals 
        /// </summary>
        public bool Equals(ImuAlignmentData other) {
            if (other == null) {
                return false;
            }

            // The comparison is exact, unlike IsSimilar. A value rounded on a serialization round
            // trip no longer compares equal.
            return Latitude.Equals(other.Latitude)
                && Longitude.Equals(other.Longitude)
                && Height.Equals(other.Height);
        }

        /// <summary>
        ///     Equals 
        /// </summary>
        public override bool Equals(object obj) {
            return Equals(obj as ImuAlignmentData);
        }

        /// <summary>
        ///     Hash code
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                var hashCode = Latitude.GetHashCode();
                hashCode = (hashCode * 397) ^ Longitude.GetHashCode();
                hashCode = (hashCode * 397) ^ Height.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        ///     String
        /// </summary>
        public override string ToString() {
            // Angles are converted to degrees for display. Height is shown unchanged, in meters.
            double latitudeDeg = Latitude * (180 / Math.PI);
            double longitudeDeg = Longitude * (180 / Math.PI);
            return string.Format(NumberFormatInfo.InvariantInfo,
                ResourceStrings.GetString(54866),
                latitudeDeg, longitudeDeg, Height);
        }
    }
}
