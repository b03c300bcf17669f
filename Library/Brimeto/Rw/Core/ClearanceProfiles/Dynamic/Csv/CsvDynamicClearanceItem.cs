/*
 * Holds one row of clearance offsets keyed by a global chainage, rejects any offset outside 0 to
 * 2, and maps the chainage onto a track's local stationing. Until LoadLocalChainage runs,
 * LocalChainage is NaN and OutOfRange is true, so a track must be loaded before the local chainage
 * is usable. ToString writes the row back as comma-separated text with the offsets scaled by 1000.
 */
using System;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Csv {
    public class CsvDynamicClearanceItem {
        private readonly double globalChainage;
        private readonly double left;
        private readonly double right;
        private readonly double top;
        private readonly double bottom;
        private double localChainage;
        private bool outOfRange;

        /// <summary>
        /// Only the four offsets are range-checked; the global chainage is stored as given.
        /// </summary>
        public CsvDynamicClearanceItem(double globalChainage, double left, double right, double top, double bottom) {
            ValidateValue(left,  nameof (left));
            ValidateValue(right, nameof (right));
            ValidateValue(top,   nameof (top));
            ValidateValue(bottom, nameof (bottom));
            this.globalChainage = globalChainage;
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
            // Unmapped state: LocalChainage stays NaN and OutOfRange stays true until
            // LoadLocalChainage is called with a track.
            this.LocalChainage = double.NaN;
            this.OutOfRange = true;
        }

        /// <summary>
        /// Accepts values from 0 to 2 inclusive and throws InvalidDataException otherwise, naming
        /// the offending parameter.
        /// </summary>
        private static void ValidateValue(double value, string name) {
            if (value < 0.0) {
                throw new InvalidDataException(string.Format(NumberFormatInfo.InvariantInfo, "Clearance value for {0} must not be negative, but is {1}.", name, value));
            }
            if (value > 2.0) {
                throw new InvalidDataException(string.Format(NumberFormatInfo.InvariantInfo, "Clearance value for {0} should not be larger than 2 meters, but is {1}.", name, value));
            }
        }

        public double GlobalChainage => this.globalChainage;

        public double Left => this.left;

        public double Right => this.right;

        public double Top => this.top;

        public double Bottom => this.bottom;

        public double LocalChainage {
            get => this.localChainage;
            private set => this.localChainage = value;
        }

        public bool OutOfRange {
            get => this.outOfRange;
            private set => this.outOfRange = value;
        }

        /// <summary>
        /// Maps GlobalChainage from the track's internal stationing to its local stationing,
        /// extrapolating linearly past either end.
        /// </summary>
        public void LoadLocalChainage(BSplineTrack track) {
            if (track == null)
                throw new ArgumentNullException(nameof (track));
            double internalBeginStation = track.InternalBeginStation;
            double internalEndStation = track.InternalEndStation;
            // A chainage exactly at the internal begin counts as out of range. Example: internal
            // begin 100, local begin 0 and global 95 give local chainage -5.
            if (this.GlobalChainage <= internalBeginStation) {
                double num = internalBeginStation - this.GlobalChainage;
                this.LocalChainage = track.LocalBeginStation - num;
                this.OutOfRange = true;
                return;
            }
            else if (this.GlobalChainage >= internalEndStation) {
                // Past the end the overshoot is added to the local end: internal end 200, local
                // end 120 and global 205 give 125.
                double num = this.GlobalChainage - internalEndStation;
                this.LocalChainage = track.LocalEndStation + num;
                this.OutOfRange = true;
                return;
            }
            else {
                // Only chainages strictly inside the internal range are evaluated on the track,
                // and only this path clears OutOfRange.
                this.LocalChainage = track.EvaluateAtInternalStation(this.GlobalChainage).LocalStation;
            }
            this.OutOfRange = false;
        }

        /// <summary>
        /// Offsets print multiplied by 1000, so 0.25 becomes 250; the chainage prints unscaled, all
        /// with invariant formatting.
        /// </summary>
        public override string ToString() {
            return string.Format(NumberFormatInfo.InvariantInfo, "{0},{1},{2},{3},{4}", this.GlobalChainage, this.Left * 1000.0, this.Right * 1000.0, this.Top * 1000.0, this.Bottom * 1000.0);
        }
    }
}
