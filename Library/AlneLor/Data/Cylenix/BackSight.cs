/*
 * Declares the abstract backsight of a station setup: the circle readings and EDM distance, known
 * and local coordinates, gauge, alpha, target, weather and undo container, all stored by a
 * subclass. Both concrete Init overloads put zero in the values they do not take and forward to
 * the full abstract Init, so a subclass implements one initializer. IsClone and the coordinate
 * checks read only the abstract properties.
 */
using System;
using AlneLor.Undo;
using AlneLor.Data.Basic;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix {
    public abstract class BackSight {
        
        public abstract  string Name { get; set; }
        public abstract int Face { get; set; }
        public abstract int Dimension { get; set; }
        
        public abstract DateTime Date { get; }
        public abstract  bool Enabled { get; set; }
        public abstract  double East { get; set; }
        public abstract  double North { get; set; }
        public abstract  double Elevation { get; set; }
        public abstract  double HorCircle { get; set; }
        public abstract  double VertCircle { get; set; }
        public abstract  double EdmDist { get; set; }
        public abstract  double LocalEast { get; set; }
        public abstract  double LocalNorth { get; set; }
        public abstract  double LocalElevation { get; set; }
        public abstract  double Gauge { get; set; }
        public abstract  double Alpha { get; set; }

        /// <summary>
        /// Shortest initializer: passes no station, face and dimension 0, and zero for east, north,
        /// elevation and the three local coordinates; only gauge, alpha and enabled are added to
        /// the basic readings.
        /// </summary>
        public void Init(string name, DateTime timestamp, Target target, Weather weather, double horCircle, double vertCircle, double edmDistance, 
            double gauge, double alpha, bool enabled) {
                                
            Init(name, timestamp, null, target, weather, 0, horCircle, vertCircle, 
                edmDistance, 0, enabled, 0,0,0,
                0,0,0, gauge, alpha);
        }


        public abstract void Delete();
        
        public abstract Weather Weather { get; set; }

        public abstract Target Target { get; set; }

        public abstract IUndoContainer UndoContainer { get; }

        /// <summary>
        /// Full initializer that both concrete overloads call. Its parameters are positional
        /// doubles, so swapping two of them still compiles and stores the wrong value.
        /// </summary>
        public abstract void Init(string name, DateTime timestamp, BasicStationSetup station, Target target, Weather weather, int face,
            double horCircle, double vertCircle, double edmDistance, int dimension, bool enabled, double east, double north, double elevation,
            double localEast, double localNorth, double localElevation, double gauge, double alpha);
            

        /// <summary>
        /// Forwards with zero for the three local coordinates, gauge and alpha.
        /// </summary>
        public void Init(string name, DateTime timestamp, BasicStationSetup station, Target target, Weather weather, int face, double horCircle,
            double vertCircle, double edmDistance, int dimension, bool enabled, double east, double north, double elevation) {
                Init(name, timestamp, station, target, weather, face, horCircle, vertCircle, edmDistance, dimension, enabled, east, 
                        north, elevation, 0,0,0,0,0
                    );
            }
            
        public abstract void Init(BasicStationSetup station, BackSight backsight);
        
        public abstract BackSight Clone();

        /// <summary>
        /// Returns false for null. Otherwise it returns true only when name, dimension and face
        /// match, the eight doubles match under Values.IsEqual, and the targets are equal. Enabled,
        /// Date, Weather and the local coordinates are not compared. The &amp;&amp; chain stops at
        /// the first mismatch, so Target.Equals runs only after everything else matched, and this
        /// instance's Target must then be non-null.
        /// </summary>
        public bool IsClone(BackSight backSight) {
            bool isClone = false;

            if (backSight != null &&
                Name == backSight.Name &&
                Dimension == backSight.Dimension &&
                Face == backSight.Face &&
                Values.IsEqual(Alpha, backSight.Alpha) &&
                Values.IsEqual(Gauge, backSight.Gauge) &&
                Values.IsEqual(EdmDist, backSight.EdmDist) &&
                Values.IsEqual(VertCircle, backSight.VertCircle) &&
                Values.IsEqual(HorCircle, backSight.HorCircle) &&
                Values.IsEqual(East, backSight.East) &&
                Values.IsEqual(North, backSight.North) &&
                Values.IsEqual(Elevation, backSight.Elevation) &&
                Target.Equals(backSight.Target)) {
                isClone = true;
            }
            return isClone;
        }

        public bool HasCoordinate2D() {
            // Both east and north must pass Values.IsNan as not NaN. Either one missing means
            // there is no 2D coordinate.
            return !Values.IsNan(this.East) && !Values.IsNan(this.North);
        }

        public bool HasCoordinate3D() {
            // Builds on the 2D check, so a point that has an elevation but no north still counts
            // as not 3D.
            return this.HasCoordinate2D() && !Values.IsNan(this.Elevation);
        }
    }
}
