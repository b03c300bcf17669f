using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Exceptions
{
    /// <summary>
    /// Exception that is thrown if the reference gauge and/or the cant base are invalid.
    /// </summary>
    [Serializable]
    public sealed class InvalidRefGaugeAndCantBaseException : ArgumentOutOfRangeException
    {
        /// <summary>
        /// Reason for exception.
        /// </summary>
        public enum Reason
        {
            /// <summary>
            /// Reference gauge is outside the valid range.
            /// </summary>
            ReferenceGaugeOutOfRange,

            /// <summary>
            /// Cant base is outside the valid range.
            /// </summary>
            CantBaseOutOfRange,

            /// <summary>
            /// Reference gauge and cant base do not match (i.e. cant base is too big/too small for the given reference gauge).
            /// </summary>
            ValuesDoNotMatch
        }

        /// <summary>
        /// Minimum allowed reference gauge for cant measurement in [m].
        /// </summary>
        private const double MIN_REF_GAUGE_IN_M = 0.1;

        /// <summary>
        /// Maximum allowed reference gauge for cant measurement in [m].
        /// </summary>
        private const double MAX_REF_GAUGE_IN_M = 100;

        /// <summary>
        /// Minimum allowed cant base for cant measurement in [m].
        /// </summary>
        private const double MIN_CANT_BASE_IN_M = 0.1;

        /// <summary>
        /// Maximum allowed cant base for cant measurement in [m].
        /// </summary>
        private const double MAX_CANT_BASE_IN_M = 100;

        /// <summary>
        /// Maximum allowed cant (difference) in [m].
        /// </summary>
        private const double MAX_CANT_IN_M = 0.15;

        /// <summary>
        /// Indicates if reference gauge and cant base are invalid values.
        /// </summary>
        /// <param name="referenceGauge">The reference gauge in [m].</param>
        /// <param name="cantBase">The cant base in [m].</param>
        /// <param name="reason">The cause if the given values are invalid.</param>
        /// <returns>True if they are invalid, otherwise false.</returns>
        public static bool IsInvalid(double referenceGauge, double cantBase, out Reason reason)
        {
            // NaN fails every comparison, so it is checked explicitly. The range has an inclusive
            // lower bound and an exclusive upper bound: [0.1, 100).
            if (double.IsNaN(referenceGauge) || referenceGauge < MIN_REF_GAUGE_IN_M || referenceGauge >= MAX_REF_GAUGE_IN_M)
            {
                reason = Reason.ReferenceGaugeOutOfRange;
                return true;
            }

            // The cant base uses the same half-open range [0.1, 100).
            if (double.IsNaN(cantBase) || cantBase < MIN_CANT_BASE_IN_M || cantBase >= MAX_CANT_BASE_IN_M)
            {
                reason = Reason.CantBaseOutOfRange;
                return true;
            }

            // The cant base must be greater than the gauge by more than 0 and by at most 0.15 m.
            // Example: gauge 1.435 accepts cant base values in (1.435, 1.585].
            if (cantBase <= referenceGauge || cantBase > referenceGauge + MAX_CANT_IN_M)
            {
                reason = Reason.ValuesDoNotMatch;
                return true;
            }

            // On success the out value is -1, which is not one of the defined enum members, so
            // callers must check the return value and not the reason.
            reason = (Reason)(-1);
            return false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidRefGaugeAndCantBaseException"/> class.
        /// </summary>
        /// <param name="referenceGauge">The reference gauge in [m].</param>
        /// <param name="cantBase">The cant base in [m].</param>
        /// <param name="reason">The reason why the values are invalid.</param>
        public InvalidRefGaugeAndCantBaseException(double referenceGauge, double cantBase, Reason reason)
            : base(GetCause(reason), GetMessage(referenceGauge, cantBase, reason))
        {
            ReferenceGauge = referenceGauge;
            CantBase = cantBase;
            Cause = reason;
        }

        /// <summary>
        /// Reason for exception, i.e. why the cant workshop profiles were rejected.
        /// </summary>
        public Reason Cause { get; private set; }

        /// <summary>
        /// Life reference gauge in [m]. (Left and right rail track is spaced this amount).
        /// </summary>
        public double ReferenceGauge { get; private set; }

        /// <summary>
        /// Value to what level the left rail is raised in [m] for the cant to be measured.
        /// </summary>
        public double CantBase { get; private set; }

        /// <summary>
        /// ValuesDoNotMatch falls through to default and gets the same code as an out-of-range cant
        /// base.
        /// </summary>
        private static string GetCause(Reason reason)
        {
            switch (reason)
            {
                case Reason.ReferenceGaugeOutOfRange:
                    return @"INVALID_REF_GAUGE";

                case Reason.CantBaseOutOfRange:
                    return @"INVALID_CANT_BASE";

                default:
                    return @"INVALID_CANT_BASE";
            }
        }

        private static string GetMessage(double referenceGauge, double cantBase, Reason reason)
        {
            // The message starts with the reason name, and the values are shown in metres with the
            // invariant format.
            return string.Format(NumberFormatInfo.InvariantInfo, @"{0}: referenceGauge={1} [m] and cantBase={2} [m].", reason, referenceGauge, cantBase);
        }
    }
}
