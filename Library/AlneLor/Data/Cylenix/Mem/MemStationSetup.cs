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
    private string _stationName;

    /// <summary>
    /// member variable
    /// </summary>
    private string _stationCode;

    /// <summary>
    /// member variable
    /// </summary>
    private double _instrumentHeight;

    /// <summary>
    /// member variable
    /// </summary>
    private double _scaleFactor;

    /// <summary>
    /// member variable
    /// </summary>
    private double _projectionScale;

    /// <summary>
    /// member variable
    /// </summary>
    private double _hzOrientation;

    /// <summary>
    /// member variable
    /// </summary>
    private double _rawElevation;

    /// <summary>
    /// member variable
    /// </summary>
    private bool _elevComp;

    /// <summary>
    /// member variable
    /// </summary>
    private ScaleFactorType _scaleType;

    /// <summary>
    /// member variable
    /// </summary>
    private ResectionType _resecType;

    /// <summary>
    /// member variable
    /// </summary>
    private Tribrach _tribrach;

    /// <summary>
    /// member variable
    /// </summary>
    private Weather _weather;

    /// <summary>
    /// member variable
    /// </summary>
    private Totalstation _totalStation;

    /// <summary>
    /// member variable
    /// </summary>
    private DateTime _date;

    /// <summary>
    /// member variable
    /// </summary>
    private readonly List<BackSight> _backSights;

    /// <summary>
    /// member variable
    /// </summary>
    private string _name;

    /// <summary>
    /// member variable
    /// </summary>
    private double _east;

    /// <summary>
    /// member variable
    /// </summary>
    private double _north;

    /// <summary>
    /// member variable
    /// </summary>
    private double _elevation;

    #endregion

    #region ctor

    /// <summary>
    /// Standardkonstruktor.
    /// </summary>
    public MemStationSetup()
    {
        // The list is created only here and the field is readonly, so BackSights is never null.
        // Callers add and remove items through the same instance.
        _backSights = [];
    }

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// Stationsname
    /// </summary>
    public override string StationName
    {
        get => _stationName;
        set => _stationName = value;
    }

    /// <summary>
    /// Stationiernummer, z. B. die NXML-Punktnummer
    /// </summary>
    public override string StationCode
    {
        get => _stationCode;
        set => _stationCode = value;
    }

    /// <summary>
    /// Standpunkt, m
    /// </summary>
    public override double InstrumentHeight
    {
        get => _instrumentHeight;
        set => _instrumentHeight = value;
    }

    /// <summary>
    /// Maƒüstabsfaktor, Gauƒü-Kr√ºger oder UTM-Matrix, Achtung: bereits redumiert!, also R = (Ri - Rk) / (Ri * Rk) + 1.0, e = Bm / (2 * R), e0 = e / (1 - e) + 1.0
    /// </summary>
    public override double ScaleFactor
    {
        // The value is stored exactly as given and never reduced again here. Callers must pass an
        // already reduced factor, or it gets applied twice.
        get => _scaleFactor;
        set => _scaleFactor = value;
    }

    /// <summary>
    /// Maƒüstab der Projektion
    /// </summary>
    public override double ProjectionScale
    {
        get => _projectionScale;
        set => _projectionScale = value;
    }

    /// <summary>
    /// Richtungsorientierung in Gon, Radians
    /// </summary>
    public override double HzOrientation
    {
        // Stored in radians, matching the unit used by the station result orientation.
        get => _hzOrientation;
        set => _hzOrientation = value;
    }

    /// <summary>
    /// Ursprungswert H0, m, Rohwert
    /// </summary>
    public override double RawElevation
    {
        get => _rawElevation;
        set => _rawElevation = value;
    }

    /// <summary>
    /// Berechnung wird mit berechnetem H0-Wert fortgesetzt
    /// </summary>
    public override bool ElevComp
    {
        get => _elevComp;
        set => _elevComp = value;
    }

    /// <summary>
    /// Maƒüstabstyp
    /// </summary>
    public override ScaleFactorType ScaleType
    {
        get => _scaleType;
        set => _scaleType = value;
    }

    /// <summary>
    /// Stationierungstyp
    /// </summary>
    public override ResectionType ResecType
    {
        get => _resecType;
        set => _resecType = value;
    }

    /// <summary>
    /// Stativ-Tribrach
    /// </summary>
    public override Tribrach Tribrach
    {
        get => _tribrach;
        set => _tribrach = value;
    }

    /// <summary>
    /// Wetter-Bedingungen
    /// </summary>
    public override Weather Weather
    {
        get => _weather;
        set => _weather = value;
    }

    /// <summary>
    /// Totalstation-Information
    /// </summary>
    public override Totalstation TotalStation
    {
        get => _totalStation;
        set => _totalStation = value;
    }

    /// <summary>
    /// Statinonierungsdatum
    /// </summary>
    public override DateTime Date
    {
        // DateTime is a value type, so this reads DateTime.MinValue until it is set.
        get => _date;
        set => _date = value;
    }

    /// <summary>
    /// Rückblickliste mit Rückblickziel-Information
    /// </summary>
    public override List<BackSight> BackSights => _backSights;

    /// <summary>
    /// Stationsname
    /// </summary>
    public override string Name
    {
        // Name and StationName are separate fields. Only the long Init sets both to the same
        // value.
        get => _name;
        set => _name = value;
    }

    /// <summary>
    /// Koordinate, Rechtswert, m
    /// </summary>
    public override double East
    {
        get => _east;
        set => _east = value;
    }

    /// <summary>
    /// Koordinate, Hochwert, m
    /// </summary>
    public override double North
    {
        get => _north;
        set => _north = value;
    }

    /// <summary>
    /// Koordinate, Höhe, m
    /// </summary>
    public override double Elevation
    {
        get => _elevation;
        set => _elevation = value;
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
