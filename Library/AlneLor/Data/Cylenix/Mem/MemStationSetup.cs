using System;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Mem;

/// <summary>
/// Klasse MemStationSetup als Hilfsklasse
/// </summary>
public class MemStationSetup : StationSetup
{
    #region private Variablen

    /// <summary>
    /// member variable
    /// </summary>
    private string iep;

    /// <summary>
    /// member variable
    /// </summary>
    private string ieq;

    /// <summary>
    /// member variable
    /// </summary>
    private double ier;

    /// <summary>
    /// member variable
    /// </summary>
    private double ies;

    /// <summary>
    /// member variable
    /// </summary>
    private double iet;

    /// <summary>
    /// member variable
    /// </summary>
    private double ieu;

    /// <summary>
    /// member variable
    /// </summary>
    private double iev;

    /// <summary>
    /// member variable
    /// </summary>
    private bool iew;

    /// <summary>
    /// member variable
    /// </summary>
    private ScaleFactorType iex;

    /// <summary>
    /// member variable
    /// </summary>
    private ResectionType iey;

    /// <summary>
    /// member variable
    /// </summary>
    private Tribrach iez;

    /// <summary>
    /// member variable
    /// </summary>
    private Weather ifa;

    /// <summary>
    /// member variable
    /// </summary>
    private Totalstation ifb;

    /// <summary>
    /// member variable
    /// </summary>
    private DateTime ifc;

    /// <summary>
    /// member variable
    /// </summary>
    private readonly List<BackSight> ifd;

    /// <summary>
    /// member variable
    /// </summary>
    private string ife;

    /// <summary>
    /// member variable
    /// </summary>
    private double iff;

    /// <summary>
    /// member variable
    /// </summary>
    private double ifg;

    /// <summary>
    /// member variable
    /// </summary>
    private double ifh;

    #endregion

    #region ctor

    /// <summary>
    /// Standardkonstruktor.
    /// </summary>
    public MemStationSetup()
    {
        // The list is created only here and the field is readonly, so BackSights is never null.
        // Callers add and remove items through the same instance.
        ifd = [];
    }

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// Stationsname
    /// </summary>
    public override string StationName
    {
        get => iep;
        set => iep = value;
    }

    /// <summary>
    /// Stationiernummer, z. B. die NXML-Punktnummer
    /// </summary>
    public override string StationCode
    {
        get => ieq;
        set => ieq = value;
    }

    /// <summary>
    /// Standpunkt, m
    /// </summary>
    public override double InstrumentHeight
    {
        get => ier;
        set => ier = value;
    }

    /// <summary>
    /// Maƒüstabsfaktor, Gauƒü-Kr√ºger oder UTM-Matrix, Achtung: bereits redumiert!, also R = (Ri - Rk) / (Ri * Rk) + 1.0, e = Bm / (2 * R), e0 = e / (1 - e) + 1.0
    /// </summary>
    public override double ScaleFactor
    {
        // The value is stored exactly as given and never reduced again here. Callers must pass an
        // already reduced factor, or it gets applied twice.
        get => ies;
        set => ies = value;
    }

    /// <summary>
    /// Maƒüstab der Projektion
    /// </summary>
    public override double ProjectionScale
    {
        get => iet;
        set => iet = value;
    }

    /// <summary>
    /// Richtungsorientierung in Gon, Radians
    /// </summary>
    public override double HzOrientation
    {
        // Stored in radians, matching the unit used by the station result orientation.
        get => ieu;
        set => ieu = value;
    }

    /// <summary>
    /// Ursprungswert H0, m, Rohwert
    /// </summary>
    public override double RawElevation
    {
        get => iev;
        set => iev = value;
    }

    /// <summary>
    /// Berechnung wird mit berechnetem H0-Wert fortgesetzt
    /// </summary>
    public override bool ElevComp
    {
        get => iew;
        set => iew = value;
    }

    /// <summary>
    /// Maƒüstabstyp
    /// </summary>
    public override ScaleFactorType ScaleType
    {
        get => iex;
        set => iex = value;
    }

    /// <summary>
    /// Stationierungstyp
    /// </summary>
    public override ResectionType ResecType
    {
        get => iey;
        set => iey = value;
    }

    /// <summary>
    /// Stativ-Tribrach
    /// </summary>
    public override Tribrach Tribrach
    {
        get => iez;
        set => iez = value;
    }

