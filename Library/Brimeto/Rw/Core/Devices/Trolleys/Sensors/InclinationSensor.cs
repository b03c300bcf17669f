/*
 * Converts raw inclinometer counts to an Angle by piecewise linear interpolation over a table of
 * Value/Angle entries, and back. Each search finds the first entry at or above the input, so the
 * table must be sorted ascending for the interpolation to hold. The interpolated angle is
 * subtracted from Offset, which is why ToRaw starts from Offset minus the value. Inputs beyond
 * either end of the table clamp to the end entry.
 */
using System;
using System.Linq;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.Devices.Trolleys.Sensors
{
    public class InclinationSensor : ISensor<int, Angle>
    {
        #region Constructors

        public InclinationSensor(InclinationCorrectionTable correctionTable, Angle offset)
        {
            this.Table = correctionTable;
            this.Offset = offset;
        }

        #endregion

        #region ISensor Members

        public InclinationCorrectionTable Table { get; set; }

        public Angle Offset { get; set; }

        public Angle FromRaw(int rawValue)
        {
            if (Offset.IsUndefined || Table == null)
                throw new MissingMemberException();
            // Stays -1 when the raw value exceeds every entry. With an empty table it also stays
            // -1, and Last() then throws.
            int index = -1;

            for (int i = 0; i < Table.Count; i++)
            {
                if (rawValue <= Table[i].Value)
                {
                    index = i;
                    break;
                }
            }

            // At or below the first entry, the first angle is used without extrapolation.
            if (index == 0)
                return Offset - (Table.First()).Angle;
            if (index < 0)
                return Offset - (Table.Last()).Angle;

            // Example: entries (100, 1°) and (200, 3°) with raw 150 give a fraction of 0.5, so 2°,
            // and the method returns Offset − 2°.
            double dInPercent = (rawValue - Table[index - 1].Value) / (Table[index].Value - Table[index - 1].Value);
            var dInDeg = Table[index - 1].Angle.Deg + dInPercent * (Table[index].Angle.Deg - Table[index - 1].Angle.Deg);
            var angle = Angle.FromDeg(dInDeg);

            return Offset - angle;
        }

        public int ToRaw(Angle value)
        {
            if (Offset.IsUndefined || Table == null)
                throw new MissingMemberException();
            int index = -1;

            // Undoes the final subtraction in FromRaw, so the table lookup works on the table's
            // own angle.
            var localValue = Offset - value;

            for (int i = 0; i < Table.Count; i++)
            {
                if (localValue <= Table[i].Angle)
                {
                    index = i;
                    break;
                }
            }

            if (index == 0)
                return (int)Math.Round(Table[0].Value);
            if (index < 0)
                return (int)Math.Round(Table[Table.Count - 1].Value);

            // The interpolation is reversed. With the same entries, a table angle of 2° gives a
            // fraction of 0.5 and a raw value of 150.
            double dInPercent = (localValue - Table[index - 1].Angle).Deg / (Table[index].Angle - Table[index - 1].Angle).Deg;

            return (int)Math.Round(Table[index - 1].Value + dInPercent * (Table[index].Value - Table[index - 1].Value));
        }

        /// <summary>
        /// Gets a <see cref="string"/> representation of the current <see cref="InclinationSensor"/>.
        /// </summary>
        /// <returns>A <see cref="string"/> representation of the current Inclination sensor.</returns>
        public override string ToString()
        {
            var numberFormat = System.Globalization.NumberFormatInfo.InvariantInfo;
            // Only the first three entries are shown as a sample, to keep the text short for large
            // tables.
            string[] sampleCtk = (from ictk in Table.Take(3) select string.Format(numberFormat, "{0} = {1}g", ictk.Value, ictk.Angle.Deg)).ToArray();
            return string.Format(numberFormat, "Offset: {0}, Number of Ctk items: {1}, ({2}...)", Offset.Rad, Table.Count, string.Join(", ", sampleCtk));
        }

        #endregion

    }
}
