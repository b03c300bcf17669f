using System;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    /// <summary>
    /// Klasse für Stationierungs-Messungen, umfasst PointMeasurement und StationSetup.
    /// </summary>
    public abstract class ImsStationSetup : PointMeasurement
    {
        /// <summary>
        /// Initiiert ein Objekt der Klasse ImsStationSetup.
        /// </summary>
        /// <param name="name">Punktnummer, Stationsnummer.</param>
        /// <param name="code">Punktkennung, vordefinierter 3-stelliger Code.</param>
        /// <param name="east">Rechtswert in m.</param>
        /// <param name="north">Hochwert in m.</param>
        /// <param name="elevation">Höhe in m.</param>
        /// <param name="instrHeight">Instrumentenhöhe i.m.</param>
        /// <param name="scaleFactor">Maßstabsfaktor.</param>
        /// <param name="hzOri">Horizontale Orientierung.</param>
        /// <param name="rawElev">Ungefähre Höhe der Station (für Stationierung in Höhe berechnet).</param>
        /// <param name="scaleType">Typ des Maßstabsfaktors.</param>
        /// <param name="resectionType">Typ des Tachymeteranschlusses.</param>
        /// <param name="elevComputed">Gibt an, ob die Stationshöhe gemessen oder von Passpunkten berechnet wird.</param>
        /// <param name="date">Datum und Zeit der Stationierung.</param>
        /// <param name="tribrach">Dreifuß.</param>
        /// <param name="weather">Wetter.</param>
        public abstract void Init(
            string name,
            string code,
            double east,
            double north,
            double elevation,
            double instrHeight,
            double scaleFactor,
            double hzOri,
            double rawElev,
            ScaleFactorType scaleType,
            ResectionType resectionType,
            bool elevComputed,
            DateTime date,
            Tribrach tribrach,
            Weather weather
        );

        /// <summary>
        /// Instanziiert ein neues Objekt der Klasse ImsStationSetup.
        /// </summary>
        /// <param name="station">Objekt der Klasse ImsStationSetup.</param>
        public abstract void Init(
            ImsStationSetup station
        );

        /// <summary>
        /// Station setup this measurement belongs to.
        /// </summary>
        public abstract StationSetup StationSetup { get; set; }
    }
}
