/*
 * Holds a profiler's name, its chainage, lateral, distance and height offsets, an LPEx value, an
 * adapter height and the trolley it belongs to. There is no constructor, so the name and trolley
 * start null and the numbers start at zero until Init runs. The eight-argument Init stores every
 * value. The Profiler overload reads each property of another profiler and forwards them to the
 * eight-argument Init.
 */
namespace AlneLor.Data.Cylenix.Mem
{
    public class MemProfiler : Profiler
    {
        
        
        private string _Name;
        private double _DeltaChainage;
        private double _DeltaLateral;
        private double _DeltaDistance;
        private double _DeltaHeight;
        private double _ProfilerLPex;
        private double _AdapterHeight;
        /// <summary>
        /// The Trolley property has no setter, so Init is the only way this field gets a value.
        /// </summary>
        private Trolley _Trolley;

        public override string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        
        public override double DeltaChainage
        {
            get { return _DeltaChainage; }
            set { _DeltaChainage = value; }
        }

        public override double DeltaLateral
        {
            get { return _DeltaLateral; }
            set { _DeltaLateral = value; }
        }
        
        public override double DeltaDistance
        {
            get { return _DeltaDistance; }
            set { _DeltaDistance = value; }
        }

        public override double DeltaHeight
        {
            get { return _DeltaHeight; }
            set { _DeltaHeight = value; }
        }
        
        public override double LPEx
        {
            get
            {
                return _ProfilerLPex;
            }
            set
            {
                _ProfilerLPex = value;
            }
        }
        
        public override double AdapterHeight
        {
            get
            {
                return _AdapterHeight;
            }
            set
            {
                _AdapterHeight = value;
            }
        }
        
        public override void Init(string name, double deltaChainage, double deltaLateral, double profilerDeltaDistance, double profilerDeltaHeight, double profilerLPex, double adapterHeight, Trolley trolley)
        {
            Name = name;
            DeltaChainage  = deltaChainage;
            DeltaLateral = deltaLateral;
            DeltaDistance = profilerDeltaDistance;
            DeltaHeight = profilerDeltaHeight;
            LPEx = profilerLPex;
            AdapterHeight = adapterHeight;
            _Trolley = trolley;
        }

        /// <summary>
        /// Copies the source field by field through the eight-argument Init, including its Trolley,
        /// so the trolley is carried over even though the property is read-only. A null profiler
        /// throws NullReferenceException.
        /// </summary>
        public override void Init(Profiler profiler)
        {
            Init(profiler.Name, profiler.DeltaChainage, profiler.DeltaLateral, profiler.DeltaDistance, profiler.DeltaHeight, profiler.LPEx, profiler.AdapterHeight, profiler.Trolley);
        }

        public override Trolley Trolley
        {
            get
            {
                return _Trolley;
            }
        }
    }
}
