using System;

using AlneLor.Data.Basic;

namespace AlneLor.Data.Common.GO
{
    /// <summary>
    /// Defines settable elements of a reference point.
    /// </summary>
    public class MemRefPoint
    {
        //
        //private field
        //
        private string _name = "";
        /// <summary>
        /// Coordinates and chainage start at 1e8 to mark them as unset.
        /// </summary>
        private double _easting = 1e8;
        private double _northing = 1e8;
        private double _elevation = 1e8;
        private double _chainage = 1e8;
        private string _code = "";
        private string _code2 = "";
        private ErrorStatus _status = ErrorStatus.Normal;
        private bool _active = true;
        //
        //Constructer
        //
        /// <summary>
        /// See <see cref="RefPoint.RefPoint(string, double, double, double, double, string, string, ErrorStatus, bool)"/>
        /// </summary>
        public MemRefPoint(string name, double easting, double northing,
                          double elevation, double chainage, string code, string code2,
                          ErrorStatus status, bool active)
        {
            _name = name;
            _easting = easting;
            _northing = northing;
            _elevation = elevation;
            _chainage = chainage;
            _code = code;
            _code2 = code2;
            _status = status;
            // Status and the active flag are taken as given, so clones keep both.
            _active = active;
        }
        /// <summary>See <see cref="RefPoint.RefPoint(string, double, double, double, double, string, string)"/></summary>
        public MemRefPoint(string name, double easting, double northing, double elevation,
                          double chainage, string code, string code2)
            : this(name, easting, northing, elevation, chainage, code, code2, ErrorStatus.Normal, true) { }
        /// <summary>See <see cref="RefPoint.RefPoint(string, double, double, double, double, string)"/></summary>
        public MemRefPoint(string name, double easting, double northing, double elevation,
                          double chainage, string code)
            : this(name, easting, northing, elevation, chainage, code, "", ErrorStatus.Normal, true) { }
        /// <summary> See <see cref="RefPoint.RefPoint()"/>.</summary>
        public MemRefPoint() : this("", 1e8, 1e8, 1e8, 1e8, "", "", ErrorStatus.Normal, true) { }
        //
        //public method
        //
        /// <summary> Import data from RefPoint. </summary>
        public void Import(RefPoint refPntElem)
        {
            _name = refPntElem.Name;
            _easting = refPntElem.East;
            _northing = refPntElem.North;
            _elevation = refPntElem.Elevation;
            _chainage = refPntElem.Chainage;
            _code = refPntElem.Code;
            _code2 = refPntElem.Code2;
            _status = ErrorStatus.Normal;
            // Import always makes the point Normal and active, whatever state it had before.
            _active = true;
        }
        /// <summary> Returns clone of the instance. </summary>
        public MemRefPoint clone()
        {
            return new MemRefPoint(Name, Easting, Northing, Elevation, Chainage, Code, Code2, Status, Active);
        }
        //
        //public properties
        //
        /// <summary>
        /// Gets or sets the name of this RefPoint.
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// Gets or sets the easting of this RefPoint.
        /// </summary>
        public double Easting { get { return _easting; } set { _easting = value; } }

        /// <summary>
        /// Gets or sets the northing of this RefPoint.
        /// </summary>
        public double Northing { get { return _northing; } set { _northing = value; } }

        /// <summary>
        /// Gets or sets the elevcation of this RefPoint.
        /// </summary>
        public double Elevation { get { return _elevation; } set { _elevation = value; } }

        /// <summary>
        /// Gets or sets the chainage of this RefPoint.
        /// </summary>
        public double Chainage { get { return _chainage; } set { _chainage = value; } }

        /// <summary>
        /// Gets or sets the code in ASCII of this RefPoint.
        /// </summary>
        public string Code { get { return _code; } set { _code = value; } }

        /// <summary>
        /// Gets or sets the code2 in ASCII of this RefPoint.
        /// </summary>
        public string Code2 { get { return _code2; } set { _code2 = value; } }

        /// <summary>
        /// Gets or sets the status of this RefPoint.
        /// </summary>
        public ErrorStatus Status { get { return _status; } set { _status = value; } }

        /// <summary>
        /// Gets or sets the whether this RefPoint is active.
        /// </summary>
        public bool Active { get { return _active; } set { _active = value; } }
        //
        //public override Method
        //
        /// <summary>
        /// Returns the values of this instance as a comma-separated string.
        /// </summary>
        public override string ToString()
        {
            // The name and codes are padded to fixed widths. The numbers have their decimal points
            // turned into commas, so each one spans two fields. The status is written through
            // GetHashCode, which gives its integer enum value, and the active flag as the text
            // True or False.
            return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
                                      Format.lockLeft(Name, 12), Format.lockRight(Easting, 4, 12).Replace(".", ","), Format.lockRight(Northing, 4, 12).Replace(".", ","),
                                      Format.lockRight(Elevation, 4, 8).Replace(".", ","), Format.lockRight(Chainage, 4, 9).Replace(".", ","),
                                      Format.lockLeft(Code, 10), Format.lockLeft(Code2, 10),
                                      Format.lockRight(Status.GetHashCode(), 2), Format.lockRight(Active.ToString(), 2));
        }
    }
}
