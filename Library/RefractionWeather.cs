/*
 * Holds one set of refraction and weather settings and keeps it tied to a shared list of known
 * settings records. Every property setter that receives a different value calls Init with the full
 * set of ten values, one of them replaced. Init looks in the shared list for an entry matching all
 * ten values. When none exists, it creates a DbWeather record through the database context, adds a
 * wrapper for it to the list, and adopts its values. After any change the instance carries the Id
 * of an existing or newly made record, and equality and hashing go by that Id alone.
 */
using System.Collections.Generic;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.TalvoDor.Constants;

internal class RefractionWeather : Weather, IIdentifiable
{
    private int _id;
    /// <summary>
    /// Used only to create DbWeather records in Init and to pass on to instances built here.
    /// </summary>
    private DatabaseContext _context;
    /// <summary>
    /// Shared with the instances made from this one, including those from ToWeather and Init, so a
    /// record added by one instance is found by the others' lookups.
    /// </summary>
    private List<RefractionWeather> _weathers;
    private double _pressure;
    private double _temperature;
    private double _sdScale;
    private double _refractionCoefficient;
    private double _ppm;
    private RefractionType _refractType;
    private bool _active;
    private bool _applyRefractionCorrection;
    private bool _applyEarthCurvatureCorrection;
    private bool _applyPpmToRawDistances;

    public RefractionWeather(int id, bool active, double pressure, double temperature, RefractionType refractType, double sdScale,
        double refractionCoefficient, double ppm, bool applyRefractionCorrection, bool applyEarthCurvatureCorrection,
        bool applyPpmToRawDistances, List<RefractionWeather> weathers, DatabaseContext context)
    {
        _context = context;
        _weathers = weathers;
        SetValues(id, pressure, temperature, refractType, sdScale, refractionCoefficient, ppm, active,
            applyRefractionCorrection, applyEarthCurvatureCorrection, applyPpmToRawDistances);
    }

    /// <summary>
    /// Takes its values, Id included, from weather only if weather implements IIdentifiable;
    /// otherwise every field keeps its default, so Id is 0.
    /// </summary>
    public RefractionWeather(Weather weather, List<RefractionWeather> weathers, DatabaseContext context)
    {
        _context = context;
        _weathers = weathers;
        CopyFrom(weather);
    }

    /// <summary>
    /// Returns a new instance with the same values and Id, sharing this instance's list and context
    /// rather than copying them.
    /// </summary>
    public Weather ToWeather()
    {
        return new RefractionWeather(_id, _active, _pressure, _temperature, _refractType, _sdScale,
            _refractionCoefficient, _ppm, _applyRefractionCorrection, _applyEarthCurvatureCorrection,
            _applyPpmToRawDistances, _weathers, _context);
    }

    /// <summary>
    /// Copies all ten values and the Id in one step; a Weather without an Id is ignored and leaves
    /// this instance unchanged.
    /// </summary>
    private void CopyFrom(Weather weather)
    {
        if (weather is IIdentifiable identifiable)
            SetValues(identifiable.Id, weather.Pressure, weather.Temperature,
                weather.RefractType, weather.SdScale, weather.RefractionCoefficient,
                weather.Ppm, weather.Active, weather.ApplyRefractionCorrection,
                weather.ApplyEarthCurvatureCorrection, weather.ApplyPPMToRawDistances);
    }

    private void SetValues(int id, double pressure, double temperature, RefractionType refractType, double sdScale,
        double refractionCoefficient, double ppm, bool active, bool applyRefractionCorrection,
        bool applyEarthCurvatureCorrection, bool applyPpmToRawDistances)
    {
        _id = id;
        _pressure = pressure;
        _temperature = temperature;
        _refractType = refractType;
        _sdScale = sdScale;
        _refractionCoefficient = refractionCoefficient;
        _ppm = ppm;
        _active = active;
        _applyRefractionCorrection = applyRefractionCorrection;
        _applyEarthCurvatureCorrection = applyEarthCurvatureCorrection;
        _applyPpmToRawDistances = applyPpmToRawDistances;
    }

