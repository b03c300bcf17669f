/*
 * Stores one named residual record: deltas in east, north and elevation, deltas in Hz, V and slope
 * distance, two sets of coordinates (East/North/Elevation and their New counterparts) and an
 * integer Dimension. Both constructors fill every field. The parameterless one sets all doubles to
 * 100000000.0 and Dimension to 0. The parameterized one takes the name, deltas and dimension and
 * sets the six coordinates to that same 100000000.0. Callers that need real coordinates must
 * assign them through the setters after construction. All properties are plain read-write wrappers
 * over private fields.
 */
namespace AlneLor.Data.Cylenix.Mem
{
    public class MemResiduals : Residuals
    {
       
        
        private string _Name;
        private double _DeltaEast;
        private double _DeltaNorth;
        private double _DeltaElevation;
        private double _DeltaHz;
        private double _DeltaV;
        /// <summary>
        /// Backs the DeltaSd property; the casing differs from the property name, so search for
        /// both spellings when renaming.
        /// </summary>
        private double _DeltaSD;
        private double _EastNew;
        private double _NorthNew;
        private double _ElevationNew;
        private double _East;
        private double _North;
        private double _Elevation;
        private int _Dimension;
        
        public MemResiduals()
        {
            // Name becomes an empty string, not null, so readers of a default instance get a
            // non-null name.
            Name = string.Empty;
            DeltaEast = 100000000.0;
            DeltaNorth = 100000000.0;
            DeltaElevation = 100000000.0;
            DeltaHz = 100000000.0;
            DeltaV = 100000000.0;
            DeltaSd = 100000000.0;
            EastNew = 100000000.0;
            NorthNew = 100000000.0;
            ElevationNew = 100000000.0;
            East = 100000000.0;
            North = 100000000.0;
            Elevation = 100000000.0;
            Dimension = 0;
        }
        
        /// <summary>
        /// Each d-prefixed parameter maps in order to its Delta property, and dSD goes to DeltaSd.
        /// Example: new MemResiduals("P1", 0.002, -0.001, 0.0, 0.0, 0.0, 0.0, 2) yields DeltaEast
        /// 0.002, DeltaNorth -0.001 and Dimension 2. East, North, Elevation, EastNew, NorthNew and
        /// ElevationNew are all 100000000.0.
        /// </summary>
        public MemResiduals(string name, double dEast, double dNorth, double dElevation, double dHz, double dV, double dSD, int dimension)
        {
            Name = name;
            DeltaEast = dEast;
            DeltaNorth = dNorth;
            DeltaElevation = dElevation;
            DeltaHz = dHz;
            DeltaV = dV;
            DeltaSd = dSD;
            Dimension = dimension;
            // Coordinates are not parameters here, so they receive the same 100000000.0 as in the
            // parameterless constructor, and both constructors leave the coordinates in an
            // identical state.
            EastNew = 100000000.0;
            NorthNew = 100000000.0;
            ElevationNew = 100000000.0;
            East = 100000000.0;
            North = 100000000.0;
            Elevation = 100000000.0;
        }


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

        public override double DeltaEast
        {
            get
            {
                return _DeltaEast;
            }
            set
            {
                _DeltaEast = value;
            }
        }

        public override double DeltaNorth
        {
            get
            {
                return _DeltaNorth;
            }
            set
            {
                _DeltaNorth = value;
            }
        }

        public override double DeltaElevation
        {
            get
            {
                return _DeltaElevation;
            }
            set
            {
                _DeltaElevation = value;
            }
        }

        public override double DeltaHz
        {
            get
            {
                return _DeltaHz;
            }
            set
            {
                _DeltaHz = value;
            }
        }
        
        public override double DeltaV
        {
            get
            {
                return _DeltaV;
            }
            set
            {
                _DeltaV = value;
            }
        }
        
        public override double DeltaSd
        {
            get
            {
                return _DeltaSD;
            }
            set
            {
                _DeltaSD = value;
            }
        }
        
        public override double EastNew
        {
            get
            {
                return _EastNew;
            }
            set
            {
                _EastNew = value;
            }
        }
        
        public override double NorthNew
        {
            get
            {
                return _NorthNew;
            }
            set
            {
                _NorthNew = value;
            }
        }
        
        public override double ElevationNew
        {
            get
            {
                return _ElevationNew;
            }
            set
            {
                _ElevationNew = value;
            }
        }

        public override double East
        {
            get
            {
                return _East;
            }
            set
            {
                _East = value;
            }
        }

        public override double North
        {
            get
            {
                return _North;
            }
            set
            {
                _North = value;
            }
        }

        public override double Elevation
        {
            get
            {
                return _Elevation;
            }
            set
            {
                _Elevation = value;
            }
        }
        
        /// <summary>
        /// Starts at 0 from the parameterless constructor; no range is enforced on this value.
        /// </summary>
        public override int Dimension
        {
            get
            {
                return _Dimension;
            }
            set
            {
                _Dimension = value;
            }
        }

    }
}
