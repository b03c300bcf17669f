using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Core.Track
{
    /// <summary>
    /// Class to handle images of the Italy twist map table.
    /// </summary>
    public class ItalyTwist
    {
        /// <summary>
        /// Italy twist map table.
        /// </summary>
        private readonly TwistTable table;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ItalyTwist(TwistTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// Retrieves Twist value (in rad/m) by track station range.
        /// </summary>
        /// <param name="stationA">Start station (m).</param>
        /// <param name="stationB">End station (m).</param>
        /// <returns></returns>
        public double GetTwistQuality(double stationA, double stationB)
        {
            // Start and end may be given in either order, because the lookup takes the absolute
            // value of the difference.
            return GetTwistQuality(stationB - stationA);
        }

        /// <summary>
        /// Retrieves Twist value (in rad/m) by delta of track station range.
        /// </summary>
        /// <param name="deltaStation">Absolute value of (End station - Start station) (m).</param>
        /// <returns></returns>
        public double GetTwistQuality(double deltaStation)
        {
            return this.table.GetMaxTwist(deltaStation);
        }

        /// <summary>
        /// Italy twist map data.
        /// </summary>
        public class TwistTable
        {
            /// <summary>
            /// Dictionary for twist map data table.
            /// </summary>
            private readonly Dictionary<double, double> dicTwist;

            /// <summary>
            /// Constructor.
            /// </summary>
            public TwistTable()
            {
                this.dicTwist = new Dictionary<double, double>();
            }

            /// <summary>
            /// Append twist map table data.
            /// </summary>
            /// <param name="minLength"></param>
            /// <param name="maxTwist"></param>
            public void AddLine(double minLength, double maxTwist)
            {
                // Dictionary.Add throws on a duplicate minLength, so each measuring length can
                // hold only one twist value.
                this.dicTwist.Add(minLength, maxTwist);
            }

            /// <summary>
            /// Retrieve twist by absolute value of length from recorded twist table.
            /// </summary>
            /// <param name="length"></param>
            /// <returns></returns>
            public double GetMaxTwist(double length)
            {
                var distance = Math.Abs(length);
                // Rows are sorted by key here on every call, so AddLine may be called in any
                // order, but each lookup costs a sort of the whole table.
                var dicDistTwist = this.dicTwist.OrderBy(a => a.Key).Select((a, i) => new { index = i, item = a });
                // Last() throws InvalidOperationException when the table is empty or every key is
                // above the distance, so a length shorter than the smallest minLength never
                // reaches the ArgumentException below.
                int iprev = dicDistTwist.Where(a => a.item.Key <= distance).Last().index;
                if (iprev >= this.dicTwist.Count) throw new ArgumentException();
                var prev = dicDistTwist.Where(a => a.index == iprev).Select(a => a.item)
                    .First();
                // At or beyond the last row the value is held flat rather than extrapolated.
                if (iprev + 1 >= this.dicTwist.Count) return prev.Value;
                var next = dicDistTwist.Where(a => a.index == iprev + 1).Select(a => a.item)
                    .First();
                var dist_diff = next.Key - prev.Key;
                var twist_diff = next.Value - prev.Value;
                // Linear interpolation between neighbouring rows. With rows (3, 0.002) and (6,
                // 0.001), a length of 4.5 gives 0.002 + 1.5 / 3 * -0.001 = 0.0015.
                return prev.Value + (distance - Math.Min(prev.Key, next.Key)) / dist_diff * twist_diff;
            }

        } //class TwistTable

    } //class ItalyTwist

} //namespace Brimeto.Rw.Core.Track
