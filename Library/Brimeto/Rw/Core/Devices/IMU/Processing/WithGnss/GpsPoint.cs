/*
 * Holds one GNSS fix: its position, horizontal and vertical deviation, number of averaged points
 * and time. The constructor checks only the deviations, and the public setters let any value be
 * stored later, which skips that check. The shared Undefined instance and IsUndefined mark a fix
 * that is missing.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing.WithGnss
{
    public class GpsPoint
    {
        /// <summary>
        /// Marks a missing fix; IsUndefined tests position and both deviations, so the zero point
        /// count and the time carry no meaning.
        /// </summary>
        public static readonly GpsPoint Undefined = new GpsPoint(Point3D.Undefined, double.NaN, double.NaN, 0, DateTime.Now);

        private Point3D position;
        private double deviationHorizontal;
        private double deviationVertical;
        private int averagedPoints;
        private DateTime time;

        /// <summary>
        /// Both deviations follow the same rule: for example, 2e8 becomes 5.0, while 0.02 and NaN
        /// stay as given.
        /// </summary>
        public GpsPoint(Point3D position, double devHorizontal, double devVertical, int averagedPoints, DateTime time)
        {
            this.Position = position;
            // Deviations of 100000000 or more are replaced by 5.0; NaN is kept so that an
            // undefined point stays undefined.
            this.DeviationHorizontal = devHorizontal < 100000000 || double.IsNaN(devHorizontal) ? devHorizontal : 5.0;
            this.DeviationVertical = devVertical < 100000000 || double.IsNaN(devVertical) ? devVertical : 5.0;
            this.AveragedPoints = averagedPoints;
            this.Time = time;
        }

        public Point3D Position { get => this.position; set => this.position = value; }

        public double DeviationHorizontal { get => this.deviationHorizontal; set => this.deviationHorizontal = value; }

        public double DeviationVertical { get => this.deviationVertical; set => this.deviationVertical = value; }

        public int AveragedPoints { get => this.averagedPoints; set => this.averagedPoints = value; }

        public DateTime Time { get => this.time; set => this.time = value; }

        public bool IsUndefined()
        {
            // All three tests must hold, so a defined position with NaN deviations is not
            // undefined.
            return this.Position.IsUndefined && double.IsNaN(this.DeviationHorizontal) && double.IsNaN(this.DeviationVertical);
        }

        public override string ToString()
        {
            // Invariant formatting keeps the decimal separator the same in every culture; Time is
            // not passed to the format.
            return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(507), this.Position, this.DeviationHorizontal, this.DeviationVertical, this.AveragedPoints);
        }
    }
}
