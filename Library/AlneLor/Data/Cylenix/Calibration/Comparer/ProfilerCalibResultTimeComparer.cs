using System;
using System.Collections;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Calibration.Comparer
{
    /// <summary>
    /// Vergleicht zwei ProfilerCalibrationResult anhand deren Timestamp
    /// </summary>
    public class ProfilerCalibResultTimeComparer : IComparer<ProfilerCalibrationResult>
    {
        /// <summary>
        /// Vergleichsfunktion der zwei ProfilerCalibrationResults
        /// </summary>
        /// <param name="calibA">Erstes ProfilerCalibrationResult</param>
        /// <param name="calibB">Zweites ProfilerCalibrationResult</param>
        /// <returns>-1 calibA date kleinerem Datum als calibB, 0 gleiches Datum oder 1 calibA hat ein grösseres Datum als calibB</returns>
        public int Compare(ProfilerCalibrationResult calibA, ProfilerCalibrationResult calibB)
        {
            // Ascending by Timestamp, oldest first. A null argument throws NullReferenceException.
            // Ties return 0 and may be reordered by sorting.
            return calibA.Timestamp.CompareTo(calibB.Timestamp);
        }
    }
}
