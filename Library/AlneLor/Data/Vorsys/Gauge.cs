/*
 * Declares an abstract gauge value tied to a local chainage and a global chainage. Subclasses
 * store the values and implement the three Init overloads: one copies from another Gauge, one
 * takes only a chainage and a gauge, and one also takes a global chainage.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Interfaces.Common;
using AlneLor.TalvoDor;
using AlneLor.Undo;

namespace AlneLor.Data.Vorsys
{
    public abstract class Gauge 
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double GaugeValue { get; set; }
        public abstract void Init(Job job, Gauge gaugePoint);
        public abstract void Init(Job job, double chainage, double gauge);
        public abstract void Init(Job job, double chainage, double globlalChainage, double gauge);
        protected Gauge()
        {            
        }
    }
}
