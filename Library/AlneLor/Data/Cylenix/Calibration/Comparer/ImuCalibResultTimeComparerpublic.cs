using System;
using System.Collections;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Calibration.Comparer
{
    /// <summary>
    /// Vergleicht zwei ImuCalibrationResults anhand deren Timestamp
    /// </summary>
    public class ImuCalibResultTimeComparerpublic : IComparer<ImuCalibrationResult>
    {
        /// <summary>
        /// Vergleichsfunktion der zwei ImuCalibrationResults
        /// </summary>
        /// <param name="calibA">Erstes ImuCalibrationResult</param>
        /// <param name="calibB">Zweites ImuCalibrationResult</param>
        /// <returns>-1 calibA date kleinerem Datum als calibB, 0 gleiches Datum oder 1 calibA hat ein grösseres Datum als calibB</returns>
        public int Compare(ImuCalibrationResult calibA, ImuCalibrationResult calibB)
        {
            // Orders ascending by Timestamp. Null arguments throw NullReferenceException. Equal
            // timestamps compare as 0 and may end up in any order.
            return calibA.Timestamp.CompareTo(calibB.Timestamp);
        }
    }
}
