/*
 * Holds the values that axis-checking code passes around: short elements, direction kinks,
 * kilometer branches, line scissors, axis begin and end ranges, and an exception that carries an
 * error code and the geometry element involved. Each holder is a plain mutable object whose
 * properties read and write one backing field with no validation. The constructors share one
 * convention for missing data: numbers start as NaN, element indices as -1 and the geometry
 * element as CProofAxis.GeometryElement.Unspecified. NaN never compares equal to anything, itself
 * included, so readers must test those fields with double.IsNaN rather than ==.
 */
using System;


namespace IxmeTix.Berechnung
{
    #region Structures for improperty values

    /// <summary>
    /// Store ShortElements (and corner / knick) parameters, set station - type value - -index for values, that come from other arrays
    /// getter and setter
    /// </summary>
    public class ShortElementsParameters
    {
        /// <summary>
        /// Index of the source element in another array; -1 means no source element was given.
        /// </summary>
        private int element;
        private double station;
        /// <summary>
        /// Shares its name with the setter's implicit parameter, which is why the Value setter must
        /// write this.value.
        /// </summary>
        private double value;
        private CProofAxis.GeometryElement geometryElement;

        public int Element
        {
            set
            {
                element = value;
            }
            get
            {
                return element;
            }
        }
        public double Station
        {
            set
            {
                station = value;
            }
            get
            {
                return station;
            }
        }
        public double Value
        {
            set
            {
                // The this. prefix is required: inside a setter a bare value is the incoming
                // argument, so value = value would assign the argument to itself and leave the
                // field unchanged.
                this.value = value;
            }
            get
            {
                // A getter has no implicit parameter, so here value reads the field.
                return value;
            }
        }

        public CProofAxis.GeometryElement GeometryElement
        {
            set
            {
                geometryElement = value;
            }
            get
            {
                return geometryElement;
            }
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, so any setter code also runs for
        /// newly built objects.
        /// </summary>
        public ShortElementsParameters(double Station, double Value, int Elementindex, CProofAxis.GeometryElement GeometryElement)
        {
            this.Station = Station;
            this.Value = Value;
            this.Element = Elementindex;
            this.GeometryElement = GeometryElement;
        }

        /// <summary>
        /// For a value tied to no source element: -1 and Unspecified mark both links as absent.
        /// </summary>
        public ShortElementsParameters(double Station, double Value)
        {
            this.Station = Station;
            this.Value = Value;
            this.Element = -1;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }

        /// <summary>
        /// Links the value to a source index but leaves the geometry element Unspecified.
        /// </summary>
        public ShortElementsParameters(double Station, double Value, int Elementindex)
        {
            this.Station = Station;
            this.Value = Value;
            this.Element = Elementindex;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }
        /// <summary>
        /// Every field starts in its missing-data state; Station and Value as NaN make an unfilled
        /// object distinguishable from one holding a real zero.
        /// </summary>
        public ShortElementsParameters()
        {
            this.Station = System.Double.NaN;
            this.Value = System.Double.NaN;
            this.Element = -1;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }
    }

    /// <summary>
    /// Store direction kink parameters, set station - type value - -index for values, that come from other arrays
    /// getter and setter
    /// </summary>
    public class DirectionKinkParameters
    {
        private int element;
        private double station;
        /// <summary>
        /// Same name clash with the setter parameter as in ShortElementsParameters, handled the
        /// same way in the Value setter.
        /// </summary>
        private double value;
        private CProofAxis.GeometryElement geometryElement;

        public int Element
        {
            set
            {
                element = value;
            }
            get
            {
                return element;
            }
        }
        public double Station
        {
            set
            {
                station = value;
            }
            get
            {
                return station;
            }
        }
        public double Value
        {
            set
            {
                // Without this. the assignment would target the setter argument and the stored
                // value would never change.
                this.value = value;
            }
            get
            {
                return value;
            }
        }

        public CProofAxis.GeometryElement GeometryElement
        {
            set
            {
                geometryElement = value;
            }
            get
            {
                return geometryElement;
            }
        }

        /// <summary>
        /// Assigns through the properties, so setter code also runs here.
        /// </summary>
        public DirectionKinkParameters(double Station, double Value, int Elementindex, CProofAxis.GeometryElement GeometryElement)
        {
            this.Station = Station;
            this.Value = Value;
            this.Element = Elementindex;
            this.GeometryElement = GeometryElement;
        }

