/*
 * Holds the horizontal and vertical versines of one chord, together with its position and cant
 * option, and converts them into radii for TrackChordCalculator.TryGetVersinesAndRadius.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Track
{
    public readonly struct TrackChordVersines
    {
        public readonly TrackChordPosition Position;

        public readonly bool PerpendicularToCant;

        /// <summary>
        /// Horizontal Versine in meters.
        /// </summary>
        public readonly double Horizontal;

        /// <summary>
        /// Vertical Versine in meters.
        /// </summary>
        public readonly double Vertical;

        public TrackChordVersines(TrackChordPosition position, bool perpendicularToCant, double horizontal, double vertical)
        {
            Position = position;
            PerpendicularToCant = perpendicularToCant;
            Horizontal = horizontal;
            Vertical = vertical;
        }

        /// <summary>
        /// The horizontal radius is the negated formula result, while the vertical radius keeps the
        /// formula's sign.
        /// </summary>
        internal void ComputeRadii(double chordLenHalf, out double radiusH, out double radiusV)
        {
            radiusH = -GetSingleRadius(chordLenHalf, Horizontal);
            radiusV = GetSingleRadius(chordLenHalf, Vertical);
        }

        /// <summary>
        /// Uses radius = v/2 + L²/(8v) with L as halfLen: a versine of 0.01 with halfLen 20 gives
        /// 0.005 + 400/0.08 = 5000.005. Versines within ±1E-20 map to an infinite radius, which is
        /// positive for zero or positive values.
        /// </summary>
        private static double GetSingleRadius(double halfLen, double versine)
        {
            var radius = versine;
            const double limitMin = -1E-20;

            if (radius < limitMin || radius > 1E-20)
                return radius / 2 + Math.Pow(halfLen, 2) / (8 * radius);
            if (radius >= 0)
                return double.PositiveInfinity;

            return double.NegativeInfinity;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Versines are stored in meters but shown in millimetres with one decimal, using
            // invariant culture.
            return string.Format(CultureInfo.InvariantCulture, "H: {0:N1}mm, V:{1:N1}mm ({2}) ", Horizontal * 1000, Vertical * 1000, Position);
        }
    }
}
