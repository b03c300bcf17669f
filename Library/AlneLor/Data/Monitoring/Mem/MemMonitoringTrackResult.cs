/*
 * Holds a named result in memory: Init empties the line list and then sets the name, so one
 * instance can be reused for another run.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Monitoring.Mem
{
    public class MemMonitoringTrackResult : MonitoringTrackResult
    {
        public override void Init(string name)
        {
            resultLines.Clear();
            Name = name;
        }

        public override string Name { get; set; }

        /// <summary>
        /// Returns the live list itself, so each line's Init appends straight into it.
        /// </summary>
        public override List<MonitoringTrackResultLine> ResultLines => resultLines;

        private readonly List<MonitoringTrackResultLine> resultLines = new();

        public override void Clear()
        {
            resultLines?.Clear();
        }
    }
}
