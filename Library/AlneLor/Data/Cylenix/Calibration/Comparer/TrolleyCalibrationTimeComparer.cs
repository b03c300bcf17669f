using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace AlneLor.Data.Cylenix.Calibration.Comparer
{
    /// <summary>
    /// Vergleicht zwei Trolleykalibrationen anhand des Timestamps
    /// </summary>
    public class TrolleyCalibrationTimeComparer : IComparer<TrolleyCalibration>
    {
        /// <summary>
        /// Vergleichsfunktion für die Sortierung der Trolleykalibrationen nach Zeitstempel
        /// </summary>
        /// <param name="calibA">Erstes Trolleyobjekt</param>
        /// <param name="calibB">Zweites Trolleyobjekt</param>
        /// <returns>Vergleichswert (-1 kleiners, 0 gleiches oder 1 grösseres Datum)</returns>
        public int Compare(TrolleyCalibration calibA, TrolleyCalibration calibB)
        {
            // Ascending by Timestamp. A null calibration throws NullReferenceException.
            // Calibrations with equal times return 0 and may be reordered by sorting.
            return calibA.Timestamp.CompareTo(calibB.Timestamp);
        }
    }
}
