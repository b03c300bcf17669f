/// <summary>
/// no-db-property
/// </summary>
internal interface IDataSet
{
    /// <summary>
    /// Each getter here comes in a parameterless form and an overload taking one int; adding a new
    /// kind of item means adding both forms.
    /// </summary>
    AlneLor.Data.Common.Alignment GetAlignment();

    AlneLor.Data.Common.ReferenceTrack GetReferenceTrack();

    AlneLor.Data.Cylenix.Target GetTarget();

    AlneLor.Data.Cylenix.Trolley GetTrolley();

    AlneLor.Data.Cylenix.Tribrach GetTribrach();

    AlneLor.Data.Cylenix.Totalstation GetTotalstation();

    AlneLor.Data.Cylenix.TrolleyOrientation GetTrolleyOrientation();

    AlneLor.Data.Cylenix.Calibration.TrolleyCalibration GetTrolleyCalibration();

    /// <summary>
    /// GetPrism returns a MeasurementRecord rather than a type named after prisms, unlike the other
    /// getters, which return the type they name.
    /// </summary>
    MeasurementRecord GetPrism();

    AlneLor.Data.Cylenix.Weather GetWeather();

    AlneLor.Data.Cylenix.Imu GetImu();

    AlneLor.Data.Cylenix.GnssAntenna GetGnssAntenna();

    AlneLor.Data.Cylenix.Profiler GetProfiler();

    /// <summary>
    /// The int overloads cover the same thirteen types as the parameterless getters above, with
    /// Profiler, Imu and GnssAntenna in a different order.
    /// </summary>
    AlneLor.Data.Common.Alignment GetAlignment(int p0);

    AlneLor.Data.Common.ReferenceTrack GetReferenceTrack(int p0);

    AlneLor.Data.Cylenix.Target GetTarget(int p0);

    AlneLor.Data.Cylenix.Trolley GetTrolley(int p0);

    AlneLor.Data.Cylenix.Tribrach GetTribrach(int p0);

    AlneLor.Data.Cylenix.Totalstation GetTotalstation(int p0);

    AlneLor.Data.Cylenix.TrolleyOrientation GetTrolleyOrientation(int p0);

    AlneLor.Data.Cylenix.Calibration.TrolleyCalibration GetTrolleyCalibration(int p0);

    MeasurementRecord GetPrism(int p0);

    AlneLor.Data.Cylenix.Weather GetWeather(int p0);

    AlneLor.Data.Cylenix.Profiler GetProfiler(int p0);

    AlneLor.Data.Cylenix.Imu GetImu(int p0);

    AlneLor.Data.Cylenix.GnssAntenna GetGnssAntenna(int p0);

    void Clear();

    void Reset();

    /// <summary>
    /// Only Alignment and ReferenceTrack have list getters; the other types are reachable only one
    /// at a time.
    /// </summary>
    System.Collections.Generic.List<AlneLor.Data.Common.Alignment> GetAlignments();

    System.Collections.Generic.List<AlneLor.Data.Common.ReferenceTrack> GetReferenceTracks();
}
