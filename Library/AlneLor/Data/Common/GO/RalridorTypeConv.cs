/*
 * Converts alignment data between the in-memory element types and the IxmeTix.CAlignmStruct
 * transport types, both ways, for horizontal, vertical and cant elements and for whole lists of
 * each. Element types cross by their integer values, and ramp types cross through an explicit
 * table of six cases. Horizontal converters answer null input with an empty object or list, while
 * vertical and cant converters return null. MemAxisElement holds one horizontal element with start
 * and end geometry and computes its clothoid parameter from length and radii.
 */
using System;
using System.Collections.Generic;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Common.GO
{
    public static class RalridorTypeConv
    {
        #region Type Conversion functions

        /// <summary>
        /// The conversion goes through the integer value, so an AlignmentElement maps to the
        /// AxisType that has the same number.
        /// </summary>
        public static AxisType SurvCom2AxisType(IxmeTix.CAlignmStruct.AlignmentElement sType)
        {
            Int32 iType = (Int32)sType;
            return Int2AxisType(iType);
        }

        public static IxmeTix.CAlignmStruct.AlignmentElement AxisType2SurvComType(AxisType aType)
        {
            Int32 iType = (Int32)aType;
            return Int2SurvComType(iType);
        }

        public static AxisType Int2AxisType(Int32 iType)
        {
			// Enum.ToObject does not check that a member is defined, so any integer from 0 to 19
			// comes back as an AxisType even if no member has it; for example, 20 or -1 yields
			// NullValue.
			if (iType >= 0 && iType <= 19) return (AxisType) Enum.ToObject(typeof(AxisType), iType);
            return AxisType.NullValue;
        }

        public static IxmeTix.CAlignmStruct.AlignmentElement Int2SurvComType(Int32 iType)
        {
            // Same range rule as Int2AxisType: 0 to 19 pass through by number, and anything else
            // becomes null_value.
            if (iType >= 0 && iType <= 19) return (IxmeTix.CAlignmStruct.AlignmentElement) Enum.ToObject(typeof(IxmeTix.CAlignmStruct.AlignmentElement), iType);
            return IxmeTix.CAlignmStruct.AlignmentElement.null_value;
        }

        /// <summary>
        /// A null element gives a fresh HorAlignment with its default field values, not null, so
        /// list conversion always adds an object.
        /// </summary>
        public static IxmeTix.CAlignmStruct.HorAlignment AxisElem2SurvComElem(MemAxisElement axElem)
        {
            IxmeTix.CAlignmStruct.HorAlignment hAElem = new IxmeTix.CAlignmStruct.HorAlignment();
            if (axElem == null) return hAElem;
            hAElem.Element = AxisType2SurvComType(axElem.Type);
            hAElem.Station = axElem.StartChainage;
            hAElem.East = axElem.StartEasting;
            hAElem.North = axElem.StartNorthing;
            // StartDirection is divided by Geometry.RHO here and multiplied by it in
            // SurvComElem2AxisElem, so a round trip restores the direction up to floating-point
            // rounding.
            hAElem.Bearing = axElem.StartDirection / Geometry.RHO;
            hAElem.Length = axElem.Length;
            hAElem.StartRadius = axElem.StartRadius;
            hAElem.Endradius = axElem.EndRadius;
            // EndChainage, EndEasting, EndNorthing, EndDirection and Status are not exported, so
            // those values are lost when converting to the transport type and back.
            hAElem.Parameter = axElem.ParamA;
            return hAElem;
        }

        /// <summary>
        /// A null input yields a default MemAxisElement with type NullValue and every numeric field
        /// at 1e8; the end fields are never set by this conversion and keep that value.
        /// </summary>
        public static MemAxisElement SurvComElem2AxisElem(IxmeTix.CAlignmStruct.HorAlignment haElem)
        {
            MemAxisElement axElem = new MemAxisElement();
            if (haElem == null) return axElem;
            axElem.Type = SurvCom2AxisType(haElem.Element);
            axElem.StartChainage = haElem.Station;
            axElem.StartEasting = haElem.East;
            axElem.StartNorthing = haElem.North;
            axElem.StartDirection = haElem.Bearing * Geometry.RHO;
            axElem.Length = haElem.Length;
            axElem.StartRadius = haElem.StartRadius;
            axElem.EndRadius = haElem.Endradius;
            axElem.ParamA = haElem.Parameter;
            return axElem;
        }

        /// <summary>
        /// A null list gives an empty list. Each entry, even a null one, produces a HorAlignment,
        /// so the output count always equals axList.Count.
        /// </summary>
        public static List<IxmeTix.CAlignmStruct.HorAlignment> AxisElemList2SurvComElemList(MemAxisElemList axList)
        {
            List<IxmeTix.CAlignmStruct.HorAlignment> haList = new List<IxmeTix.CAlignmStruct.HorAlignment>();
            if (axList == null) return haList;

            for(int i = 0; i < axList.Count; i++)
            {
                IxmeTix.CAlignmStruct.HorAlignment axElem = AxisElem2SurvComElem(axList.Get(i));
                haList.Add(axElem);
            }
            return haList;
        }

        public static MemAxisElemList SurvComElemList2AxisElemList(List<IxmeTix.CAlignmStruct.HorAlignment> haList)
        {
            // The list is created with the same three constructor arguments that
            // AlignTools.CountChainageJumps uses, and a null input returns it empty.
            MemAxisElemList axList = new MemAxisElemList(0.0001, 1e-05, 0.0001);
            if (haList == null) return axList;

            for (int i = 0; i < haList.Count; i++)
            {
                MemAxisElement axElem = SurvComElem2AxisElem(haList[i]);
                axList.Add(axElem);
            }
            return axList;
        }

        /// <summary>
        /// Unlike the horizontal converter, a null element returns null. Only Chainage, Elevation
        /// and Radius are carried over, so RoundingMethod is dropped.
        /// </summary>
        public static IxmeTix.CAlignmStruct.VertAlignment VAlignElem2SurvComElem(MemVertAlignElem vaElem)
        {
            IxmeTix.CAlignmStruct.VertAlignment surAlignElem = null;
            if (vaElem == null) return surAlignElem;
            surAlignElem = new IxmeTix.CAlignmStruct.VertAlignment();
            surAlignElem.Station = vaElem.Chainage;
            surAlignElem.Height = vaElem.Elevation;
            surAlignElem.Radius = vaElem.Radius;
            return surAlignElem;
        }

        /// <summary>
        /// Without an explicit method, every imported vertical element gets
        /// VertAlignRoundingMethod.AlignmentElement; the next overload takes the method as an
        /// argument instead.
        /// </summary>
        public static MemVertAlignElem SurvComElem2VAlignElem(IxmeTix.CAlignmStruct.VertAlignment vaElem)
        {
            MemVertAlignElem axElem = null;
            if (vaElem == null) return axElem;
            axElem = new MemVertAlignElem();
            axElem.Chainage = vaElem.Station;
            axElem.Elevation = vaElem.Height;
            axElem.Radius = vaElem.Radius;
			axElem.RoundingMethod = VertAlignRoundingMethod.AlignmentElement;
            return axElem;
        }

        public static MemVertAlignElem SurvComElem2VAlignElem(IxmeTix.CAlignmStruct.VertAlignment vaElem, VertAlignRoundingMethod roundMethod)
        {
            MemVertAlignElem axElem = null;
            if (vaElem == null) return axElem;
            axElem = new MemVertAlignElem();
            axElem.Chainage = vaElem.Station;
            axElem.Elevation = vaElem.Height;
            axElem.Radius = vaElem.Radius;
            axElem.RoundingMethod = roundMethod;
            return axElem;
        }

        /// <summary>
        /// A null list returns null rather than an empty list, and a null element inside the list
        /// is added as a null entry.
        /// </summary>
        public static List<IxmeTix.CAlignmStruct.VertAlignment> VAlignElemList2SurvComElemList(MemVertAlignList vertAlignList)
        {
            List<IxmeTix.CAlignmStruct.VertAlignment> surVertList = null;
            if (vertAlignList == null) return surVertList;
            surVertList = new List<IxmeTix.CAlignmStruct.VertAlignment>();

            for (int i = 0; i < vertAlignList.Count; i++)
            {
                IxmeTix.CAlignmStruct.VertAlignment axElem = VAlignElem2SurvComElem(vertAlignList.Get(i));
                surVertList.Add(axElem);
            }
            return surVertList;
        }

        /// <summary>
        /// Despite its name, this overload converts from the transport list into a
        /// MemVertAlignList, giving every element AlignmentElement rounding. A null list returns
        /// null.
        /// </summary>
        public static MemVertAlignList VAlignElemList2SurvComElemList(List<IxmeTix.CAlignmStruct.VertAlignment> vaList)
        {
            MemVertAlignList vertAlignList = null;
            if (vaList == null) return vertAlignList;
            vertAlignList = new MemVertAlignList();

            for(int i = 0; i < vaList.Count; i++)
            {
                MemVertAlignElem axElem = SurvComElem2VAlignElem(vaList[i]);
                vertAlignList.Add(axElem);
            }
            return vertAlignList;
        }

        /// <summary>
        /// Same as the previous overload, but every element gets the supplied roundMethod.
        /// </summary>
        public static MemVertAlignList VAlignElemList2SurvComElemList(List<IxmeTix.CAlignmStruct.VertAlignment> vaList, VertAlignRoundingMethod roundMethod)
        {
            MemVertAlignList vertAlignList = null;
            if (vaList == null) return vertAlignList;
            vertAlignList = new MemVertAlignList();

            for (int i = 0; i < vaList.Count; i++)
            {
                MemVertAlignElem axElem = SurvComElem2VAlignElem(vaList[i], roundMethod);
                vertAlignList.Add(axElem);
            }
            return vertAlignList;
        }

        /// <summary>
        /// Only six element kinds have a ramp counterpart. Any other kind returns
        /// default(RampType), the enum's zero value, so an unmapped kind cannot be told apart from
        /// whichever member is zero.
        /// </summary>
        public static RampType SurvCom2RampType(IxmeTix.CAlignmStruct.AlignmentElement sType)
        {
            if (sType == IxmeTix.CAlignmStruct.AlignmentElement.straight) return RampType.Straight;
            if (sType == IxmeTix.CAlignmStruct.AlignmentElement.clothoide) return RampType.Clothoide;
            if (sType == IxmeTix.CAlignmStruct.AlignmentElement.wiener_bogen) return RampType.WienerBogen;
            if (sType == IxmeTix.CAlignmStruct.AlignmentElement.revers_clothoide) return RampType.RevClothoide;
            if (sType == IxmeTix.CAlignmStruct.AlignmentElement.revers_wiener_bogen) return RampType.RevWienerBogen;
            if (sType == IxmeTix.CAlignmStruct.AlignmentElement.wiener_sule) return RampType.WienerSule;
            return default(RampType);
        }

        /// <summary>
        /// Inverse of SurvCom2RampType over the same six pairs; any other RampType returns the zero
        /// value of AlignmentElement.
        /// </summary>
        public static IxmeTix.CAlignmStruct.AlignmentElement RampType2SurvComType(RampType rType)
        {
            if (rType == RampType.Straight) return IxmeTix.CAlignmStruct.AlignmentElement.straight;
            if (rType == RampType.Clothoide) return IxmeTix.CAlignmStruct.AlignmentElement.clothoide;
            if (rType == RampType.WienerBogen) return IxmeTix.CAlignmStruct.AlignmentElement.wiener_bogen;
            if (rType == RampType.RevClothoide) return IxmeTix.CAlignmStruct.AlignmentElement.revers_clothoide;
            if (rType == RampType.RevWienerBogen) return IxmeTix.CAlignmStruct.AlignmentElement.revers_wiener_bogen;
            if (rType == RampType.WienerSule) return IxmeTix.CAlignmStruct.AlignmentElement.wiener_sule;
            return default(IxmeTix.CAlignmStruct.AlignmentElement);
        }

        /// <summary>
        /// A null element returns null. The ramp type passes through RampType2SurvComType, so one
        /// outside the six mapped cases becomes the zero AlignmentElement; chainage, offsets and
        /// cants are copied one to one.
        /// </summary>
        public static IxmeTix.CAlignmStruct.CantAlignment CantElem2SurvComElem(MemCantElement caElem)
        {
            IxmeTix.CAlignmStruct.CantAlignment surCantElem = null;
            if (caElem == null) return surCantElem;
            surCantElem = new IxmeTix.CAlignmStruct.CantAlignment();
            surCantElem.Element = RampType2SurvComType(caElem.RampType);
            surCantElem.Station = caElem.Chainage;
            surCantElem.LateralDistanceLeft = caElem.LeftOffset;
            surCantElem.CantLeft = caElem.LeftCant;
            surCantElem.LateralDistanceRight = caElem.RightOffset;
            surCantElem.CantRight = caElem.RightCant;
            return surCantElem;
        }

        /// <summary>
        /// Inverse of CantElem2SurvComElem. An element kind outside the six ramp mappings becomes
        /// default(RampType), so a round trip does not always restore the original kind.
        /// </summary>
        public static MemCantElement SurvComElem2CantElem(IxmeTix.CAlignmStruct.CantAlignment caElem)
        {
            MemCantElement cantElem = null;
            if (caElem == null) return cantElem;
            cantElem = new MemCantElement();
            cantElem.RampType = SurvCom2RampType(caElem.Element);
            cantElem.Chainage = caElem.Station;
            cantElem.LeftOffset = caElem.LateralDistanceLeft;
            cantElem.LeftCant = caElem.CantLeft;
            cantElem.RightOffset = caElem.LateralDistanceRight;
            cantElem.RightCant = caElem.CantRight;
            return cantElem;
        }

        /// <summary>
        /// A null list returns null, and null elements appear as null entries, so the output count
        /// equals cantList.Count.
        /// </summary>
        public static List<IxmeTix.CAlignmStruct.CantAlignment> CantElemList2SurvComElemList(MemCantElemList cantList)
        {
            List<IxmeTix.CAlignmStruct.CantAlignment> surCantList = null;
            if (cantList == null) return surCantList;
            surCantList = new List<IxmeTix.CAlignmStruct.CantAlignment>();

            for (int i = 0; i < cantList.Count; i++)
            {
                IxmeTix.CAlignmStruct.CantAlignment caElem = CantElem2SurvComElem(cantList.Get(i));
                surCantList.Add(caElem);
            }
            return surCantList;
        }

        /// <summary>
        /// This overload runs from the transport list into a MemCantElemList; a null list returns
        /// null.
        /// </summary>
        public static MemCantElemList CantElemList2SurvComElemList(List<IxmeTix.CAlignmStruct.CantAlignment> caList)
        {
            MemCantElemList cantList = null;
            if (caList == null) return cantList;
            cantList = new MemCantElemList();

            for(int i = 0; i < caList.Count; i++)
            {
                MemCantElement caElem = SurvComElem2CantElem(caList[i]);
                cantList.Add(caElem);
            }
            return cantList;
        }

        #endregion Type Conversion functions
    }

    /// <summary>
    /// Holds one horizontal axis element. Start values describe the element's beginning, end values
    /// and ParamA are filled separately, and Status carries an ErrorStatus.
    /// </summary>
    public class MemAxisElement
    {
        #region Fields

        /// <summary>
        /// Every numeric field starts at 1e8, the same value that CalcClothoideParamA returns when
        /// it cannot compute a parameter.
        /// </summary>
        private AxisType type = AxisType.NullValue;
        private double startChainage = 1e8;
        private double startEasting = 1e8;
        private double startNorthing = 1e8;
        private double startDirection = 1e8;
        private double length = 1e8;
        private double startRadius = 1e8;
        private double endRadius = 1e8;
        private double endChainage = 1e8;
        private double endEasting = 1e8;
        private double endNorthing = 1e8;
        private double endDirection = 1e8;
        private double paramA = 1e8;
        private ErrorStatus status = ErrorStatus.Null;

        #endregion Fields

        #region Constructors

        public MemAxisElement(AxisType type, double startChainage, double startEasting, double startNorthing,
            double startDirection, double length, double startRadius, double endRadius, double endChainage,
            double endEasting, double endNorthing, double endDirection, double paramA, ErrorStatus status)
        {
            this.type = type;
            this.startChainage = startChainage;
            this.startEasting = startEasting;
            this.startNorthing = startNorthing;
            this.startDirection = startDirection;
            this.length = length;
            this.startRadius = startRadius;
            this.endRadius = endRadius;
            this.endChainage = endChainage;
            this.endEasting = endEasting;
            this.endNorthing = endNorthing;
            this.endDirection = endDirection;
            this.paramA = paramA;
            this.status = status;
        }

        /// <summary>
        /// Sets only the start geometry, length and radii; the end values and paramA get 1e8 and
        /// status gets ErrorStatus.Null.
        /// </summary>
        public MemAxisElement(AxisType type, double startChainage, double startEasting, double startNorthing,
            double startDirection, double length, double startRadius, double endRadius)
            : this(type, startChainage, startEasting, startNorthing, startDirection, length, startRadius, endRadius,
            1e8, 1e8, 1e8,
            1e8, 1e8, ErrorStatus.Null)
        { }

        public MemAxisElement()
            : this(AxisType.NullValue, 1e8, 1e8,
            1e8, 1e8, 1e8,
            1e8, 1e8, 1e8,
            1e8, 1e8, 1e8,
			1e8, ErrorStatus.Null)
        { }

        #endregion Constructors

        #region Functions

        /// <summary>
        /// Copies type, start position, direction, length and both radii from an AxisElement, which
        /// must not be null.
        /// </summary>
        public void Import(AxisElement axisElem)
        {
            this.type = axisElem.Type;

            this.startChainage = axisElem.Chainage;
            this.startEasting = axisElem.East;
            this.startNorthing = axisElem.North;
            this.startDirection = axisElem.Direction;
            this.length = axisElem.Length;
            this.startRadius = axisElem.Radius;
            this.endRadius = axisElem.EndRadius;

            // End values, paramA and status are reset rather than kept, so results from earlier
            // calculations on this instance do not stay paired with the newly imported start data.
            this.endChainage = 1e8;
            this.endEasting = 1e8;
            this.endNorthing = 1e8;
            this.endDirection = 1e8;
            this.paramA = 1e8;
            this.status = ErrorStatus.Null;
        }

        /// <summary>
        /// Builds a new instance from all fourteen fields through the full constructor, so changing
        /// the copy's properties does not change this element.
        /// </summary>
        public MemAxisElement clone()
        {
            return new MemAxisElement(this.type, this.startChainage, this.startEasting, this.startNorthing, this.startDirection, this.length, this.startRadius, this.endRadius, this.endChainage,
                this.endEasting, this.endNorthing, this.endDirection, this.paramA, this.status);
        }

        /// <summary>
        /// The result is sqrt(L·|R1·R2| / |R1−R2|) when both radii are non-zero, and sqrt(|L·R|)
        /// when only one is non-zero. Absolute values make the sign of the length and radii
        /// irrelevant.
        /// </summary>
        public double CalcClothoideParamA(double length, double radius1, double radius2)
        {
            double parA = 1e8;
            // Equal radii, including both zero, leave no parameter to compute, so 1e8 is returned;
            // for example, 300 and 300 give 1e8.
            if (System.Math.Abs(radius1 - radius2) < 1e-7) return parA;

            if (System.Math.Abs(radius1) > 1e-7 && System.Math.Abs(radius2) > 1e-7)
            {
                // Example: L = 50, R1 = 300 and R2 = 600 give 50 / 300 · 180000 = 30000, and the
                // square root is about 173.2.
                parA = System.Math.Sqrt((System.Math.Abs(length) / System.Math.Abs(radius1 - radius2) * System.Math.Abs(radius1 * radius2)));
                return parA;
            }

            // Example: L = 100, R1 = 0 and R2 = 400 skip the previous branch and this one, so the
            // final line gives sqrt(100 · 400) = 200.
            if (System.Math.Abs(radius1) > 1e-7)
            {
                parA = System.Math.Sqrt(System.Math.Abs((length * radius1)));                            
                return parA;
            }

            parA = System.Math.Sqrt(System.Math.Abs(length * radius2));
            return parA;
        }

        /// <summary>
        /// Uses the element's current length and radii, so those must be set first; on a default
        /// element both radii are 1e8, and paramA stays 1e8.
        /// </summary>
        public void CalcClothoideParamA()
        {
            this.paramA = CalcClothoideParamA(this.length, this.startRadius, this.endRadius);
        }

        #endregion Functions

        #region Properties

        /// <summary>
        /// The properties only store and return values without validation; setting Length or a
        /// radius does not recompute ParamA, and that needs CalcClothoideParamA().
        /// </summary>
        public AxisType Type
        {
            set { type = value; }
            get { return type; }
        }

        public double StartChainage
        {
            set { startChainage = value; }
            get { return startChainage; }
        }

        public double StartEasting
        {
            set { startEasting = value; }
            get { return startEasting; }
        }

        public double StartNorthing
        {
            set { startNorthing = value; }
            get { return startNorthing; }
        }

        public double StartDirection
        {
            set { startDirection = value; }
            get { return startDirection; }
        }

        public double Length
        {
            set { length = value; }
            get { return length; }
        }

        public double StartRadius
        {
            set { startRadius = value; }
            get { return startRadius; }
        }

        public double EndRadius
        {
            set { endRadius = value; }
            get { return endRadius; }
        }

        public double EndChainage
        {
            set { endChainage = value; }
            get { return endChainage; }
        }

        public double EndEasting
        {
            set { endEasting = value; }
            get { return endEasting; }
        }

        public double EndNorthing
        {
            set { endNorthing = value; }
            get { return endNorthing; }
        }

        public double EndDirection
        {
            set { endDirection = value; }
            get { return endDirection; }
        }

        public double ParamA
        {
            set { paramA = value; }
            get { return paramA; }
        }

        public ErrorStatus Status
        {
            set { status = value; }
            get { return status;  }
        }

        #endregion Properties

        #region Overrride functions
        /// <summary>
        /// Joins eight fields with no separators: start chainage, type, easting, northing,
        /// direction, length, start radius and end radius. Each field is passed through
        /// System.Format.lockRight, and spaces become zeros in every field except the type. End
        /// values, ParamA and Status are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", System.Format.lockRight(this.startChainage, 4, 12).Replace(" ", "0"),
                System.Format.lockRight(this.type.GetHashCode(), 2), System.Format.lockRight(this.startEasting, 4, 12).Replace(" ", "0"),
                System.Format.lockRight(this.startNorthing, 4, 12).Replace(" ", "0"), System.Format.lockRight(this.startDirection, 4, 8).Replace(" ", "0"),
                System.Format.lockRight(this.length, 4, 9).Replace(" ", "0"), System.Format.lockRight(this.startRadius, 4, 9).Replace(" ", "0"),
                System.Format.lockRight(this.endRadius, 4, 9).Replace(" ", "0"));
        }
        #endregion Override functions
    }
}
