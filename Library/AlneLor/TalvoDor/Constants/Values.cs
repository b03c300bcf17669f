using System;

namespace AlneLor.TalvoDor.Constants {
    /// <summary>
    /// Tolerant comparison of doubles and the unset-value rules the data model uses.
    /// </summary>
    public static class Values {
        /// <summary>
        /// Tolerance of IsEqual when the caller gives none.
        /// </summary>
        public const double EPSILON = 1e-9;

        /// <summary>
        /// Marker for a value that has not been set.
        /// </summary>
        public const double UNSET = 1e+08;

        /// <summary>
        /// Two NaN count as equal, one NaN as unequal; otherwise the difference must be below eps.
        /// </summary>
        public static bool IsEqual(this double a, double b, double eps = EPSILON) {
            if (double.IsNaN(a) || double.IsNaN(b))
                return double.IsNaN(a) && double.IsNaN(b);
            return a == b || Math.Abs(a - b) < eps;
        }

        public static bool IsNan(double value) {
            return double.IsNaN(value);
        }

        /// <summary>
        /// The value to write out: NaN and the unset marker give 0.
        /// </summary>
        public static double RealValue(double value) {
            return IsNan(value) || Math.Abs(value) >= UNSET ? 0.0 : value;
        }
    }

    /// <summary>
    /// Checks of the track parameters (cant base, reference gauge).
    /// </summary>
    public static class TrackConstants {
        public static bool CheckTrackParam(double value, double other) {
            return Values.IsEqual(value, other);
        }
    }
}