        public DirectionKinkParameters(double Station, double Value)
        {
            this.Station = Station;
            this.Value = Value;
            this.Element = -1;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }

        public DirectionKinkParameters(double Station, double Value, int Elementindex)
        {
            this.Station = Station;
            this.Value = Value;
            this.Element = Elementindex;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }
        /// <summary>
        /// NaN Station and Value mark an unfilled kink; compare them with double.IsNaN.
        /// </summary>
        public DirectionKinkParameters()
        {
            this.Station = System.Double.NaN;
            this.Value = System.Double.NaN;
            this.Element = -1;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }
    }

    /// <summary>
    /// Store Kilometer jump parameters, set station - type value - -index for values, that come from other arrays
    /// getter and setter
    /// </summary>
    public class KilometerBranchParameters
    {
        private int element;
        private double station;
        /// <summary>
        /// Named length, not value, so the Length setter can assign it without a this. prefix.
        /// </summary>
        private double length;
        private CProofAxis.GeometryElement geometryElement;

        public int Element
        {
            set
            {
                element = value;
            }
            get
            {
                return element;
            }
        }
        public double Station
        {
            set
            {
                station = value;
            }
            get
            {
                return station;
            }
        }
        public double Length
        {
            set
            {
                length = value;
            }
            get
            {
                return length;
            }
        }

        public CProofAxis.GeometryElement GeometryElement
        {
            set
            {
                geometryElement = value;
            }
            get
            {
                return geometryElement;
            }
        }


        /// <summary>
        /// The last parameter is only copied into GeometryElement; nothing here checks it against
        /// Elementindex.
        /// </summary>
        public KilometerBranchParameters(double Station, double Length, int Elementindex, CProofAxis.GeometryElement GeometrieElement)
        {
            this.Station = Station;
            this.Length = Length;
            this.Element = Elementindex;
            this.GeometryElement = GeometrieElement;
        }

        /// <summary>
        /// Without an index or geometry element the branch is linked to no source: -1 and
        /// Unspecified.
        /// </summary>
        public KilometerBranchParameters(double Station, double Length)
        {
            this.Station = Station;
            this.Length = Length;
            this.Element = -1;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }

        public KilometerBranchParameters(double Station, double Length, int Elementindex)
        {
            this.Station = Station;
            this.Length = Length;
            this.Element = Elementindex;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }

        /// <summary>
        /// All numbers start as NaN and the index as -1, the same missing-data convention as the
        /// other holders.
        /// </summary>
        public KilometerBranchParameters()
        {
            this.Station = System.Double.NaN;
            this.Length = System.Double.NaN;
            this.Element = -1;
            this.GeometryElement = CProofAxis.GeometryElement.Unspecified;
        }
    }

    /// <summary>
    /// Store line scissors parameters, set station begin - end, curve radius Beginn -End
    /// getter and setter
    /// </summary>
    public class LinescissorsParameters
    {
        /// <summary>
        /// These fields have no access modifier, so they are private and reachable only through the
        /// properties.
        /// </summary>
        double stationBegin;
        double stationEnd;
        double radius1;
        double radius2;
        /// <summary>
        /// -1 unless the five-argument constructor supplies an index.
        /// </summary>
        int index;

        public double StationBegin
        {
            set
            {
                stationBegin = value;
            }
            get
            {
                return stationBegin;
            }
        }
        public double StationEnd
        {
            set
            {
                stationEnd = value;
            }
            get
            {
                return stationEnd;
            }
        }
        public double Radius1
        {
            set
            {
                radius1 = value;
            }
            get
            {
                return radius1;
            }
        }
        public double Radius2
        {
            set
            {
                radius2 = value;
            }
            get
            {
                return radius2;
            }
        }
        public int Index
        {
            set
            {
                index = value;
            }
            get
            {
                return index;
            }
        }

        public LinescissorsParameters()
        {
            // Unlike the other holders, these constructors write the fields directly, so setter
            // code does not run during construction.
            this.stationBegin = System.Double.NaN;
            this.stationEnd = System.Double.NaN;
            this.radius1 = System.Double.NaN;
            this.radius2 = System.Double.NaN;
            this.index = -1;
        }
        /// <summary>
        /// Both stations and both radii are stored as given; nothing checks that StationBegin lies
        /// before StationEnd.
        /// </summary>
        public LinescissorsParameters(double StationBegin, double StationEnd, double Radius1, double Radius2)
        {
            this.stationBegin = StationBegin;
            this.stationEnd = StationEnd;
            this.radius1 = Radius1;
            this.radius2 = Radius2;
            this.index = -1;
        }

