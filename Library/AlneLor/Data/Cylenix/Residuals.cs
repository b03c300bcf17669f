/*
 * Declares an abstract per-point residual record: a name and dimension, east, north and elevation
 * differences, Hz, V and Sd differences, and both the original and the new east, north and
 * elevation. It has only properties and no Init.
 */
namespace AlneLor.Data.Cylenix {
    
    public abstract class Residuals {

        public abstract string Name { get; set; }

        public abstract double DeltaEast { get; set; }

        public abstract double DeltaNorth { get; set; }

        public abstract double DeltaElevation { get; set; }

        public abstract double DeltaHz { get; set; }

        public abstract double DeltaV { get; set; }

        public abstract double DeltaSd { get; set; }

        public abstract double EastNew { get; set; }

        public abstract double NorthNew { get; set; }

        public abstract double ElevationNew { get; set; }

        public abstract double East { get; set; }

        public abstract double North { get; set; }

        public abstract double Elevation { get; set; }

        public abstract int Dimension { get; set; }
    }
}
