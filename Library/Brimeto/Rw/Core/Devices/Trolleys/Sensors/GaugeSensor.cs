/*
 * Converts integer raw gauge readings to a measured value with the linear map Offset + raw/1000 ×
 * Factor. ToRaw inverts the map and rounds to the nearest integer. A NaN in either parameter marks
 * the sensor as uncalibrated, and then both directions throw MissingMemberException.
 */
using System;

namespace Brimeto.Rw.Core.Devices.Trolleys.Sensors
{
    public class GaugeSensor : ISensor<int, double>
    {
        #region Constructors

        public GaugeSensor(double offset, double factor)
        {
            Offset = offset;
            Factor = factor;
        }

        #endregion

        #region ISensor implementation

        public double Offset { get; set; }

        public double Factor { get; set; }

        public double FromRaw(int rawValue)
        {
            if (Double.IsNaN(Offset) || Double.IsNaN(Factor))
                throw new MissingMemberException();
            // Example: Offset 1.435, Factor 0.5 and raw 2000 give 1.435 + 2 × 0.5 = 2.435.
            return Offset + (rawValue / 1000.0) * Factor;
        }

        public int ToRaw(double value)
        {
            if (Double.IsNaN(Offset) || Double.IsNaN(Factor))
                throw new MissingMemberException();
            // Example: 2.435 with the same parameters gives (1.0 / 0.5) × 1000 = 2000, so a round
            // trip returns the raw value up to rounding.
            return (int)Math.Round(((value - Offset) / Factor) * 1000.0);
        }

        /// <summary>
        /// Gets a <see cref="string"/> representation of the current <see cref="GaugeSensor"/>.
        /// </summary>
        /// <returns>A <see cref="string"/> representation of the current Gauge sensor.</returns>
        public override string ToString()
        {
            // Invariant formatting keeps the decimal separator independent of the current culture.
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "Offset: {0}, Factor: {1}", Offset, Factor);
        }

        #endregion

    }
}
