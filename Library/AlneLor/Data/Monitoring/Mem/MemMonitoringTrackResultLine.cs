/*
 * Stores one result line at a chainage in memory; Init copies the values and appends the line to
 * the given result's list, so building a line also attaches it.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Monitoring.Mem;

public class MemMonitoringTrackResultLine : MonitoringTrackResultLine
{
    public MemMonitoringTrackResultLine()
    {
    }
    public MemMonitoringTrackResultLine(MonitoringTrackResult result, double chainage, double globalChainage, string name) => Init(result, chainage, globalChainage, name);

    public override void Init(MonitoringTrackResult result, double chainage, double globalChainage,
        string name)
    {
        Chainage = chainage;
        GlobalChainage = globalChainage;
        Name = name;
        // A null result throws here, and calling Init twice on the same line adds it to the list
        // twice.
        result.ResultLines.Add(this);
    }

    public override double Chainage { get; set; }
    public override double GlobalChainage { get; set; }

    public override string Name { get; set; }

    public override List<MonitoringTrackSingleResult> Results => results;

    private readonly List<MonitoringTrackSingleResult> results = new();
}