        /// <summary>
        /// The only constructor that records an index.
        /// </summary>
        public LinescissorsParameters(double StationBegin, double StationEnd, double Radius1, double Radius2, int Index)
        {
            this.stationBegin = StationBegin;
            this.stationEnd = StationEnd;
            this.radius1 = Radius1;
            this.radius2 = Radius2;
            this.index = Index;
        }
    }

    /// <summary>
    /// Class for the axis maxima and minima
    /// </summary>
    internal class AxisMaxParameters
    {
        /// <summary>
        /// Starts false while the chainage bounds start as NaN; the class does not tie the flag to
        /// those fields, so callers must keep the two consistent.
        /// </summary>
        private bool bChainageAvailable;
        private double dBeginAxis;
        private double dEndAxis;
        private double dBeginChainage;
        /// <summary>
        /// The name is kept as spelled, and its property EndChaninage matches it.
        /// </summary>
        private double dEndChaninage;
        private double dBeginGradient;
        private double dEndGradient;
        private double dBeginSuperElevation;
        private double dEndSuperElevation;

        private double beginGaugeExpansion;
        private double endGaugeExpansion;

        public bool ChainageAvailable
        {
            set { this.bChainageAvailable = value; }
            get { return this.bChainageAvailable; }
        }
        public double BeginAxis
        {
            set { this.dBeginAxis = value; }
            get { return this.dBeginAxis; }
        }
        public double EndAxis
        {
            set { this.dEndAxis = value; }
            get { return this.dEndAxis; }
        }
        public double BeginChainage
        {
            set { this.dBeginChainage = value; }
            get { return this.dBeginChainage; }
        }
        public double EndChaninage
        {
            set { this.dEndChaninage = value; }
            get { return this.dEndChaninage; }
        }
        public double BeginGradient
        {
            set { this.dBeginGradient = value; }
            get { return this.dBeginGradient; }
        }
        public double EndGradient
        {
            set { this.dEndGradient = value; }
            get { return this.dEndGradient; }
        }
        public double BeginSuperElevation
        {
            set { this.dBeginSuperElevation = value; }
            get { return this.dBeginSuperElevation; }
        }
        public double EndSuperElevation
        {
            set { this.dEndSuperElevation = value; }
            get { return this.dEndSuperElevation; }
        }
        public double BeginGaugeExpansion
        {
            set { this.beginGaugeExpansion = value; }
            get { return this.beginGaugeExpansion; }
        }
        public double EndGaugeExpansion
        {
            set { this.endGaugeExpansion = value; }
            get { return this.endGaugeExpansion; }
        }

        /// <summary>
        /// Internal like the class, so only code in the same assembly can create an instance; every
        /// bound starts as NaN until it is filled.
        /// </summary>
        internal AxisMaxParameters()
        {
            this.bChainageAvailable = false;
            this.dBeginAxis = System.Double.NaN;
            this.dEndAxis = System.Double.NaN;
            this.dBeginChainage = System.Double.NaN;
            this.dEndChaninage = System.Double.NaN;
            this.dBeginGradient = System.Double.NaN;
            this.dEndGradient = System.Double.NaN;
            this.dBeginSuperElevation = System.Double.NaN;
            this.dEndSuperElevation = System.Double.NaN;
            this.beginGaugeExpansion = System.Double.NaN;
            this.endGaugeExpansion = System.Double.NaN;
        }
    }
    #endregion 

    #region Exceptions

    /// <summary>
    /// Exception class for ProofeAxis calculation
    /// </summary>
    public class ProofeAxisException : System.Exception
    {
        /// <summary>
        /// This private field is what the new Message property returns; the constructors that take
        /// a message also pass it to the base Exception.Message.
        /// </summary>
        private string message;
        /// <summary>
        /// Holds an empty string, never null, when a constructor receives no code, so callers can
        /// compare it without a null check.
        /// </summary>
        private string code;
        private CProofAxis.GeometryElement element;
        /// <summary>
        /// -1 when no element index is supplied.
        /// </summary>
        private int elementIndex;

