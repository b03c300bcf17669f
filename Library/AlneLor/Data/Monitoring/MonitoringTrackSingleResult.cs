/*
 * Abstract set of four deltas (lateral, elevation, cant and gauge) that Init receives together
 * with a result line.
 */
namespace AlneLor.Data.Monitoring;

public abstract class MonitoringTrackSingleResult
{
    public abstract void Init(MonitoringTrackResultLine resLine, double deltaLateral, double deltaElevation,
        double deltaCant, double deltaGauge);
    
    public abstract double DeltaLateral { get; set; }
    public abstract double DeltaElevation { get; set; }
    public abstract double DeltaCant { get; set; }
    public abstract double DeltaGauge { get; set; }
}
