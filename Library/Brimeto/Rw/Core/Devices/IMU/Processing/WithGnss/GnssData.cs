using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing.WithGnss
{
    /// <summary>
    /// Data for using with GNSS IMU units
    /// </summary>
    public sealed class GnssData
    {
        private readonly Vector3D antennaOffset;
        private readonly IReadOnlyDictionary<string, GpsPoint> measuredGnssPoints;

        /// <summary>
        /// Each access builds a new instance with an undefined antenna offset and no points.
        /// </summary>
        internal static GnssData Empty
        {
            get { return new GnssData(); }
        }

        private GnssData()
        {
            this.antennaOffset = Vector3D.Undefined;
            this.measuredGnssPoints = new Dictionary<string, GpsPoint>();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        public bool IsEmpty => this.MeasuredGnssPoints.Count == 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="GnssData"/> class.
        /// </summary>
        /// <param name="antennaOffset">Vector from the Reference Point of IMU14 unit to GPS antenna. (Unit 1 = 1m)</param>
        /// <param name="measuredGnssPoints">All GPS points, which are near defined chainage GnssMeasurementPoint</param>
        /// <exception cref="System.ArgumentException">Antennaoffset cannot be undefined</exception>
        /// <exception cref="System.ArgumentNullException">measuredGnssPoints</exception>
        public GnssData(Vector3D antennaOffset, IEnumerable<Tuple<string, GpsPoint>> measuredGnssPoints)
        {
            // An undefined offset is rejected up front so later antenna corrections always have a
            // usable vector.
            if (antennaOffset.IsUndefined)
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(468));

            this.antennaOffset = antennaOffset;
            if (measuredGnssPoints == null)
                throw new ArgumentNullException(ResourceStrings.GetString(486));
            // ToDictionary throws on a duplicate or null name, so every point name must be unique.
            this.measuredGnssPoints = measuredGnssPoints.ToDictionary(p=>p.Item1, p=>p.Item2);
        }

        /// <summary>
        /// Gets the vector from the Reference Point of IMU14 unit to GPS antenna. (Unit 1 = 1m).
        /// </summary>
        public Vector3D AntennaOffset
        {
            get { return this.antennaOffset; }
        }

        /// <summary>
        /// Gets the measured GPS points.
        /// </summary>
        public IReadOnlyDictionary<string, GpsPoint> MeasuredGnssPoints
        {
            get { return this.measuredGnssPoints; }
        }
    }
}
