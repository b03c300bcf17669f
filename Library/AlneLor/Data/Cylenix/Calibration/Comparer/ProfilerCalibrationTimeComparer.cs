using System;
using System.Collections;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Calibration.Comparer
{
    /// <summary>
    /// Vergleicht zwei Profilerkalibrationen anhand des Timestamps
    /// </summary>
    public class ProfilerCalibrationTimeComparer : IComparer<ProfilerCalibration>
    {
        /// <summary>
        /// Vergleichsfunktion für die Sortierung der Profilerkalibrationen nach Zeitstempel
        /// </summary>
        /// <param name="calibA">Erste Profilerkalibration</param>
        /// <param name="calibB">Zweite Profilerkalibration</param>
        /// <returns>Vergleichswert (-1 kleiners, 0 gleiches oder 1 grösseres Datum)</returns>
        public int Compare(ProfilerCalibration calibA, ProfilerCalibration calibB)
        {
            // Ascending by Timestamp. A null calibration throws NullReferenceException. Equal
            // times return 0, so sorting does not keep their order.
            return calibA.Timestamp.CompareTo(calibB.Timestamp);
        }
    }
}
