using System;

using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    /// <summary>
    /// Abstract total-station polar measurement: Hz and V angles plus slope distance, taken from a
    /// station setup.
    /// </summary>
    public abstract class TotalstationMeasurement : PointMeasurement
    {
        #region Properties

        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// Punktkennung.
        /// </summary>
        public abstract string Code { get; set; }

        /// <summary>
        /// Horizontaler Winkel.
        /// </summary>
        public abstract double Hz { get; set; }

        /// <summary>
        /// Zenitwinkel.
        /// </summary>
        public abstract double V { get; set; }

        /// <summary>
        /// Schräge Entfernung.
        /// </summary>
        public abstract double Sd { get; set; }

        /// <summary>
        /// Orientierung Horizontal.
        /// </summary>
        public abstract double OrientationHz { get; set; }

        /// <summary>
        /// Tachymeter-Station.
        /// </summary>
        public abstract StationSetup TotalStation { get; set; }

        /// <summary>
        /// Zeitstempel.
        /// </summary>
        public abstract DateTime Timestamp { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Initiiert ein Objekt der Klasse <see cref="TotalstationMeasurement"/>. 
        /// </summary>
        /// <param name="name">Punktnummer.</param>
        /// <param name="east">Rechtswert in m.</param>
        /// <param name="north">Howert in m.</param>
        /// <param name="elevation">Höhe in m.</param>
        /// <param name="chainage">Chainage.</param>
        /// <param name="globalChainage">Globale Chainage.</param>
        /// <param name="code">Punktkennung.</param>
        /// <param name="hz">Horizontaler Winkel.</param>
        /// <param name="v">Zenitwinkel.</param>
        /// <param name="sd">Schräge Entfernung.</param>
        /// <param name="orientationHz">Orientierung Horizontal.</param>
        /// <param name="timestamp">Zeitstempel.</param>
        /// <param name="totalstation">Tachymeter-Station.</param>
        public abstract void Init(
            string name,
            string code,
            double chainage,
            double globalChainage,
            double east,
            double north,
            double elevation,
            double hz,
            double v,
            double sd,
            double orientationHz,
            DateTime timestamp,
            StationSetup totalstation
        );

        /// <summary>
        /// Copy initializer. Each concrete class defines how the TotalStation reference is taken
        /// over.
        /// </summary>
        public abstract void Init(
            TotalstationMeasurement tsMeasurement
        );

        #endregion
    }
}
