using AlneLor.Data.Cylenix;

/// <summary>
/// Klasse TotalStationInfo als Hilfsklasse
/// </summary>
internal class TotalStationInfo : Totalstation
{
    #region private Variablen

    /// <summary>
    /// member variable
    /// </summary>
    private string _serial;

    /// <summary>
    /// member variable
    /// </summary>
    private string _deviceName;

    /// <summary>
    /// member variable
    /// </summary>
    private string _firmware;

    /// <summary>
    /// member variable
    /// </summary>
    private double _trunnionAxisHeight;

    /// <summary>
    /// member variable
    /// </summary>
    private double _adapterHeight;

    /// <summary>
    /// member variable
    /// </summary>
    private double _collimationError;

    /// <summary>
    /// member variable
    /// </summary>
    private double _indexError;

    /// <summary>
    /// member variable
    /// </summary>
    private string _nextServiceTime;

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// device-serial
    /// </summary>
    public override string Serial
    {
        // This class has no constructor, so all strings stay null and all numbers stay 0 until
        // Init or the setters run.
        get => _serial;
        set => _serial = value;
    }

    /// <summary>
    /// device-name
    /// </summary>
    public override string DeviceName
    {
        get => _deviceName;
        set => _deviceName = value;
    }

    /// <summary>
    /// iP215-firmware
    /// </summary>
    public override string Firmware
    {
        get => _firmware;
        set => _firmware = value;
    }

    /// <summary>
    /// Value parameter (m)
    /// </summary>
    public override double TrunnionAxisHeight
    {
        // Both heights are in metres. The two error values carry no unit here.
        get => _trunnionAxisHeight;
        set => _trunnionAxisHeight = value;
    }

    /// <summary>
    /// Value parameter (m)
    /// </summary>
    public override double AdapterHeight
    {
        get => _adapterHeight;
        set => _adapterHeight = value;
    }

    /// <summary>
    /// Value parameter
    /// </summary>
    public override double CollimationError
    {
        get => _collimationError;
        set => _collimationError = value;
    }

    /// <summary>
    /// Value parameter
    /// </summary>
    public override double IndexError
    {
        get => _indexError;
        set => _indexError = value;
    }

    /// <summary>
    /// next service
    /// </summary>
    public override string NextServiceTime
    {
        // Kept as free text and never parsed as a date.
        get => _nextServiceTime;
        set => _nextServiceTime = value;
    }

    /// <summary>
    /// Initialisierung der Werte. 
    /// </summary>
    /// <param name="serial">device-serial</param>
    /// <param name="deviceName">device-name</param>
    /// <param name="firmware">iP215-firmware</param>
    /// <param name="nextServiceTime">next service</param>
    /// <param name="trunnionAxisHeight">Value parameter (m)</param>
    /// <param name="adapterHeight">Value parameter (m)</param>
    /// <param name="collimationError">Value parameter</param>
    /// <param name="indexError">Value parameter</param>
    public override void Init(string serial, string deviceName, string firmware, string nextServiceTime, double trunnionAxisHeight, double adapterHeight, double collimationError, double indexError)
    {
        // Each field is overwritten, and null strings are accepted as they are.
        Serial = serial;
        DeviceName = deviceName;
        Firmware = firmware;
        NextServiceTime = nextServiceTime;
        TrunnionAxisHeight = trunnionAxisHeight;
        AdapterHeight = adapterHeight;
        CollimationError = collimationError;
        IndexError = indexError;
    }

    #endregion
}
