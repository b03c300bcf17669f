using System;
using System.Collections;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Calibration.Comparer
{
    /// <summary>
    /// Vergleicht zwei GaugeCalibrationResults anhand deren Timestamp
    /// </summary>
    public class GaugeCalibResultTimeComparer : IComparer<GaugeCalibrationResult>
    {
        /// <summary>
        /// Vergleichsfunktion der zwei GaugeCalibrationResults
        /// </summary>
        /// <param name="calibA">Erstes GaugeCalibrationResult</param>
        /// <param name="calibB">Zweites GaugeCalibrationResult</param>
        /// <returns>-1 calibA date kleinerem Datum als calibB, 0 gleiches Datum oder 1 calibA hat ein grösseres Datum als calibB</returns>
        public int Compare(GaugeCalibrationResult calibA, GaugeCalibrationResult calibB)
        {
            // Orders ascending by Timestamp. A null argument throws NullReferenceException. Equal
            // times return 0, so sorting leaves their order unspecified.
            return calibA.Timestamp.CompareTo(calibB.Timestamp);
        }
    }
}
