using System;

namespace Brimeto.Rw.Core.Devices.Trolleys.Sensors
{
    /// <summary>
    /// <para>Represents an odometer in a trolley.</para>
    /// </summary>
    public class OdometerSensor : ISensor<int, double>
    {
        #region Constructors

        public OdometerSensor(double tpm, double factor)
        {
            TPM = tpm;
            Factor = factor;
        }

        #endregion

        #region ISensor Implementation

        /// <summary>
        /// <para>Ticks per Meter (Impulse pro Meter)</para>
        /// </summary>
        public double TPM { get; set; }

        /// <summary>
        /// Gets or sets the factor.
        /// </summary>
        /// <value>The factor.</value>
        public double Factor { get; set; }

        /// <summary>
        /// Distance is raw ticks times Factor divided by TPM. Example: TPM 1000, Factor 1, 2500
        /// ticks gives 2.5 m.
        /// </summary>
        public double FromRaw(int rawValue)
        {
            // NaN marks missing calibration, so it throws rather than returning NaN.
            if (Double.IsNaN(Factor) || Double.IsNaN(TPM))
                throw new MissingMemberException();
            return (Factor / TPM) * rawValue;
        }

        /// <summary>
        /// <para>Calculates the raw sensor value (in ticks) for a distance.</para>
        /// </summary>
        /// <param name="value">The distance (in meters).</param>
        /// <returns>The raw sensor value (in ticks).</returns>
        public int ToRaw(double value)
        {
            if (Double.IsNaN(Factor) || Double.IsNaN(TPM))
                throw new MissingMemberException();
            // This is the inverse of FromRaw, rounded to whole ticks. With the example above, 2.5
            // m gives 2500.
            return (int)Math.Round(value / (Factor / TPM));
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "T{0}/m; Factor: {1}", this.TPM, this.Factor);
        }

        #endregion

    }
}
