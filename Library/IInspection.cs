using AlneLor;

/// <summary>
/// The stored fields of a Ril8838100 inspection section; TrackSection names its columns after these
/// members.
/// </summary>
internal interface IInspection
{
    int Id { get; }
    string Name { get; }
    string DataSource { get; }
    double SleeperDistance { get; }
    double StartChainage { get; }
    double EndChainage { get; }
    double DesignSpeed { get; }
    double Radius { get; }
    Ril8838100GaugeTrackType GaugeTrackType { get; }
    int SplineTrackIndex { get; }
}
