/*
 * Abstract named container of result lines, with Init to name it and Clear to empty it.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Monitoring;

public abstract class MonitoringTrackResult
{
    public abstract void Init(string name);
    public abstract string Name { get; set; }
    public abstract List<MonitoringTrackResultLine> ResultLines { get; }
    public abstract void Clear();
}
