/*
 * Keeps one setup observation in memory: the face, the Hz and V angles, the slope distance, the
 * raw Hz and V readings, a round number and a timestamp. There is no constructor, so the values
 * stay at their defaults until Init assigns all eight through the property setters. Every property
 * is a read-write wrapper over its own private field.
 */
namespace AlneLor.Data.Cylenix.Mem
{
    public class MemSetupObservation : SetupObservation
    {
        
        private Face _Face;
        private double _Hz;
        private double _V;
        private double _Sd;
        /// <summary>
        /// Raw and non-raw angles are separate fields, and nothing here derives one from the other,
        /// so the caller of Init supplies both.
        /// </summary>
        private double _RawHz;
        private double _RawV;
        private int _Round;
        /// <summary>
        /// Holds DateTime.MinValue, the default for DateTime, until Init or the setter assigns it.
        /// </summary>
        private System.DateTime _Timestamp;
        
        /// <summary>
        /// The arguments arrive in a different order from the assignments below, with face last in
        /// the list but set first. The order of the setters does not matter, since each writes an
        /// independent field.
        /// </summary>
        public override void Init(SetupBacksight backsight, double hz, double v, double sd, double rawHz, double rawV, Face face, int round, System.DateTime timestamp)
        {
            Face = face;
            Hz = hz;
            V = v;
            Sd = sd;
            RawHz = rawHz;
            RawV = rawV;
            Round = round;
            Timestamp = timestamp;
        }
        
        public override Face Face
        {
            get
            {
                return _Face;
            }
            set
            {
                _Face = value;
            }
        }

        public override double Hz
        {
            get
            {
                return _Hz;
            }
            set
            {
                _Hz = value;
            }
        }

        public override double V
        {
            get
            {
                return _V;
            }
            set
            {
                _V = value;
            }
        }

        public override double Sd
        {
            get
            {
                return _Sd;
            }
            set
            {
                _Sd = value;
            }
        }

        public override double RawHz
        {
            get
            {
                return _RawHz;
            }
            set
            {
                _RawHz = value;
            }
        }

        public override double RawV
        {
            get
            {
                return _RawV;
            }
            set
            {
                _RawV = value;
            }
        }

        public override int Round
        {
            get
            {
                return _Round;
            }
            set
            {
                _Round = value;
            }
        }

        public override System.DateTime Timestamp
        {
            get
            {
                return _Timestamp;
            }
            set
            {
                _Timestamp = value;
            }
        }
        
        public override void Delete()
        {
        }
    }
}
