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
    private string ifn;

    /// <summary>
    /// member variable
    /// </summary>
    private string ifo;

    /// <summary>
    /// member variable
    /// </summary>
    private string ifp;

    /// <summary>
    /// member variable
    /// </summary>
    private double ifq;

    /// <summary>
    /// member variable
    /// </summary>
    private double ifr;

    /// <summary>
    /// member variable
    /// </summary>
    private double ifs;

    /// <summary>
    /// member variable
    /// </summary>
    private double ift;

    /// <summary>
    /// member variable
    /// </summary>
    private string ifu;

    #endregion

    #region public overrides Funktionen

    /// <summary>
    /// device-serial
    /// </summary>
    public override string Serial
    {
        // This class has no constructor, so all strings stay null and all numbers stay 0 until
        // Init or the setters run.
        get => ifn;
        set => ifn = value;
    }

    /// <summary>
    /// device-name
    /// </summary>
    public override string DeviceName
    {
        get => ifo;
        set => ifo = value;
    }

    /// <summary>
    /// iP215-firmware
    /// </summary>
    public override string Firmware
    {
        get => ifp;
        set => ifp = value;
    }

    /// <summary>
    /// Value parameter (m)
    /// </summary>
    public override double TrunnionAxisHeight
    {
        // Both heights are in metres. The two error values carry no unit here.
        get => ifq;
        set => ifq = value;
    }

    /// <summary>
    /// Value parameter (m)
    /// </summary>
    public override double AdapterHeight
    {
        get => ifr;
        set => ifr = value;
    }

    /// <summary>
    /// Value parameter
    /// </summary>
    public override double CollimationError
    {
        get => ifs;
        set => ifs = value;
    }

    /// <summary>
    /// Value parameter
    /// </summary>
    public override double IndexError
    {
        get => ift;
        set => ift = value;
    }

    /// <summary>
    /// next service
    /// </summary>
    public override string NextServiceTime
    {
        // Kept as free text and never parsed as a date.
        get => ifu;
        set => ifu = value;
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