        /// <summary>
        /// The new keyword only hides the base member. Code that holds the exception as
        /// System.Exception reads the base message, which the constructors that take a message
        /// also set.
        /// </summary>
        public new string Message
        {
            set
            {
                this.message = value;
            }
            get
            {
                return this.message;
            }
        }

        /// <summary>
        /// Read-write, so a catch block can fill in or change the code after construction.
        /// </summary>
        public string Code
        {
            set
            {
                this.code = value;
            }
            get
            {
                return this.code;
            }
        }

        public CProofAxis.GeometryElement Element
        {
            set
            {
                this.element = value;
            }
            get
            {
                return this.element;
            }
        }

        /// <summary>
        /// -1 means the error is not tied to a specific element index.
        /// </summary>
        public int ElementIndex
        {
            set
            {
                this.elementIndex = value;
            }
            get
            {
                return this.elementIndex;
            }
        }

        /// <summary>
        /// Calls no base constructor with a message, so the hidden Message returns "Unspecified"
        /// while the base Exception.Message keeps the framework's default text.
        /// </summary>
        public ProofeAxisException()
        {
            this.message = "Unspecified";
            this.code = "";
            this.element = CProofAxis.GeometryElement.Unspecified;
            this.elementIndex = -1;
        }

        /// <summary>
        /// The only single-argument constructor that sets the base message; the Element and Index
        /// variants below leave it at the framework default.
        /// </summary>
        public ProofeAxisException(string Message)
            : base(Message)
        {
            this.message = Message;
            this.code = "";
            this.element = CProofAxis.GeometryElement.Unspecified;
            this.elementIndex = -1;

        }

        /// <summary>
        /// As with the parameterless constructor, the base message stays at the framework default
        /// and only the hidden Message reads "Unspecified".
        /// </summary>
        public ProofeAxisException(CProofAxis.GeometryElement GeometryElement)
        {
            this.message = "Unspecified";
            this.code = "";
            this.element = GeometryElement;
            this.elementIndex = -1;
        }

        /// <summary>
        /// Records only which element index failed; message and code keep their defaults.
        /// </summary>
        public ProofeAxisException(int Index)
        {
            this.message = "Unspecified";
            this.code = "";
            this.element = CProofAxis.GeometryElement.Unspecified;
            this.elementIndex = Index;
        }

        /// <summary>
        /// Sets the message on both the base and the hidden property, so either view reads the same
        /// text.
        /// </summary>
        public ProofeAxisException(string Message, string Code)
            : base(Message)
        {
            this.message = Message;
            this.code = Code;
            this.element = CProofAxis.GeometryElement.Unspecified;
            this.elementIndex = -1;
        }

        /// <summary>
        /// As above, and also records the geometry element; the index stays -1.
        /// </summary>
        public ProofeAxisException(string Message, string Code, CProofAxis.GeometryElement GeometryElement)
            : base(Message)
        {
            this.message = Message;
            this.code = Code;
            this.element = GeometryElement;
            this.elementIndex = -1;
        }

        /// <summary>
        /// The fullest form, filling every field; the other constructors fall back to
        /// "Unspecified", "", Unspecified and -1 for whatever they omit.
        /// </summary>
        public ProofeAxisException(string Message, string Code, CProofAxis.GeometryElement GeometryElement, int Index)
            : base(Message)
        {
            this.message = Message;
            this.code = Code;
            this.element = GeometryElement;
            this.elementIndex = Index;
        }

        /// <summary>
        /// No message argument, so the base message stays at the framework default.
        /// </summary>
        public ProofeAxisException(CProofAxis.GeometryElement GeometryElement, int Index)
        {
            this.message = "Unspecified";
            this.code = "";
            this.element = GeometryElement;
            this.elementIndex = Index;
        }

        /// <summary>
        /// The code is stored but the message is not; only the hidden Message reads "Unspecified".
        /// </summary>
        public ProofeAxisException(CProofAxis.GeometryElement GeometryElement, int Index, string Code)
        {
            this.message = "Unspecified";
            this.code = Code;
            this.element = GeometryElement;
            this.elementIndex = Index;
        }

        /// <summary>
        /// The code stays empty, while message, element and index are all set.
        /// </summary>
        public ProofeAxisException(string Message, CProofAxis.GeometryElement GeometryElement, int Index)
            : base(Message)
        {
            this.message = Message;
            this.code = "";
            this.element = GeometryElement;
            this.elementIndex = Index;
        }
        
    }
    #endregion
}
