using System;

namespace TortaDex.StationSetup
{
    /// <summary>
    /// Stellt einen 1D-2D- oder 3D-Punkt dar.
    /// </summary>
    public class Point
    {
        /// <summary>
        /// Coordinates that are not set hold NaN; callers test with double.IsNaN rather than
        /// comparing to a sentinel.
        /// </summary>
        string pointNo;
        double east;
        double north;
        double elevation;
        /// <summary>
        /// The type is set by the constructor that is used, but changing coordinates later does not
        /// update it.
        /// </summary>
        PointType type;


        /// <summary>
        /// Gibt die Punktnummer dieses Punktes an.
        /// </summary>
        public string PointNo
        {
            get { return pointNo; }
            set { pointNo = value; }
        }
        /// <summary>
        /// Gibt die Ostkoordinate dieses Punktes an.
        /// </summary>
        public double East
        {
            get { return east; }
            set { east = value; }
        }
        /// <summary>
        /// Gibt die Nordkoordinate dieses Punktes an.
        /// </summary>
        public double North
        {
            get { return north; }
            set { north = value; }
        }
        /// <summary>
        /// Gibt die Höhe dieses Punktes an.
        /// </summary>
        public double Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }
        /// <summary>
        /// Gibt den Typ des Punktes an (1D, 2D, 3D).
        /// </summary>
        public PointType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Stellt die möglichen Typen von Punkten dar.
        /// </summary>
        public enum PointType
        {
            /// <summary>
            /// Zero marks a point built without coordinates.
            /// </summary>
            NOT_DEFINIED = 0,
            e1D = 1,
            e2D = 2,
            e3D = 3
        }
        /// <summary>
        /// Initialisiert die Klasse Point.
        /// </summary>
        public Point()
        {
            // All coordinates are NaN, so such a point fails every check that needs a position or
            // height.
            this.PointNo = string.Empty;
            this.East = double.NaN;
            this.North = double.NaN;
            this.Elevation = double.NaN;
            this.Type = PointType.NOT_DEFINIED;
        }
        /// <summary>
        /// Initialisiert die Klasse Point mit den angegebenen Werten.
        /// </summary>
        /// <param name="PointNo">Punktnummer</param>
        /// <param name="Elevation">Höhe</param>
        public Point(string PointNo, double Elevation)
        {
            // A 1D point has only a height; east and north stay NaN.
            this.PointNo = PointNo;
            this.East = double.NaN;
            this.North = double.NaN;
            this.Elevation = Elevation;
            this.Type = PointType.e1D;
        }
        /// <summary>
        /// Initialisiert die Klasse Point mit den angegebenen Werten.
        /// </summary>
        /// <param name="PointNo">Punktnummer</param>
        /// <param name="East">Ostkoordinate</param>
        /// <param name="North">Nordkoordinate</param>
        public Point(string PointNo, double East, double North)
        {
            // A 2D point has no height, so a measurement using elevation on it is rejected.
            this.PointNo = PointNo;
            this.East = East;
            this.North = North;
            this.Elevation = double.NaN;
            this.Type = PointType.e2D;
        }
        /// <summary>
        /// Initialisiert die Klasse Point mit den angegebenen Werten.
        /// </summary>
        /// <param name="PointNo">Punktnummer</param>
        /// <param name="East">Ostkoordinate</param>
        /// <param name="North">Nordkoordinate</param>
        /// <param name="Elevation">Höhe</param>
        public Point(string PointNo, double East, double North, double Elevation)
        {
            this.PointNo = PointNo;
            this.East = East;
            this.North = North;
            this.Elevation = Elevation;
            this.Type = PointType.e3D;
        }
        /// <summary>
        /// Initialisiert die Klasse Point mit den angegebenen Werten.
        /// </summary>
        /// <param name="PointNo">Punktnummer</param>
        /// <param name="East">Ostkoordinate</param>
        /// <param name="North">Nordkoordinate</param>
        /// <param name="Elevation">Höhe</param>
        /// <param name="Type">Punkttyp</param>
        public Point(string PointNo, double East, double North, double Elevation, PointType Type)
        {
            // The type is taken as given and is not checked against which coordinates are NaN.
            this.PointNo = PointNo;
            this.East = East;
            this.North = North;
            this.Elevation = Elevation;
            this.Type = Type;
        }
    }
}
