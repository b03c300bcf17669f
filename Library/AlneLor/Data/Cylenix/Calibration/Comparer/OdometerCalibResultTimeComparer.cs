using System;
using System.Collections;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Calibration.Comparer
{
    /// <summary>
    /// Vergleicht zwei OdometerCalibrationsResults anhand deren Timestamp
    /// </summary>
    public class OdometerCalibResultTimeComparer : IComparer<OdometerCalibrationResult>
    {
        /// <summary>
        /// Vergleichsfunktion der zwei OdometerCalibrationResults
        /// </summary>
        /// <param name="calibA">Erstes OdometerCalibrationResult</param>
        /// <param name="calibB">Zweites OdometerCalibrationResult</param>
        /// <returns>-1 calibA date kleinerem Datum als calibB, 0 gleiches Datum oder 1 calibA hat ein grösseres Datum als calibB</returns>
        public int Compare(OdometerCalibrationResult calibA, OdometerCalibrationResult calibB)
        {
            // Ascending by Timestamp, oldest first. Null arguments throw NullReferenceException.
            // Ties return 0, and their relative order after sorting is not fixed.
            return calibA.Timestamp.CompareTo(calibB.Timestamp);
        }
    }
}
