using System;
using System.Collections;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Calibration.Comparer
{
    /// <summary>
    /// Vergleicht zwei InclinationCalibrationResult anhand deren Timestamp
    /// </summary>
    public class InclinationCalibResultTimeComparer : IComparer<InclinationCalibrationResult>
    {
        /// <summary>
        /// Vergleichsfunktion der zwei InclinationCalibrationResult
        /// </summary>
        /// <param name="calibA">Erstes InclinationCalibrationResult</param>
        /// <param name="calibB">Zweites InclinationCalibrationResult</param>
        /// <returns>-1 calibA date kleinerem Datum als calibB, 0 gleiches Datum oder 1 calibA hat ein grösseres Datum als calibB</returns>
        public int Compare(InclinationCalibrationResult calibA, InclinationCalibrationResult calibB)
        {
            // Sorts ascending by Timestamp, oldest first. A null result throws
            // NullReferenceException. Equal timestamps give 0, so List.Sort may reorder them.
            return calibA.Timestamp.CompareTo(calibB.Timestamp);
        }
    }
}