    /// <summary>
    /// Wetter-Bedingungen
    /// </summary>
    public override Weather Weather
    {
        get => ifa;
        set => ifa = value;
    }

    /// <summary>
    /// Totalstation-Information
    /// </summary>
    public override Totalstation TotalStation
    {
        get => ifb;
        set => ifb = value;
    }

    /// <summary>
    /// Statinonierungsdatum
    /// </summary>
    public override DateTime Date
    {
        // DateTime is a value type, so this reads DateTime.MinValue until it is set.
        get => ifc;
        set => ifc = value;
    }

    /// <summary>
    /// Rückblickliste mit Rückblickziel-Information
    /// </summary>
    public override List<BackSight> BackSights => ifd;

    /// <summary>
    /// Stationsname
    /// </summary>
    public override string Name
    {
        // Name and StationName are separate fields. Only the long Init sets both to the same
        // value.
        get => ife;
        set => ife = value;
    }

    /// <summary>
    /// Koordinate, Rechtswert, m
    /// </summary>
    public override double East
    {
        get => iff;
        set => iff = value;
    }

    /// <summary>
    /// Koordinate, Hochwert, m
    /// </summary>
    public override double North
    {
        get => ifg;
        set => ifg = value;
    }

    /// <summary>
    /// Koordinate, Höhe, m
    /// </summary>
    public override double Elevation
    {
        get => ifh;
        set => ifh = value;
    }

    /// <summary>
    /// Initialisierung der Werte. 
    /// </summary>
    /// <param name="name">Stationsname</param>
    /// <param name="code">Stationiernummer, z. B. die NXML-Punktnummer</param>
    /// <param name="east">Koordinate, Rechtswert, m</param>
    /// <param name="north">Koordinate, Hochwert, m</param>
    /// <param name="elevation">Koordinate, Höhe, m</param>
    /// <param name="instrHeight">Standpunkt, m</param>
    /// <param name="scaleFactor">Maƒüstabsfaktor</param>
    /// <param name="projectionScale">Maƒüstab der Projektion</param>
    /// <param name="hzOri">Richtung in Gon/Radians</param>
    /// <param name="rawElev">Ursprungswert H0, m, Rohwert</param>
    /// <param name="scaleType">Maƒüstabstyp</param>
    /// <param name="resectionType">Stationierungstyp</param>
    /// <param name="elevComputed">Berechnung wird mit berechnetem H0-Wert fortgesetzt</param>
    /// <param name="date">Stationierungsdatum</param>
    /// <param name="tribrach">Stativ-Tribrach</param>
    /// <param name="weather">Wetter-Bedingungen</param>
    public override void Init(string name, string code, double east, double north, double elevation, double instrHeight, double scaleFactor, double projectionScale, double hzOri, double rawElev, ScaleFactorType scaleType, ResectionType resectionType, bool elevComputed, DateTime date, Tribrach tribrach, Weather weather)
    {
        // Every property except BackSights is overwritten here, so any values set earlier are
        // lost. The back-sight list is left as it is.
        East = east;
        North = north;
        Elevation = elevation;
        InstrumentHeight = instrHeight;
        ScaleFactor = scaleFactor;
        ScaleType = scaleType;
        HzOrientation = hzOri;
        RawElevation = rawElev;
        ResecType = resectionType;
        ElevComp = elevComputed;
        Date = date;
        Weather = weather;
        Tribrach = tribrach;
        ProjectionScale = projectionScale;
        StationName = name;
        StationCode = code;
        // Name takes the same argument as StationName, so the two match right after Init.
        Name = name;
    }

    /// <summary>
    /// Initialisierung der Werte. 
    /// </summary>
    /// <param name="station">basale Stationierungs-Informationen BasicStationSetup</param>
    public override void Init(BasicStationSetup station)
    {
        Init(station.Name, station.StationCode, station.East, station.North, station.Elevation, station.InstrumentHeight, station.ScaleFactor, station.ProjectionScale, station.HzOrientation, station.RawElevation, station.ScaleType, station.ResecType, station.ElevComp, station.Date, station.Tribrach, station.Weather);
        foreach(var item in station.BackSights)
        {
            BackSights.Add(item);
        }
    }

    #endregion
}
