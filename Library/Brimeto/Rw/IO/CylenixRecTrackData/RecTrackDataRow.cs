/*
 * Holds one immutable row of track survey data: point number, code, track-center coordinates,
 * gauge, inclination, chainage and the two reference rails. The constructor checks every input and
 * throws before it assigns any field, so each instance already meets those rules and nothing later
 * re-checks them. Rows sort by chainage alone, but equality and hashing use all ten stored values,
 * so two rows can compare as 0 and still be unequal. ToString builds an invariant-culture text for
 * display.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.CylenixRecTrackData
{
    /// <summary>
    /// Represents a "row" of information in the .recTPS disk cache file
    /// </summary>
    public sealed class RecTrackDataRow : IComparable<RecTrackDataRow>, IEquatable<RecTrackDataRow>
    {
        /// <summary>
        /// Both gauge limits are exclusive: the check rejects a gauge of exactly 0 or exactly 5 m.
        /// </summary>
        private const double MinGauge = 0; //[m]
        private const double MaxGauge = 5; //[m]
        /// <summary>
        /// Pi/6 radians is 30 degrees, used as an exclusive bound on the magnitude of the
        /// inclination in either direction.
        /// </summary>
        private const double MaxInclination = Math.PI / 6;

        /// <summary>
        /// Brimeto gemini cylenix survey computations team interface specifies POINT-NUMBER;CODE
        /// </summary>
        private readonly string _pointNumber;

        /// <summary>
        /// Brimeto gemini cylenix survey computations team interface specifies POINT-NUMBER;CODE
        /// Example: A55(R);19.800m
        /// </summary>
        private readonly string _code;

        /// <summary>
        /// Track center easting coordinate
        /// </summary>
        private readonly double _trackCenterEasting;

        /// <summary>
        /// Track center northing coordinate
        /// </summary>
        private readonly double _trackCenterNorthing;

        /// <summary>
        /// Track center elevation
        /// </summary>
        private readonly double _trackCenterElevation;

        /// <summary>
        /// Track gauge measurement
        /// </summary>
        private readonly double _gauge;

        /// <summary>
        /// Track inclination (buehlung) measurement
        /// </summary>
        private readonly double _inclinationCcw;

        /// <summary>
        /// Track chainage value
        /// </summary>
        private readonly double _chainage;

        /// <summary>
        /// Rail over which height value was measured
        /// </summary>
        private readonly Side _heightReferenceRail;

        /// <summary>
        /// Rail over which track (or catenary) position value was measured
        /// </summary>
        private readonly Side _positionReferenceRail;
        
        /// <summary>
        /// All arguments are checked in the order written, and the first failed check decides which
        /// exception is thrown.
        /// </summary>
        public RecTrackDataRow(string pointNumber, string code, double trackCenterEasting, double trackCenterNorthing,
            double trackCenterElevation, double gauge, double inclinationCcw, double chainage,
            Side heightReferenceRail, Side positionReferenceRail)
        {
            // IsNullOrEmpty rejects null and "", and the Trim test also rejects text made only of
            // whitespace, such as "   ".
            if (string.IsNullOrEmpty(pointNumber) || pointNumber.Trim().Length == 0)
                throw new ArgumentException("Point number must be a non-empty text.");
            // Only the first character is tested, so "007" and "0" are rejected while "70" passes.
            // No other check makes the text numeric.
            if (pointNumber.StartsWith("0"))
                throw new ArgumentException(
                    @"The point number is a positive integer number and therefore doesn't need the leading zeros.");
            // RW will read the file incorrectly, if the semicolons appear in the fields
            if (pointNumber.Contains(";".ToString(CultureInfo.InvariantCulture)))
                throw new ArgumentException("Semicolon is a delimiter and cannot be part of point number text.");
            // RW will read the file incorrectly, if the semicolons appear in the fields
            if (code != null && code.Contains(";".ToString(CultureInfo.InvariantCulture)))
                throw new ArgumentException("Semicolon is a delimiter and cannot be part of code text.");
            // Only NaN and infinity are rejected here. Negative or very large coordinates pass,
            // because no range is enforced.
            if (double.IsNaN(trackCenterEasting) || double.IsNaN(trackCenterNorthing) ||
                double.IsNaN(trackCenterElevation) ||
                double.IsInfinity(trackCenterEasting) || double.IsInfinity(trackCenterNorthing) ||
                double.IsInfinity(trackCenterElevation))
                throw new ArgumentOutOfRangeException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Track center coordinates must be valid number, point99={0:F3}mE,{1:F3}mN,Z={2:F3}m",
                        trackCenterEasting, trackCenterNorthing, trackCenterElevation));

            // For example, 1.435 passes, while 0, 5 and any negative value throw.
            if (double.IsNaN(gauge) || double.IsInfinity(gauge) || gauge <= MinGauge || gauge >= MaxGauge)
                throw new ArgumentOutOfRangeException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Gauge measurement must be valid number and inside extreme value limits of [0,5]m, G={0:F3}m",
                        gauge));

            // For example, 0.1 rad (about 5.7 degrees) passes, while ±0.53 rad throws because it
            // is at or beyond pi/6 (about 0.5236).
            if (double.IsNaN(inclinationCcw) || double.IsInfinity(inclinationCcw) ||
                Math.Abs(inclinationCcw) >= MaxInclination)
                throw new ArgumentOutOfRangeException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Inclination measurement must be valid number and inside extreme value limits of ±30degr, inc={0:F6}radian or {1:F1}deg",
                        inclinationCcw, inclinationCcw * 180.0 / Math.PI));
            // Chainage has no range limit. It must only be finite, so CompareTo never has to
            // handle NaN.
            if (double.IsNaN(chainage) || double.IsInfinity(chainage))
                throw new ArgumentOutOfRangeException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Chainage measurement must be valid number, chn={0:F3}m", chainage));

            // Fields are assigned only after every check has passed, so a throwing call never
            // yields a partly built row.
            _pointNumber = pointNumber;
            // A null code is stored as an empty string, so Code is never null, and a row built
            // with null equals one built with "".
            _code = code ?? string.Empty;
            _trackCenterEasting = trackCenterEasting;
            _trackCenterNorthing = trackCenterNorthing;
            _trackCenterElevation = trackCenterElevation;
            _gauge = gauge;
            _inclinationCcw = inclinationCcw;
            _chainage = chainage;
            _heightReferenceRail = heightReferenceRail;
            _positionReferenceRail = positionReferenceRail;
        }

        #region Public Properties

        public string PointNumber => _pointNumber;

        public string Code => _code;

        public double TrackCenterEasting => _trackCenterEasting;

        public double TrackCenterNorthing => _trackCenterNorthing;

        public double TrackCenterElevation => _trackCenterElevation;

        public double Gauge => _gauge;

        public double InclinationCcw => _inclinationCcw;

        public double Chainage => _chainage;

        public Side HeightReferenceRail => _heightReferenceRail;

        public Side PositionReferenceRail => _positionReferenceRail;

        /// <summary>
        /// A new Point3D is built on each access from the three stored coordinates.
        /// </summary>
        public Point3D TrackCenter => new Point3D(TrackCenterEasting, TrackCenterNorthing, TrackCenterElevation);

        #endregion

        /// <summary>
        /// The order uses chainage only, so rows with the same chainage but different point numbers
        /// compare as 0. A null other gives 1, which places null before every row.
        /// </summary>
        public int CompareTo(RecTrackDataRow other)
        {
            if (other == null)
                return 1;
            if (Chainage < other.Chainage)
                return -1;
            return Chainage > other.Chainage ? 1 : 0;
        }

        public override bool Equals(object obj)
        {
            // The as-cast turns a null or non-row argument into null, which the typed overload
            // reports as not equal.
            return Equals(obj as RecTrackDataRow);
        }

        public bool Equals(RecTrackDataRow other)
        {
            if (other == null)
                return false;
            // Doubles are compared exactly with no tolerance, so 1.0000001 and 1.0 make rows
            // unequal.
            return PointNumber == other.PointNumber
                   && Code == other.Code
                   && TrackCenterEasting.Equals(other.TrackCenterEasting)
                   && TrackCenterNorthing.Equals(other.TrackCenterNorthing)
                   && TrackCenterElevation.Equals(other.TrackCenterElevation)
                   && Gauge.Equals(other.Gauge)
                   && InclinationCcw.Equals(other.InclinationCcw)
                   && Chainage.Equals(other.Chainage)
                   && HeightReferenceRail == other.HeightReferenceRail
                   && PositionReferenceRail == other.PositionReferenceRail;
        }

        public override int GetHashCode()
        {
            // Each stored value's hash is folded in by multiplying the running value by 397 and
            // XOR-ing in the next one. The enum sides are cast to int. The fields used are the
            // same ones Equals compares, so equal rows give equal hashes.
            return (((((((((PointNumber != null ? PointNumber.GetHashCode() : 0) * 397 ^
                          (Code != null ? Code.GetHashCode() : 0))
                         * 397 ^ TrackCenterEasting.GetHashCode())
                        * 397 ^ TrackCenterNorthing.GetHashCode())
                       * 397 ^ TrackCenterElevation.GetHashCode())
                      * 397 ^ Gauge.GetHashCode())
                     * 397 ^ InclinationCcw.GetHashCode())
                    * 397 ^ Chainage.GetHashCode())
                   * 397 ^ (int)HeightReferenceRail)
                  * 397 ^ (int)PositionReferenceRail;
        }

        public override string ToString()
        {
            // For example, the code "A55(R)" becomes " (A55(R))", and an empty code adds nothing.
            string codeString = string.IsNullOrEmpty(Code) ? string.Empty : @" (" + Code + @")";
            // Invariant culture keeps '.' as the decimal separator, and the inclination is
            // converted from radians to degrees, so 0.1 rad prints as 5.7deg.
            return string.Format(CultureInfo.InvariantCulture,
                @"Row {0}{1}: Chainage = [{2:F3}]m, Gauge={3:F3}m, Incl={4:F1}deg, RH={5}",
                PointNumber, codeString, Chainage, Gauge, InclinationCcw * 180.0 / Math.PI, 
                HeightReferenceRail);
        }
    }
}
