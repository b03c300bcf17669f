/*
 * Holds the data types and helpers around a rail alignment check and a two-prism calibration.
 * CCylenixCheckRoute fills in the route, kilometer line, tolerances and calculation switches of
 * its base check class. CYLENIXCalc keeps horizontal, vertical, cant and kilometer element lists
 * in this file's own classes. It copies them element by element into the IxmeTix.CAlignmStruct
 * types and builds two CTrasse routes from them, redoing the whole conversion whenever a list is
 * assigned. CYLENIX_CalOvTachy turns two measured AIPoints and mounting offsets into a gauge and a
 * cant value. The remaining classes are plain records whose numbers start as NaN, and the numeric
 * codes of AlignmentElement are what the element-type casts carry into the IxmeTix enum.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using IxmeTix.Berechnung;
using static IxmeTix.CCommon;
using static IxmeTix.CAlignmStruct;
using TortaDex.StationSetup;

namespace TortaDex
{
    /// <summary>
    /// Summary description for CCylenixCheckRoute.
    /// </summary>
    public class CCylenixCheckRoute : CProofAxis
    {
        /// <summary>
        /// Konstruktor falls Kilometrierungslinie gleich der Trasse
        /// </summary>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        public CCylenixCheckRoute(CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            // Both routes are stored as given, with no copy and no null check. Like the other
            // overloads without flag arguments, this one leaves the five calculation switches as
            // the base class holds them.
            Trasse = UsedTrasse;
            Kilometrierungslinie = KilometerLine;
            // Default tolerances and minimal element length; the overloads below repeat these same
            // literals wherever a value is not passed, so changing a default means changing it in
            // each of them.
            Tolerance = 0.0005;
            AngleTolerance = 1.5708E-06;
            MinimalElementLength = 0.0001;
        }

        /// <summary>
        /// Konstruktor falls Kilometrierungslinie gleich der Trasse
        /// </summary>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        public CCylenixCheckRoute(CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance)
        {
            // The caller's tolerances are taken without any range check; only the minimal element
            // length falls back to 0.0001.
            Trasse = UsedTrasse;
            Kilometrierungslinie = KilometerLine;
            this.Tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            MinimalElementLength = 0.0001;
        }
        /// <summary>
        /// Konstruktor falls Kilometrierungslinie gleich der Trasse
        /// </summary>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        public CCylenixCheckRoute(CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance, double MinimalElementLength)
        {
            // Sets the routes and all three limits from the arguments while the calculation
            // switches stay untouched.
            Trasse = UsedTrasse;
            Kilometrierungslinie = KilometerLine;
            this.Tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = MinimalElementLength;
        }

        /// <summary>
        /// Definiert welche Berechnungsteilen gemacht werden sollen 
        /// </summary>
        /// <param name="IndBerKmtr">Berechung der Richtungsknicke in der Kilometrierung</param>
        /// <param name="GradBezugZuKmtr">Berechung der Gradiuenten Bezugspunkte in der Kilometrierung</param>
        /// <param name="BerSenkGrad">Berechung der Senkrechten zu der Gradiuente</param>
        /// <param name="UeBezugZuKmtr">Berechung der ÜE Bezugspunkte in der Kilometrierung (Geometrieprüfung)</param>
        /// <param name="BerSenkZurUe">Berechung der Senkrechte zu den Überhöhungspunkten (Geometrieprüfung)</param>
        public CCylenixCheckRoute(Boolean IndBerKmtr, Boolean GradBezugZuKmtr, Boolean BerSenkGrad, Boolean UeBezugZuKmtr, Boolean BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            // Each switch turns one part of the base check on or off; the limits below then take
            // the same defaults as the first constructor.
            base.IndBerKmtr = IndBerKmtr;
            base.GradBezugZuKmtr = GradBezugZuKmtr;
            base.BerSenkGrad = BerSenkGrad;
            base.UeBezugZuKmtr = UeBezugZuKmtr;
            base.BerSenkZurUe = BerSenkZurUe;
            Trasse = UsedTrasse;
            Kilometrierungslinie = KilometerLine;
            this.Tolerance = 0.0005;
            this.AngleTolerance = 1.5708E-06;
            this.MinimalElementLength = 0.0001;
        }
        /// <summary>
        /// Same switches as the constructor above but with caller tolerances; the minimal element
        /// length stays at 0.0001.
        /// </summary>
        public CCylenixCheckRoute(Boolean IndBerKmtr, Boolean GradBezugZuKmtr, Boolean BerSenkGrad, Boolean UeBezugZuKmtr, Boolean BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance)
        {
            base.IndBerKmtr = IndBerKmtr;
            base.GradBezugZuKmtr = GradBezugZuKmtr;
            base.BerSenkGrad = BerSenkGrad;
            base.UeBezugZuKmtr = UeBezugZuKmtr;
            base.BerSenkZurUe = BerSenkZurUe;
            Trasse = UsedTrasse;
            Kilometrierungslinie = KilometerLine;
            this.Tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = 0.0001;
        }
        /// <summary>
        /// Sets every setting from its arguments; each other overload is a subset of this one with
        /// defaults filled in.
        /// </summary>
        public CCylenixCheckRoute(Boolean IndBerKmtr, Boolean GradBezugZuKmtr, Boolean BerSenkGrad, Boolean UeBezugZuKmtr, Boolean BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance, double MinimalElementLength)
        {
            base.IndBerKmtr = IndBerKmtr;
            base.GradBezugZuKmtr = GradBezugZuKmtr;
            base.BerSenkGrad = BerSenkGrad;
            base.UeBezugZuKmtr = UeBezugZuKmtr;
            base.BerSenkZurUe = BerSenkZurUe;
            Trasse = UsedTrasse;
            Kilometrierungslinie = KilometerLine;
            this.Tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = MinimalElementLength;
        }
       
        /// <summary>
        /// Default constructor
        /// </summary>
        public CCylenixCheckRoute()
        {
            // Leaves both routes null.
            Trasse = null;
            Kilometrierungslinie = null;
            Tolerance = Tolerance;
            AngleTolerance = AngleTolerance;
            MinimalElementLength = MinimalElementLength;
        }     
    }

    /// <summary>
    /// Summary description for CYLENIXCalc.
    /// </summary>
    public class CYLENIXCalc
    {
        /// <summary>
        /// Starts as a new empty result and is replaced only through the Result property.
        /// </summary>
        private ASTTrafoResult myResult = new ASTTrafoResult();
        /// <summary>
        /// The source lists in this file's own types, handed back as-is by the properties. Changing
        /// a list's contents in place therefore does not rebuild the routes; only assigning a list
        /// through a property does.
        /// </summary>
        private List<HorAlignment> myHorAlignmentList = new List<HorAlignment>();
        private List<VertAlignment> myVertAlignmentList = new List<VertAlignment>();
        private List<CantAlignment> myCantAlignmentList = new List<CantAlignment>();
        private List<HorAlignment> myKilometerAlignmentList = new List<HorAlignment>();
        /// <summary>
        /// Not a constructor parameter, so it stays this empty list until KilometerVerAlignmentList
        /// is assigned.
        /// </summary>
        private List<VertAlignment> myKilometerVerAlignmentList = new List<VertAlignment>();

        /// <summary>
        /// Routes built from the converted lists: myHorAlign from horizontal, vertical and cant
        /// lists, myKiloAlign from the kilometer horizontal and vertical lists. Both are replaced
        /// whole on each rebuild.
        /// </summary>
        private CTrasse myHorAlign = new CTrasse();
        private CTrasse myKiloAlign = new CTrasse();
        /// <summary>
        /// Leaves all lists empty and both routes as default CTrasse objects; no conversion runs
        /// until a list property is set.
        /// </summary>
        public CYLENIXCalc()
        {

        }
        /// <summary>
        /// Lists are stored by reference in the fields directly, so no property setter runs and the
        /// routes are built once here. The kilometer vertical list is still empty, so myKiloAlign
        /// gets no vertical elements at this point. A null list makes the foreach in a converter
        /// throw, and unlike in the setters nothing here catches it.
        /// </summary>
        public CYLENIXCalc(List<HorAlignment> HorAlignmentList, List<VertAlignment> VertAlignmentList, List<CantAlignment> CantAlignmentList, List<HorAlignment> KilometerHorAlignmentList)
        {
            myHorAlignmentList = HorAlignmentList;
            myVertAlignmentList = VertAlignmentList;
            myCantAlignmentList = CantAlignmentList;
            myKilometerAlignmentList = KilometerHorAlignmentList;
            /* Umsetzung auf Trasse*/
            List<IxmeTix.CAlignmStruct.HorAlignment> horTemp = SurComHorList(HorAlignmentList);
            List<IxmeTix.CAlignmStruct.VertAlignment> verTemp = SurComVerList(VertAlignmentList);
            List<IxmeTix.CAlignmStruct.CantAlignment> cantTemp = SurComCantList(CantAlignmentList);
            // Reads back through the property, which returns the field assigned just above.
            List<IxmeTix.CAlignmStruct.HorAlignment> kmhorTemp = SurComHorList(this.KilometerHorAlignmentList);
            List<IxmeTix.CAlignmStruct.VertAlignment> kmverTemp = SurComVerList(this.KilometerVerAlignmentList);
            myHorAlign = new CTrasse(horTemp, verTemp, cantTemp);    
            myKiloAlign = new CTrasse(kmhorTemp, kmverTemp);

        }
        #region members
        /// <summary>
        /// Every list setter stores the new list first and then rebuilds both routes from all five
        /// lists. Assigning the five lists one after another therefore converts everything five
        /// times, and only the last rebuild is kept.
        /// </summary>
        public List<HorAlignment> HorAlignmentList
        {
            get { return myHorAlignmentList; }
            set 
            {
                myHorAlignmentList = value;
                // If a list is null or a CTrasse constructor throws, the exception is swallowed.
                // The new list stays stored, but one or both routes keep their previous objects,
                // so lists and routes can then disagree.
                try
                {
                    // Umsetzung auf Trasse
                    List<IxmeTix.CAlignmStruct.HorAlignment> horTemp = SurComHorList(HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> verTemp = SurComVerList(VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> cantTemp = SurComCantList(CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> kmhorTemp = SurComHorList(KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> kmverTemp = SurComVerList(KilometerVerAlignmentList);
                    myHorAlign = new CTrasse(horTemp, verTemp, cantTemp);
                    myKiloAlign = new CTrasse(kmhorTemp, kmverTemp);
                }
                catch
                {
                }

            }
        }
        /// <summary>
        /// Same rebuild as in HorAlignmentList; this list feeds only the main route.
        /// </summary>
        public List<VertAlignment> VertAlignmentList
        {
            get { return myVertAlignmentList; }
            set 
            { 
                myVertAlignmentList = value;
                try
                {
                    // Umsetzung auf Trasse
                    List<IxmeTix.CAlignmStruct.HorAlignment> horTemp = SurComHorList(HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> verTemp = SurComVerList(VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> cantTemp = SurComCantList(CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> kmhorTemp = SurComHorList(KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> kmverTemp = SurComVerList(KilometerVerAlignmentList);
                    myHorAlign = new CTrasse(horTemp, verTemp, cantTemp);
                    myKiloAlign = new CTrasse(kmhorTemp, kmverTemp);

                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Same rebuild; cant goes into the main route only, because the kilometer route is built
        /// without a cant list.
        /// </summary>
        public List<CantAlignment> CantAlignmentList
        {
            get { return myCantAlignmentList; }
            set 
            { 
                myCantAlignmentList = value;
                try
                {
                    // Umsetzung auf Trasse
                    List<IxmeTix.CAlignmStruct.HorAlignment> horTemp = SurComHorList(HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> verTemp = SurComVerList(VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> cantTemp = SurComCantList(CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> kmhorTemp = SurComHorList(KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> kmverTemp = SurComVerList(KilometerVerAlignmentList);
                    myHorAlign = new CTrasse(horTemp, verTemp, cantTemp);
                    myKiloAlign = new CTrasse(kmhorTemp, kmverTemp);
                }
                catch
                {
                }
            
            }
        }
        /// <summary>
        /// This list feeds only myKiloAlign, yet the main route is rebuilt from its unchanged lists
        /// as well.
        /// </summary>
        public List<HorAlignment> KilometerHorAlignmentList
        {
            get { return myKilometerAlignmentList; }
            set 
            { 
                myKilometerAlignmentList = value;
                try
                {
                    // Umsetzung auf Trasse
                    List<IxmeTix.CAlignmStruct.HorAlignment> horTemp = SurComHorList(HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> verTemp = SurComVerList(VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> cantTemp = SurComCantList(CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> kmhorTemp = SurComHorList(KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> kmverTemp = SurComVerList(KilometerVerAlignmentList);
                    myHorAlign = new CTrasse(horTemp, verTemp, cantTemp);
                    myKiloAlign = new CTrasse(kmhorTemp, kmverTemp);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same rebuild; this list is the vertical part of myKiloAlign and is the only way to give
        /// that route vertical elements.
        /// </summary>
        public List<VertAlignment> KilometerVerAlignmentList
        {
            get { return myKilometerVerAlignmentList; }
            set 
            { 
                myKilometerVerAlignmentList = value;
                try
                {
                    // Umsetzung auf Trasse
                    List<IxmeTix.CAlignmStruct.HorAlignment> horTemp = SurComHorList(HorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> verTemp = SurComVerList(VertAlignmentList);
                    List<IxmeTix.CAlignmStruct.CantAlignment> cantTemp = SurComCantList(CantAlignmentList);
                    List<IxmeTix.CAlignmStruct.HorAlignment> kmhorTemp = SurComHorList(KilometerHorAlignmentList);
                    List<IxmeTix.CAlignmStruct.VertAlignment> kmverTemp = SurComVerList(KilometerVerAlignmentList);
                    myHorAlign = new CTrasse(horTemp, verTemp, cantTemp);
                    myKiloAlign = new CTrasse(kmhorTemp, kmverTemp);
                }
                catch
                {
                }
            
            }
        }

        /// <summary>
        /// Plain holder; nothing in this class fills it, it is only stored and returned.
        /// </summary>
        public ASTTrafoResult Result
        {
            get { return myResult; }
            set { myResult = value; }
        }       
  
        #endregion

        /// <summary>
        /// Builds a new list with one converted element per input element in the same order; an
        /// empty input gives an empty list.
        /// </summary>
        private List<IxmeTix.CAlignmStruct.VertAlignment> SurComVerList(List<VertAlignment> VerList)
        {
            List<IxmeTix.CAlignmStruct.VertAlignment> resList = new List<IxmeTix.CAlignmStruct.VertAlignment>();
            foreach (VertAlignment element in VerList)
            {
                IxmeTix.CAlignmStruct.VertAlignment temp = ToSurvComVertAlign(element);
                resList.Add(temp);
            }
            return resList;
        }

        /// <summary>
        /// Copies station, both lateral distances and both cant values. The element type is cast by
        /// numeric value, so each code of this file's AlignmentElement must mean the same element
        /// in the IxmeTix enum.
        /// </summary>
        private IxmeTix.CAlignmStruct.CantAlignment ToSurvComCantAlign(CantAlignment cantAlignment)
        {
            IxmeTix.CAlignmStruct.CantAlignment next = new IxmeTix.CAlignmStruct.CantAlignment();
            next.Station = cantAlignment.Station;
            next.LateralDistanceLeft = cantAlignment.LateralDistanceLeft;
            next.CantLeft = cantAlignment.CantLeft;
            next.LateralDistanceRight = cantAlignment.LateralDistanceRight;
            next.CantRight = cantAlignment.CantRight;
            next.Element = (IxmeTix.CAlignmStruct.AlignmentElement)cantAlignment.Element;
            return next;
        }

        /// <summary>
        /// New list in input order, one converted cant element per entry.
        /// </summary>
        private List<IxmeTix.CAlignmStruct.CantAlignment> SurComCantList(List<CantAlignment> CantList)
        {
            List<IxmeTix.CAlignmStruct.CantAlignment> resList = new List<IxmeTix.CAlignmStruct.CantAlignment>();
            foreach (CantAlignment element in CantList)
            {
                IxmeTix.CAlignmStruct.CantAlignment temp = ToSurvComCantAlign(element);
                resList.Add(temp);
            }
            return resList;
        }

        /// <summary>
        /// New list in input order, one converted horizontal element per entry; used for both the
        /// main and the kilometer horizontal lists.
        /// </summary>
        private List<IxmeTix.CAlignmStruct.HorAlignment> SurComHorList(List<HorAlignment> HorList)
        {
            List<IxmeTix.CAlignmStruct.HorAlignment> resList = new List<IxmeTix.CAlignmStruct.HorAlignment>();
            foreach (HorAlignment element in HorList)
            {
                IxmeTix.CAlignmStruct.HorAlignment temp = ToSurvComHorAlign(element);
                resList.Add(temp);
            }
            return resList;
        }
        /// <summary>
        /// Only station, radius and height exist on the vertical record, so no element type is
        /// carried across.
        /// </summary>
        private IxmeTix.CAlignmStruct.VertAlignment ToSurvComVertAlign(VertAlignment vertAlignment)
        {
            IxmeTix.CAlignmStruct.VertAlignment next = new IxmeTix.CAlignmStruct.VertAlignment();
            next.Station = vertAlignment.Station;
            next.Radius = vertAlignment.Radius;
            next.Height = vertAlignment.Height;
            return next;
        }

        /// <summary>
        /// Copies all eight fields; as with cant, the element type moves across by its numeric
        /// code, not by its name.
        /// </summary>
        private IxmeTix.CAlignmStruct.HorAlignment ToSurvComHorAlign(HorAlignment horAlignment)
        {
            IxmeTix.CAlignmStruct.HorAlignment next = new IxmeTix.CAlignmStruct.HorAlignment();
            next.Station = horAlignment.Station;
            next.StartRadius = horAlignment.StartRadius;
            next.North = horAlignment.North;
            next.Length = horAlignment.Length;
            next.Endradius = horAlignment.Endradius;
            next.Element = (IxmeTix.CAlignmStruct.AlignmentElement)horAlignment.Element;
            next.East = horAlignment.East;
            next.Bearing = horAlignment.Bearing;
            return next;
        }
    }
    /// <summary>
    /// Keeps an error code next to the message. The empty and code-only constructors pass nothing
    /// to the base, so the base Exception text stays its default while this class's Message is
    /// empty.
    /// </summary>
    public class CylenixException : Exception
    {
        string sCode;
        string sMessage;
        public CylenixException()
        {
            sCode = string.Empty;
            sMessage = string.Empty;
        }
        public CylenixException(string Code)
        {
            sCode = Code;
            sMessage = string.Empty;
        }
        public CylenixException(string Code, string Message)
            : base(Message)
        {
            sCode = Code;
            sMessage = Message;
        }

        #region members
        public string Code
        {
            get { return sCode; }
            set { sCode = value; }
        }
        /// <summary>
        /// This hides Exception.Message; the constructor with a message also passes it to the base,
        /// so code holding the value as a plain Exception sees the same text.
        /// </summary>
        public string Message
        {
            get { return sMessage; }
            set { sMessage = value; }
        }
        #endregion
    }
    /// <summary>
    /// Derives a gauge and a cant value from the measured positions of a fixed-side and a
    /// loose-side prism plus their mounting offsets; it keeps no state between calls.
    /// </summary>
    public class CYLENIX_CalOvTachy
    {
        /// <summary>
        /// LEFT and RIGHT use separate bits and NONE is 0, so NONE is also the default value of
        /// this enum.
        /// </summary>
        public enum Prismeside
        {
            LEFT    = 0x1,
            RIGHT   = 0x2,
            NONE    = 0x0
        }

        /// <summary>
        /// NONE is 2 here, not 0, so a default MeasurementDirection value is IN_CHAINAGEDIRECTION.
        /// </summary>
        public enum MeasurementDirection
        {
            IN_CHAINAGEDIRECTION = 0x0,
            AGAINST_CHAINAGEDIRECTION = 0x1,  
            NONE = 0x2         
        }
        /// <summary>
        /// Gauge is in the units of the input coordinates; Cant is the tilt sine scaled by
        /// BaseCant.
        /// </summary>
        public struct ResultOfCalibration
        {
            public double Gauge;
            public double Cant;
        }
        /// <summary>
        /// The lateral offsets are subtracted from the prism distance, the elevation offsets are
        /// added to each point's TH to form the expected height difference, and BaseCant scales the
        /// remaining tilt into cant.
        /// </summary>
        public struct CalibrationParameters
        {
            public double BaseCant;
            public double LatOffsetFixedPrismeSide;
            public double ElevationOffsetFixedPrismeSide;
            public double LatOffsetLoosePrismeSide;
            public double ElevationOffsetLoosePrismeSide;
        }

        public CYLENIX_CalOvTachy()
        {           
        }

        public ResultOfCalibration CalculateCalibration(CalibrationParameters Parameters, AIPoint PointLooseSide, AIPoint PointFixedSide)
        {
            AIPoint loose = PointLooseSide;
            AIPoint fixpl = PointFixedSide;

            double BaseCant = Parameters.BaseCant;
            // Negated here so that the later addition subtracts both lateral offsets from the
            // prism distance.
            double LatOffsetLooseSide = Parameters.LatOffsetLoosePrismeSide * -1.0;
            double ElevOffsetLooseSide = Parameters.ElevationOffsetLoosePrismeSide;
            double LatOffsetFixSide = Parameters.LatOffsetFixedPrismeSide*-1.0;
            double ElevOffsetFixedSide = Parameters.ElevationOffsetFixedPrismeSide;

            Coo3D posLoose = ConvertPoint(loose);
            Coo3D posFixed = ConvertPoint(fixpl);

            // Straight 3D distance between the two measured prisms from East, North and Elevation.
            double LengthPrismPair = Math.Sqrt(Math.Pow((posLoose.dEast - posFixed.dEast), 2) + Math.Pow((posLoose.dNorth - posFixed.dNorth), 2) + Math.Pow((posLoose.dHeight - posFixed.dHeight), 2));
            // Height difference the mounting alone would produce: fixed offset plus TH minus loose
            // offset plus TH. A NaN TH, as the four-argument AIPoint constructor leaves it, turns
            // every result NaN.
            double dHeightDifference = (ElevOffsetFixedSide + PointFixedSide.TH)- (ElevOffsetLooseSide + PointLooseSide.TH);

            // Prism distance with the expected height removed by Pythagoras; if
            // |dHeightDifference| exceeds LengthPrismPair the root is NaN.
            double sum = (Math.Sqrt(Math.Pow(LengthPrismPair, 2) - Math.Pow(dHeightDifference, 2)));
            // Example: loose (0,0,0), fixed (1.5,0,0.1), TH and elevation offsets 0, lateral
            // offsets 0.05 each. Then LengthPrismPair = √2.26 ≈ 1.50333, sum ≈ 1.50333 and Gauge ≈
            // 1.40333.
            double resultOfCalibration = sum + LatOffsetLooseSide + LatOffsetFixSide;

            double dHeightDifferenceLooseFix = posFixed.dHeight - posLoose.dHeight;
            // Angle between the prism pair and the vertical, so π/2 − factor1 is the asin of
            // measured rise over distance; in the example acos(0.1/1.50333) ≈ 1.50423. Coinciding
            // points give 0/0, which is NaN.
            double factor1 = Math.Acos(dHeightDifferenceLooseFix / LengthPrismPair);

            double sumsq = sum / LengthPrismPair;
            // Rounding can make sum a hair larger than LengthPrismPair, and Acos of anything above
            // 1 is NaN. Only values strictly between 1 and 1.00001 are clamped; larger ones still
            // yield NaN.
            if (sumsq > 1.0 && sumsq < 1.00001)                            // Rundungsfehler beseitigen
                sumsq = 1.0;
            // Equals asin(|dHeightDifference| / LengthPrismPair), the unsigned tilt the mounting
            // accounts for; 0 in the example.
            double factor2 = Math.Acos(sumsq);

            double res = double.NaN;
            // In both branches res = asin(measured rise / L) − asin(dHeightDifference / L), the
            // tilt left after removing the mounting's share. For dHeightDifference ≤ 0, adding
            // factor2 is the same as subtracting that negative asin.
            if (dHeightDifference > 0)
            {
                res = (Math.PI/2 - factor1) - factor2;
            }
            else
            {
                res = (Math.PI / 2 - factor1) + factor2;
            }
            // In the example res ≈ 0.066568 and sin(res) ≈ 0.066519, so BaseCant 1.5 gives Cant ≈
            // −0.0998; the sign is flipped by the −1 factor.
            double ueberhoehung = Math.Sin(res)* BaseCant * -1.0;

            return new ResultOfCalibration{Gauge = resultOfCalibration, Cant = ueberhoehung}; 
        }
        /// <summary>
        /// TH is not carried into Coo3D; CalculateCalibration reads it straight from the AIPoint.
        /// </summary>
        private Coo3D ConvertPoint(AIPoint Point)
        {
            return new Coo3D{dEast = Point.East, dNorth = Point.North, dHeight = Point.Elevation};         
        }
    }

    /// <summary>
    /// Horizontal element record; every number is NaN and Element is None until set, and
    /// CYLENIXCalc copies it field by field into the IxmeTix form.
    /// </summary>
    public class HorAlignment
    {
        private double dBearing = double.NaN;

        private double dEast = double.NaN;

        private AlignmentElement myElement = AlignmentElement.None;

        private double dEndradius = double.NaN;

        private double dLength = double.NaN;

        private double dNorth = double.NaN;

        private double dStartRadius = double.NaN;

        private double dStation = double.NaN;

        public HorAlignment()
        {
        }
        /// <summary>
        /// Argument order is station, east, north, bearing, type, length, start radius, end radius,
        /// which differs from the field order below.
        /// </summary>
        public HorAlignment(double Station, double East, double North, double Bearing, AlignmentElement Type, double Length, double StartRadius, double Endradius)
        {
            this.dBearing = Bearing;
            this.dEast = East;
            this.myElement = Type;
            this.dEndradius = Endradius;
            this.dLength = Length;
            this.dNorth = North;
            this.dStartRadius = StartRadius;
            this.dStation = Station;
        }
        #region members
        public double Station
        {
            get { return dStation; }
            set { dStation = value; }
        }
        public double East
        {
            get { return dEast; }
            set { dEast = value; }
        }
        public double North
        {
            get { return dNorth; }
            set { dNorth = value; }
        }
        public double Bearing
        {
            get { return dBearing; }
            set { dBearing = value; }
        }
        public AlignmentElement Element
        {
            get { return myElement; }
            set { myElement = value; }
        }
        public double Length
        {
            get { return dLength; }
            set { dLength = value; }
        }
        public double StartRadius
        {
            get { return dStartRadius; }
            set { dStartRadius = value; }
        }
        public double Endradius
        {
            get { return dEndradius; }
            set { dEndradius = value; }
        }
        #endregion
    }
    /// <summary>
    /// A named List of CTrasse main-point entries with no members of its own, so all List methods
    /// apply unchanged.
    /// </summary>
    public class MainPointList : List<CTrasse.ELEMENT_HPTPKT>
    {
        public MainPointList() : base()
        {

        }
    }
    /// <summary>
    /// Point record; name starts empty and every coordinate and TH start as NaN.
    /// </summary>
    public class AIPoint
    {
        private string sName = string.Empty;
        private double dEast = double.NaN;
        private double dNorth = double.NaN;
        private double dElevation = double.NaN;
        private double dTH = double.NaN;

        public AIPoint()
        {
        }
        /// <summary>
        /// TH stays NaN here, so CalculateCalibration only yields numbers for points made with the
        /// five-argument form or given a TH later.
        /// </summary>
        public AIPoint(string Name, double East, double North, double Elev)
        {
            this.sName = Name;
            this.dEast = East;
            this.dNorth = North;
            this.dElevation = Elev;
            this.dTH = double.NaN;
        }
		public AIPoint(string Name, double East, double North, double Elev, double TH)
		{
			this.sName = Name;
			this.dEast = East;
			this.dNorth = North;
			this.dElevation = Elev;
			this.dTH = TH;
		}
        #region members
        public string Name
        {
            get { return sName; }
            set { sName = value; }
        }
        public double East
        {
            get { return dEast; }
            set { dEast = value; }
        }
        public double North
        {
            get { return dNorth; }
            set { dNorth = value; }
        }
        public double Elevation
        {
            get { return dElevation; }
            set { dElevation = value; }
        }
        public double TH
        {
            get { return dTH; }
            set { dTH = value; }
        }
        #endregion

    }
    /// <summary>
    /// Public-field record; the constructor sets every double to NaN so an unset value shows as NaN
    /// rather than 0, while sName keeps its null default.
    /// </summary>
    public class RoutePoint
    {
        public string sName;
        public double dEast;
        public double dNorth;
        public double dElevation;
        public double dTH;
        public double dGap;
        public double dOffsetH;
        public double dGeomStation;
        public double dChainageStation;
        public double dRadius;
        public double dTangent;
        public double dGradInclination;
        public double dCrossInclination;

        public double dUeLeft;
        public double dUeLeftDist;
        public double dUeRight;
        public double dUeRightDist;

        public RoutePoint()
        {
            this.dEast = double.NaN;
            this.dNorth = double.NaN;
            this.dElevation = double.NaN;
            this.dTH = double.NaN;
            this.dGap = double.NaN;
            this.dOffsetH = double.NaN;
            this.dGeomStation = double.NaN;
            this.dChainageStation = double.NaN;
            this.dRadius = double.NaN;
            this.dTangent = double.NaN;
            this.dGradInclination = double.NaN;
            this.dCrossInclination = double.NaN;
            this.dUeLeft = double.NaN;
            this.dUeLeftDist = double.NaN;
            this.dUeRight = double.NaN;
            this.dUeRightDist = double.NaN;
        }
    }
    /// <summary>
    /// Per-station reference record; numbers start NaN and both reference-line directions start as
    /// NONE.
    /// </summary>
    public class TrafoRecord
    {
        private double dRefCant = double.NaN;
        private double dRefGauge = double.NaN;
        private AIPoint _RefLinePoint = null;
        private double dStation = double.NaN;
        private double dStationOnChainage = double.NaN;
        private double dAzimuth = double.NaN;
        private CTrasse.Direction HRefLine;
        private CTrasse.Direction PRefLine;

        public TrafoRecord()
        {
            // A fresh point so RefLinePoint is not null on a new record; its own values are all
            // NaN.
            _RefLinePoint = new AIPoint();
            HRefLine = CTrasse.Direction.NONE;
            PRefLine = CTrasse.Direction.NONE;
        }

        #region members
        public double Station
        {
            get { return dStation; }
            set { dStation = value; }
        }
        public double Azimuth
        {
            get { return dAzimuth; }
            set { dAzimuth = value; }
        }
        public AIPoint RefLinePoint
        {
            get { return _RefLinePoint; }
            set { _RefLinePoint = value; }
        }
        public double RefCant
        {
            get { return dRefCant; }
            set { dRefCant = value; }
        }
        public double RefGauge
        {
            get { return dRefGauge; }
            set { dRefGauge = value; }
        }
        public double StationOnChainage
        {
            get { return dStationOnChainage; }
            set { dStationOnChainage = value; }
        }
        public CTrasse.Direction HeightRefLine
        {
            get { return HRefLine; }
            set { HRefLine = value; }
        }
        public CTrasse.Direction PositionRefLine
        {
            get { return PRefLine; }
            set { PRefLine = value; }
        }
        #endregion
    }
    /// <summary>
    /// Vertical element record of station, height and radius, each NaN until set; the constructor
    /// takes them in that order.
    /// </summary>
    public class VertAlignment
    {
        private double dHeight = double.NaN;

        private double dRadius = double.NaN;

        private double dStation = double.NaN;

        public VertAlignment() { }
        public VertAlignment(double Station, double Height, double Radius)
        {
            this.dHeight = Height;
            this.dRadius = Radius;
            this.dStation = Station;
        }
        #region members
        public double Station
        {
            get { return dStation; }
            set { dStation = value; }
        }
        public double Height
        {
            get { return dHeight; }
            set { dHeight = value; }
        }
        public double Radius
        {
            get { return dRadius; }
            set { dRadius = value; }
        }
        #endregion
    }
    /// <summary>
    /// Codes are explicit, out of order and leave gaps (13, 16 to 19). The casts in CYLENIXCalc
    /// carry these numbers into the IxmeTix enum, so renumbering a member changes which element it
    /// becomes there.
    /// </summary>
    public enum AlignmentElement
    {
        /// <summary>
        /// Gerade
        /// </summary>
        Gerade = 0,
        /// <summary>
        /// Kreisbogen
        /// </summary>
        Kreisbogen = 1,
        /// <summary>
        /// Klothoide
        /// </summary>
        Klothoide = 2,
        /// <summary>
        /// Parabel
        /// </summary>
        Parabel = 3,
        /// <summary>
        /// Bloss
        /// </summary>
        Bloss = 4,
        /// <summary>
        /// Ende der Trasse
        /// </summary>
        Trassenende = 9,
        /// <summary>
        /// Nicht anwendbar
        /// </summary>
        None = 99,
        /// <summary>
        /// Sinusoide
        /// </summary>
        Sinusoide = 5,
        /// <summary>
        /// Richtungsknick
        /// </summary>
        Richtungsknick = 6,
        /// <summary>
        /// Stationssprung
        /// </summary>
        Stationssprung = 7,
        /// <summary>
        /// Cosinusoide
        /// </summary>
        Cosinusoide = 10,
        /// <summary>
        /// Kubische Parabel
        /// </summary>
        KubParabel = 8,
        /// <summary>
        /// Kubische Parabel G
        /// </summary>
        KubParabel_Gr = 11,

        /// <summary>
        /// S1 für Gleis- und Schmalspurbahnen – Allgemeine Grundsätze der Gleisbogen
        /// </summary>
        SCHRAMM1 = 12,

        /// <summary>
        /// Wiener Bogen
        /// </summary>
        Wiener_Bogen = 14,

        /// <summary>
        /// Korea Extension KubPar
        /// </summary>
        KubParabel_Korea = 15,

        // Names the JalneLin alignment trim and AlignTools give the element types; the arc forms and the
        // spiral start have no band code of their own.
        HASStraight = Gerade,
        /// <summary>
        /// These aliases share values with the members above, so comparing against either name is
        /// the same test, and turning such a value into text may yield either name.
        /// </summary>
        CurveArc = Kreisbogen,
        CloTransition = Klothoide,
        BloTransition = Bloss,
        SinTransition = Sinusoide,
        CosTransition = Cosinusoide,
        PIPoint = Richtungsknick,
        EOS = Trassenende,
        /// <summary>
        /// SpiralStart through CosineArc take codes 20 to 24, which no earlier member uses.
        /// </summary>
        SpiralStart = 20,
        ClothoidArc = 21,
        BlossomCurve = 22,
        SineArc = 23,
        CosineArc = 24
    }

}
