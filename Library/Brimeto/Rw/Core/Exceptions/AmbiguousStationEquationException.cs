using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Exceptions
{
    /// <summary>
    /// This exception is thrown if a <see cref="Recording.IRecordedItem"/> is associated with an ambiguous station equation. This occurs if the recorded chainages before and after the
    /// station equation are mapped onto the same station value.
    /// </summary>
    public sealed class AmbiguousStationEquationException : Exception
    {
        /// <summary>
        /// Constructor of class <see cref="AmbiguousStationEquationException"/>.
        /// </summary>
        /// <param name="stationFrom">Station the ambiguous station range starts at.</param>
        /// <param name="stationTo">Station the ambiguous station range ends at.</param>
        public AmbiguousStationEquationException(double stationFrom, double stationTo)
            : base(string.Format(NumberFormatInfo.InvariantInfo, @"Station {0} is ambiguous because it is associated with multiple recorded chainages.", stationTo))
        {
            // Both bounds are kept so a handler can locate the station range that is mapped twice.
            StationFrom = stationFrom;
            StationTo = stationTo;
        }

        /// <summary>
        /// Station range that maps to the same station in another station range.
        /// </summary>
        public double StationFrom { get; private set; }

        /// <summary>
        /// Station range that maps to the same station in another station range.
        /// </summary>
        public double StationTo { get; private set; }
    }
}
