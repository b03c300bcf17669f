/*
 * Abstract result line carrying a chainage, a global chainage, a name and its single delta
 * results; Init receives a result together with these values.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Monitoring;

public abstract class MonitoringTrackResultLine
{
    public abstract void Init(MonitoringTrackResult result, double chainage, double globalChainage, string name);
    public abstract double Chainage { get; set; }
    public abstract double GlobalChainage { get; set; }
    public abstract string Name { get; set; }
    public abstract List<MonitoringTrackSingleResult> Results { get; }
}
