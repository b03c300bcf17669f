/*
 * Stores one set of lateral, elevation, cant and gauge deltas in memory and, when built through
 * Init, appends it to a result line.
 */
namespace AlneLor.Data.Monitoring.Mem;

public class MemMonitoringTrackSingleResult : MonitoringTrackSingleResult
{
    public MemMonitoringTrackSingleResult()
    {
    }
    public MemMonitoringTrackSingleResult(MonitoringTrackResultLine resLine, double deltaLateral, double deltaElevation, double deltaCant, double deltaGauge) => Init(resLine, deltaLateral, deltaElevation, deltaCant, deltaGauge);

    public override void Init(MonitoringTrackResultLine resLine, double deltaLateral, double deltaElevation,
        double deltaCant, double deltaGauge)
    {
        DeltaLateral = deltaLateral;
        DeltaElevation = deltaElevation;
        DeltaCant = deltaCant;
        DeltaGauge = deltaGauge;
        // Unlike the result line, a null line is allowed here and leaves the values detached; a
        // second Init call adds a duplicate entry to the line.
        resLine?.Results.Add(this);
    }

    public override double DeltaLateral { get; set; }
    public override double DeltaElevation { get; set; }
    public override double DeltaCant { get; set; }
    public override double DeltaGauge { get; set; }
}
