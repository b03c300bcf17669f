using System;
using System.Collections.Generic;

namespace Brimeto.Rw.IO.CylenixRecTrackData
{
    /// <summary>
    /// The contents of a track data file: header values and the rows in chainage order.
    /// </summary>
    public sealed class RecTrackData
    {
        /// <summary>
        /// Format version 1.1 carries the header section with the metadata.
        /// </summary>
        public static readonly Version CurrentFormatVersion = new Version(1, 1);

        private readonly List<RecTrackDataRow> data = new List<RecTrackDataRow>();

        public List<RecTrackDataRow> Data => data;

        public string Name { get; set; }

        /// <summary>NaN until set, so a file without the header value is refused.</summary>
        public double ReferenceGauge { get; set; } = double.NaN;

        /// <summary>NaN until set, so a file without the header value is refused.</summary>
        public double CantBase { get; set; } = double.NaN;
    }
}
