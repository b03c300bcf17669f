using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Exceptions
{
    /// <summary>
    /// Exception that is thrown if the life gauge and the reference gauge differ too much.
    /// </summary>
    [Serializable]
    public sealed class GaugeMismatchException : ArgumentOutOfRangeException
    {
        /// <summary>
        /// Constructor of class <see cref="GaugeMismatchException"/>.
        /// </summary>
        /// <param name="measuredGauge">Measured gauge in [m].</param>
        /// <param name="referenceGauge">Reference gauge in [m].</param>
        /// <param name="gaugeTolerance">Gauge tolerance in [m].</param>
        public GaugeMismatchException(double measuredGauge, double referenceGauge, double gaugeTolerance)
            : base(@"GAUGE_MISMATCH", GetMessage(measuredGauge, referenceGauge, gaugeTolerance))
        {
            // The inputs are stored in metres as they were passed. Only the message converts the
            // tolerance.
            MeasuredGauge = measuredGauge;
            ReferenceGauge = referenceGauge;
            GaugeTolerance = gaugeTolerance;
        }

        /// <summary>
        /// Measured gauge value of the track in [m] (current life).
        /// </summary>
        public double MeasuredGauge { get; private set; }

        /// <summary>
        /// Reference gauge in [m].
        /// </summary>
        public double ReferenceGauge { get; private set; }

        /// <summary>
        /// Gauge tolerance in [m].
        /// </summary>
        public double GaugeTolerance { get; private set; }

        private static string GetMessage(double measuredGauge, double referenceGauge, double gaugeTolerance)
        {
            // Only the tolerance is converted to millimetres. The two gauges are printed unscaled,
            // as given in metres. Example: a tolerance of 0.003 prints as 3.
            return string.Format(CultureInfo.InvariantCulture, "Measured gauge ({0}) and reference gauge ({1}) differ more than {2} [mm].", measuredGauge, referenceGauge, gaugeTolerance * 1000);
        }
    }
}
