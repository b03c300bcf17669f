using System;
using System.Globalization;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Chainage
{
    /// <summary>
    /// Defines the mathematical mapping from one coordinate along the track to another.
    /// </summary>
    public sealed class StationEquation
    {
        #region Member variables

        private readonly bool _isOverLength;
        private readonly double _plainEquationStation;
        private readonly double _plainStartStation;
        private readonly double _plainEndStation;

        #endregion 

        #region Constructor

        /// <summary>
        /// Initializes an instance of <see cref="T:Brimeto.Rw.Core.Track.Chainage.StationEquation" /> with
        /// a given mapping from the given <paramref name="rawStartStation" /> and
        /// <paramref name="rawEndStation" /> string representation to a real-valued
        /// <paramref name="internalStation" />.
        /// </summary>
        /// <example>
        /// A common value for the internal station, as we are defining it here, is equal to rawEndStation.
        /// </example>
        // ReSharper disable once TooManyDependencies
        public StationEquation(double rawStartStation, double rawEndStation, 
            double internalStation)
        {
            // The internal station is kept as given and is not reordered with the raw stations, so
            // it anchors both the overlength and the normal case.
            _plainEquationStation = internalStation;

            // A raw start above the raw end marks an overlength, where a stretch is measured
            // twice. The pair is stored sorted, so PlainStartStation is always the lower value and
            // PlainEndStation the higher. Equal raw stations count as a normal equation with a
            // zero delta.
            if (rawStartStation > rawEndStation)
            {
                _isOverLength = true;
                _plainStartStation = rawEndStation;
                _plainEndStation = rawStartStation;
            }
            else
            {
                _isOverLength = false;
                _plainStartStation = rawStartStation;
                _plainEndStation = rawEndStation;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value denoting whether this instance represents an overlength,
        /// indicated by the raw start station being greater than the raw end station.
        /// </summary>
        public bool IsOverLength
        {
            get { return _isOverLength; }
        }

        /// <summary>
        /// Gets the internal line/curve key value that would be used to find the
        /// internal equation start station given the raw start station, whether
        /// it is overlength or not.
        /// </summary>
        public double InternalStartStation
        {
            get
            {
                // For an overlength the internal range is widened around the equation station by
                // the size of the overlap. For example, internal 100 with raw 105 and 100 gives 95
                // here and 105 for the end. For a normal equation both ends collapse to the
                // equation station.
                return IsOverLength ? InternalEquationStation - Math.Abs(Delta) : 
                    InternalEquationStation;
            }
        }

        /// <summary>
        /// Gets the normal internal line/curve key value indicating where on 
        /// the internal chainline this instance represents.
        /// </summary>
        public double InternalEquationStation
        {
            get { return _plainEquationStation; }
        }

        /// <summary>
        /// Gets the internal line/curve key value that would be used to find the
        /// internal equation end station given the raw end station, whether
        /// it is overlength or not.
        /// </summary>
        public double InternalEndStation
        {
            get
            {
                return IsOverLength ? InternalEquationStation + Math.Abs(Delta) : 
                    InternalEquationStation;
            }
        }

        /// <summary>
        /// Computes and returns the difference between the start and end
        /// raw stations of this instance, maintaining overlength and underlength sign conventions.
        /// </summary>
        public double Delta
        {
            get 
            { 
                // Because the plain stations are sorted, this is never positive for an overlength
                // and never negative otherwise. Raw 105 and 100 give -5, and raw 100 and 105 give
                // +5.
                return (IsOverLength) ? PlainStartStation - PlainEndStation : 
                    PlainEndStation - PlainStartStation; 
            }
        }

        /// <summary>
        /// Gets a <see cref="Station" /> instance representing the
        /// raw id of this instance of <see cref="StationEquation" />.
        /// </summary>
        public Station StartStation
        {
            get
            {
                // Only an overlength start is shown in overlength notation. The returned value is
                // always the raw start station, which is the higher plain station for an overlength.
                return IsOverLength ? new Station(PlainEndStation).ToOverlengthNotation() : 
                    new Station(PlainStartStation);
            }
        }

        /// <summary>
        /// Gets the station instance representation of this equations start key value
        /// along the chainline
        /// </summary>
        /// <remarks>
        /// For an equation defined as 
        /// 0.00 = 5.00 Equation
        /// the equation station would be 0.00
        /// </remarks>
        public Station EquationStation
        {
            get { return new Station(PlainStartStation); }
        }

        /// <summary>
        /// Gets the <see cref="StationEquation"/> end station.
        /// </summary>
        /// <remarks>
        /// For and equation defined as 
        /// 0.00 = 5.00 Equation
        /// the end station at 5.00.
        /// </remarks>
        public Station EndStation
        {
            get { return new Station(PlainEndStation); }
        }
        
        /// <summary>
        /// Gets the min (start station) of the raw station equation definition.
        /// </summary>
        public double PlainStartStation
        {
            get { return _plainStartStation; }
        }

        /// <summary>
        /// Gets the max (end station) of the raw station equation definition.
        /// </summary>
        public double PlainEndStation
        {
            get { return _plainEndStation; }
        }

        #endregion

        /// <summary>
        /// Determines if the given <paramref name="globalStation"/> falls between
        /// this instances raw equation stations.
        /// </summary>
        /// <param name="globalStation">The station to test.</param>
        /// <returns>True if the given station falls between the raw equation stations.</returns>
        public bool Contains(double globalStation)
        {
            // The interval is half-open, so the lower station counts as inside and the upper one
            // does not. With equal stations it contains nothing.
            return (PlainStartStation <= globalStation) && (globalStation < PlainEndStation);
        }

        /// <summary>
        /// Determines if the given <paramref name="globalStation"/> falls between
        /// this instances raw equation stations.
        /// </summary>
        /// <param name="globalStation">The station to test.</param>
        /// <returns>True if the given station falls between the raw equation stations.</returns>
        public bool Contains(Station globalStation)
        {
            return Contains(globalStation.Value);
        }

        /// <summary>
        /// Returns the formatted stations of the equation as a pair.
        /// For an overlength, the first value is the end station in overlength
        /// notation and the second value is the start station; otherwise the
        /// first value is the start station and the second value the end station.
        /// </summary>
        public (string asAheadAndBack, string asBackAndAhead) ToString(
            GlobalStationFormat fmt, 
            UnitDisplayStyle style,
            IFormatProvider provider,
            bool appendUnitSymbol = false)
        {
            string outAsAheadNBack;
            string outAsBackNAhead;

            if (IsOverLength)
            {
                var delta = Math.Abs(Delta);
                // A synthetic chainage line is built so the overlength station can be expressed in
                // overlength notation. Its stations are padded below the start and above the end.
                // For example, start 100 and end 105 give stations 94, 101 and 115, with values 0,
                // 6 and 0.
                var stations = new[] { PlainStartStation - delta - 1.0, PlainStartStation + 1.0, PlainEndStation + 10.0 };
                var values = new[] { 0.0, delta + 1.0, 0.0 };
                var chainageLine = new ChainageLine(
                    new[] { new Point3D(InternalStartStation, 0.0, 0.0), new Point3D(InternalEndStation, 0.0, 0.0) },
                    stations,
                    values);

                // The higher plain station, flagged as overlength, comes first and the lower one
                // second. This matches the order of the non-overlength branch, which puts start
                // first and end second.
                var overlengthStation = new Station(PlainEndStation, true, chainageLine);
                var startStation = new Station(PlainStartStation);
                outAsAheadNBack = overlengthStation.Format(fmt, style, provider, appendUnitSymbol);
                outAsBackNAhead = startStation.Format(fmt, style, provider, appendUnitSymbol);
            }
            else
            {
                outAsAheadNBack = new Station(PlainStartStation).Format(fmt, style, provider, appendUnitSymbol);
                outAsBackNAhead = new Station(PlainEndStation).Format(fmt, style, provider, appendUnitSymbol);
            }

            return (outAsAheadNBack, outAsBackNAhead);
        }

        /// <summary>
        /// Returns a string representation of the station equation in the form
        /// start / delta / end, with start and end swapped for an overlength.
        /// </summary>
        /// <returns>A string representation of the station equation.</returns>
        public override string ToString()
        {
            var formatInfo = NumberFormatInfo.InvariantInfo;
            // The invariant format info and F2 keep this output the same in every culture. For an
            // overlength the order is higher, delta, lower, so raw 105 and 100 print as "105.00 /
            // -5.00 / 100.00".
            return (IsOverLength) ?
                string.Format(formatInfo, "{0:F2} / {1:F2} / {2:F2}", PlainEndStation, Delta, PlainStartStation) :
                string.Format(formatInfo, "{0:F2} / {1:F2} / {2:F2}", PlainStartStation, Delta, PlainEndStation);
        }

        /// <summary>
        /// Returns a string value of the equation using the given <paramref name="format"/>,
        /// where {0} is the min station, {1} the max station and {2} the delta.
        /// For an overlength, the min station is given in overlength notation on the
        /// given <paramref name="chainageLine"/>.
        /// </summary>
        public string Format(
            GlobalStationFormat fmt, 
            UnitDisplayStyle style,
            IFormatProvider provider,
            ChainageLine chainageLine,
            string format)
        {
            var min = new Station(PlainStartStation);
            var max = new Station(PlainEndStation);

            // For an overlength the higher plain station becomes {0} in overlength notation on the
            // caller's chainage line, and the lower one becomes {1}. The caller must supply a
            // chainage line that is usable for that station.
            if (IsOverLength)
            {
                min = new Station(PlainEndStation, true, chainageLine);
                max = new Station(PlainStartStation);
            }

            var outMin = min.Format(fmt, style, provider, false);
            var outMax = max.Format(fmt, style, provider, false);

            // The delta is formatted with the current culture rather than the given provider. Its
            // number of decimals follows the display style.
            var delta = Delta.ToString("F" + style.DecimalPlaces);

            // The format string must not use any placeholder above {2}.
            return string.Format(provider, format, outMin, outMax, delta);
        }
    }
}