    public override bool Active
    {
        get => _active;
        set
        {
            // A setter calls Init only when the value differs, so assigning the current value
            // neither searches the list nor creates a record; each setter passes the stored values
            // for the nine other settings.
            if (_active != value)
                Init(_pressure, _temperature, _refractType, _sdScale, _refractionCoefficient, _ppm, value,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    public override bool ApplyRefractionCorrection
    {
        get => _applyRefractionCorrection;
        set
        {
            if (_applyRefractionCorrection != value)
                Init(_pressure, _temperature, _refractType, _sdScale, _refractionCoefficient, _ppm, _active,
                    value, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    public override bool ApplyEarthCurvatureCorrection
    {
        get => _applyEarthCurvatureCorrection;
        set
        {
            if (_applyEarthCurvatureCorrection != value)
                Init(_pressure, _temperature, _refractType, _sdScale, _refractionCoefficient, _ppm, _active,
                    _applyRefractionCorrection, value, _applyPpmToRawDistances);
        }
    }

    public override bool ApplyPPMToRawDistances
    {
        get => _applyPpmToRawDistances;
        set
        {
            if (_applyPpmToRawDistances != value)
                Init(_pressure, _temperature, _refractType, _sdScale, _refractionCoefficient, _ppm, _active,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, value);
        }
    }

    public override double Temperature
    {
        get => _temperature;
        set
        {
            // Doubles are compared with Values.IsEqual rather than ==, the same comparison Init
            // uses to match list entries.
            if ((!Values.IsEqual(value, _temperature)))
                Init(_pressure, value, _refractType, _sdScale, _refractionCoefficient, _ppm, _active,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    public override double Pressure
    {
        get => _pressure;
        set
        {
            if ((!Values.IsEqual(value, _pressure)))
                Init(value, _temperature, _refractType, _sdScale, _refractionCoefficient, _ppm, _active,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    public override double SdScale
    {
        get => _sdScale;
        set
        {
            if ((!Values.IsEqual(value, _sdScale)))
                Init(_pressure, _temperature, _refractType, value, _refractionCoefficient, _ppm, _active,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    public override double RefractionCoefficient
    {
        get => _refractionCoefficient;
        set
        {
            if ((!Values.IsEqual(value, _refractionCoefficient)))
                Init(_pressure, _temperature, _refractType, _sdScale, value, _ppm, _active,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    public override double Ppm
    {
        get => _ppm;
        set
        {
            if ((!Values.IsEqual(value, _ppm)))
                Init(_pressure, _temperature, _refractType, _sdScale, _refractionCoefficient, value, _active,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    public override RefractionType RefractType
    {
        get => _refractType;
        set
        {
            if (_refractType != value)
                Init(_pressure, _temperature, value, _sdScale, _refractionCoefficient, _ppm, _active,
                    _applyRefractionCorrection, _applyEarthCurvatureCorrection, _applyPpmToRawDistances);
        }
    }

    /// <summary>
    /// Does not set fields directly: it either adopts a matching entry or a newly created record,
    /// so the instance's Id can change with every call.
    /// </summary>
    public override void Init(double pressure, double temperature, RefractionType refractType, double sdScale,
        double refractionCoefficient, double ppm, bool active, bool applyRefractionCorrection,
        bool applyEarthCurvatureCorrection, bool applyPpmToRawDistances)
    {
        // The tuple puts temperature before pressure, the reverse of the parameter order; the Find
        // below and the DbWeather.Init call map the items back by position.
        var m = (temperature, pressure, sdScale, refractionCoefficient, ppm, refractType, active,
            applyRefractionCorrection, applyEarthCurvatureCorrection, applyPpmToRawDistances);
        
        // Find returns the first entry matching all ten values, or null. For example, raising
        // Temperature from 20 to 25 with the rest unchanged looks for an entry with temperature 25
        // and the same nine other values; if that entry has Id 7, this instance takes Id 7.
        var w = _weathers.Find(h =>
            Values.IsEqual(h.Temperature, m.Item1) &&
            Values.IsEqual(h.Pressure, m.Item2) &&
            Values.IsEqual(h.SdScale, m.Item3) &&
            Values.IsEqual(h.RefractionCoefficient, m.Item4) &&
            Values.IsEqual(h.Ppm, m.Item5) &&
            h.RefractType == m.Item6 &&
            h.Active == m.Item7 &&
            h.ApplyRefractionCorrection == m.Item8 &&
            h.ApplyEarthCurvatureCorrection == m.Item9 &&
            h.ApplyPPMToRawDistances == m.Item10);
        if (w != null)
        {
            CopyFrom(w);
            return;
        }

        // With no match, a new record is created through the context, and its wrapper is added to
        // the shared list so a later Init with the same values reuses it instead of creating
        // another.
        var q = new DbWeather(_context);
        q.Init(m.Item2, m.Item1, m.Item6, m.Item3, m.Item4,
            ppm, m.Item7, m.Item8, m.Item9, m.Item10);
        _weathers.Add(new RefractionWeather(q, _weathers, _context));
        // This instance then takes the new record's values and Id, provided DbWeather exposes an
        // Id through IIdentifiable.
        CopyFrom(q);
    }

    public int Id => _id;

    /// <summary>
    /// Two objects are equal when both implement IIdentifiable and carry the same Id, whatever
    /// their other values.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is IIdentifiable other)
            return _id == other.Id;
        return false;
    }

    /// <summary>
    /// Setters may replace _id through Init, so the hash code changes after a value change; an
    /// instance stored as a hash set member or dictionary key would then still sit under its old
    /// hash.
    /// </summary>
    public override int GetHashCode()
    {
        return _id;
    }
}
