using System;
using System.Collections.Generic;

using IxmeTix;
using IxmeTix.Berechnung;
using static IxmeTix.CAlignmStruct;
using TortaDex.StationSetup;

namespace TortaDex
{
    public class CCylenixCalc
    {
        /// <summary>
        /// Chooses the alignment that MainPointInformation(type, ...) and GetMainPoints examine.
        /// Numbering starts at 1, so a zero value matches no case: GetMainPoints then returns an
        /// empty list and MainPointInformation returns a result whose station is NaN.
        /// </summary>
        public enum ALIGNMENT_TYPE
        {
            HORIZONTAL = 1,
            VERTICAL,
            CANT
        }

        /// <summary>
        /// Geometric axis line. The constructors and initAxis build it, and initAxis leaves it null
        /// when the axis path is empty. Transform, the main point queries and getHRefLine
        /// dereference it, so it must exist before any of them is called.
        /// </summary>
        private CTrasse myAchse;

        /// <summary>
        /// Chainage line, used to convert between chainage and geometric stations and to carry each
        /// of gradient, cant or gauge expansion whose ...ZuKmtr flag is set. initAxis can make it
        /// the very same object as myAchse.
        /// </summary>
        private CTrasse myKilometer;

        /// <summary>
        /// Selects the station conversion mode: MIT_INDIZIERUNG when true and PUNKTGENAU when
        /// false, in CalculatedRoutePoint, Transform, GetMainPoints and GetAchseHauptpunkt.
        /// </summary>
        private bool bIndBerKmtr = true;
        /// <summary>
        /// When true, the gradient is read onto the chainage line and evaluated there at the
        /// chainage value; when false it is read onto the axis and evaluated at the geometric
        /// station.
        /// </summary>
        private bool bGradBezugZuKmtr;
        /// <summary>
        /// Enables the grade correction in CalculatedRoutePoint, which adds a height term to the
        /// elevation and shifts east and north along the tangent.
        /// </summary>
        private bool bBerSenkGrad = true;
        /// <summary>
        /// The same choice as bGradBezugZuKmtr, made for cant. It also decides which line may
        /// contain a Wiener Bogen, and whether Transform looks up the height reference rail at the
        /// geometric or at the chainage station.
        /// </summary>
        private bool bUeBezugZuKmtr;
        /// <summary>
        /// Enables the cant correction in CalculatedRoutePoint, which changes the offset value
        /// handed to berechnePunkt and adds the cant interpolated at the axis to the elevation.
        /// </summary>
        private bool bBerSenkZurUe = true;
        /// <summary>
        /// Passed unchanged to Ueberhoehungswerte and AddHebewert; its effect lies inside CTrasse.
        /// </summary>
        private bool bNegativUeErlaubt;
        /// <summary>
        /// When true, the gauge expansion is read onto the chainage line and Transform looks it up
        /// at the chainage station; when false the axis list and the geometric station are used.
        /// </summary>
        private bool bGaugeExpanZuKmtr;

        /// <summary>
        /// Largest distance at which MainPointInformation(station, dir, diffStation) lists the
        /// other alignments' main points next to the closest one. A non-NaN diffStation overwrites
        /// it and the new value persists for later calls; the default is 1.
        /// </summary>
        private double dMaxDiffStation = 1;
        private double dDeltaAchseHoch;
        private bool bIstUeIstLinks;

        /// <summary>
        /// Paths that initAxis reads; an empty path means that alignment is absent. initAxis may
        /// overwrite chainageFile with the axis path so that both lines come from one file.
        /// </summary>
        private string axisFile = String.Empty;
        private string chainageFile = String.Empty;
        private string gradientFile = String.Empty;
        private string cantFile = String.Empty;
		private string gaugeExpansionFile = String.Empty;

        /// <summary>
        /// With DONT_CARE, Transform asks CBezugsschiene for the rail at each station; with LEFT or
        /// RIGHT that rail is reported for every station.
        /// </summary>
        private CTrasse.Direction elevationRefLine = CTrasse.Direction.DONT_CARE;
        private CTrasse.Direction positionRefLine = CTrasse.Direction.DONT_CARE;
        /// <summary>
        /// Copied into the Bordervalue of each line when the line is built, and pushed onto
        /// existing lines by the BorderValue setter.
        /// </summary>
        private double borderValue = 100;
        /// <summary>
        /// Height weighting parameters handed to StationSetup.Calculation.CalculateStation as the
        /// values exposed by the c and n properties.
        /// </summary>
        private int c_WeightHeigt = 1;
        private double n_WeightHeight = 2;
        /// <summary>
        /// Static, so every instance shares it; the two horizontal path setters clear it.
        /// </summary>
        private static bool initChainage;

        // Wird der Stationszähler verwendet, so können die Variablen auf Public gesetzt werden.
        private int SumStep1;
        /// <summary>
        /// Millisecond sums: Transform adds the TickCount difference measured around
        /// CalculatedRoutePoint to SumStep1, and ResetTimeCounter sets all four back to zero.
        /// </summary>
        private int SumStep2;
        private int SumStep3;
        private int SumTotal;

        /// <summary>
        /// Assigning replaces the axis directly, with no file read and no Wiener Bogen check. The
        /// next flag or path setter discards it, because initAxis rebuilds both lines from the
        /// stored paths.
        /// </summary>
        public CTrasse Achse
        {
            get { return myAchse; }
            set { myAchse = value; }
        }


        /// <summary>
        /// Works like Achse for the chainage line: an assigned line is kept only until initAxis
        /// next runs.
        /// </summary>
        public CTrasse Kilometer
        {
            get { return myKilometer; }
            set { myKilometer = value; }
        }

        public void ResetTimeCounter()
        {
            SumStep1 = 0;
            SumStep2 = 0;
            SumStep3 = 0;
            SumTotal = 0;
        }

        /// <summary>
        /// Gibt den Wert des Stygenzählers für den Schritt 1 zurück.
        /// </summary>
        /// <returns>Der Wert des Stygenzählers für den Schritt 1</returns>
        public Int32 GetSumStep1()
        {
            return SumStep1;
        }

        /// <summary>
        /// Gibt den Wert des Stygenzählers für den Schritt 2 zurück.
        /// </summary>
        /// <returns>Der Wert des Stygenzählers für den Schritt 2</returns>
        public Int32 GetSumStep2()
        {
            return SumStep2;
        }

        /// <summary>
        /// Gibt den Wert des Stygenzählers für den Schritt 3 zurück.
        /// </summary>
        /// <returns>Der Wert des Stygenzählers für den Schritt 3</returns>
        public Int32 GetSumStep3()
        {
            return SumStep3;
        }

        /// <summary>
        /// Gibt den Wert des Stygenzählers für das Gesamtprojekt zurück.
        /// </summary>
        /// <returns>Der Wert des Stygenzählers für das Gesamtprojekt</returns>
        public Int32 GetSumTotal()
        {
            return SumTotal;
        }

        /// <summary>
        /// Each flag setter in this group stores its value and then calls initAxis, which drops
        /// both lines and rereads every stored path. With paths set, a read failure makes the
        /// assignment throw a CylenixException. An instance built from lists keeps empty paths, so
        /// a flag change there rebuilds to two null lines.
        /// </summary>
        public bool IndBerKmtr
        {
            get { return bIndBerKmtr; }
            set
            {
                bIndBerKmtr = value;
                initAxis();
            }
        }

        /// <summary>
        /// Toggling this moves the gradient between the axis and the chainage line on the rebuild
        /// that follows.
        /// </summary>
        public bool GradBezugZuKmtr
        {
            get { return bGradBezugZuKmtr; }
            set
            {
                bGradBezugZuKmtr = value;
                initAxis();
            }
        }

        public bool BerSenkGrad
        {
            get { return bBerSenkGrad; }
            set
            {
                bBerSenkGrad = value;
                initAxis();
            }
        }

        /// <summary>
        /// Also flips the Wiener Bogen rule in initAxis: the element is then tolerated on the
        /// chainage line and checked on the axis.
        /// </summary>
        public bool UeBezugZuKmtr
        {
            get { return bUeBezugZuKmtr; }
            set
            {
                bUeBezugZuKmtr = value;
                initAxis();
            }
        }

        public bool BerSenkZurUe
        {
            get { return bBerSenkZurUe; }
            set
            {
                bBerSenkZurUe = value;
                initAxis();
            }
        }

        /// <summary>
        /// Its value only reaches Ueberhoehungswerte and AddHebewert, yet the setter still triggers
        /// a full rebuild.
        /// </summary>
        public bool NegativUeErlaubt
        {
            get { return bNegativUeErlaubt; }
            set
            {
                bNegativUeErlaubt = value;
                initAxis();
            }
        }

        /// <summary>
        /// Unlike the other flags, this setter does not call initAxis. The gauge expansion stays on
        /// the line it was loaded onto, while Transform at once reads the list of the line this
        /// flag names, so the two agree only after the next rebuild.
        /// </summary>
        public bool GaugeExpanZuKmtr
        {
            get { return bGaugeExpanZuKmtr; }
            set { bGaugeExpanZuKmtr = value; }
        }

        /// <summary>
        /// Clears the static initChainage and rebuilds. Setting the axis path and then the chainage
        /// path rebuilds twice; during the first rebuild an empty chainage path is replaced by the
        /// axis path when the axis has no Wiener Bogen.
        /// </summary>
        public string HorAlignmentFile
        {
            get { return axisFile; }
            set
            {
                axisFile = value;
                initChainage = false;
                initAxis();
            }
        }

        /// <summary>
        /// A chainage path equal to the axis path marks the lines as the same in initAxis, which
        /// then also loads cant onto the chainage line when the axis has a Wiener Bogen, and skips
        /// the Wiener Bogen cross-check.
        /// </summary>
        public string HorAlignmentKmFile
        {
            get { return chainageFile; }
            set
            {
                chainageFile = value;
                initChainage = false;
                initAxis();
            }
        }

        public string VertAlignmentFile
        {
            get { return gradientFile; }
            set
            {
                gradientFile = value;
                initAxis();
            }
        }

        public string CantAlignmentFile
        {
            get { return cantFile; }
            set
            {
                cantFile = value;
                initAxis();
            }
        }

        /// <summary>
        /// An empty path is stored without a rebuild, so gauge expansion already loaded stays on
        /// the lines until another setter runs initAxis; a non-empty path rebuilds at once.
        /// </summary>
        public string GaugeExpansionFile
        {
            get { return gaugeExpansionFile; }
            set
            {
                gaugeExpansionFile = value;
                if (gaugeExpansionFile != "")
                {
                    initAxis();
                }
            }
        }

        public CTrasse.Direction ElevRefRail
        {
            get { return elevationRefLine; }
            set { elevationRefLine = value; }
        }

        public CTrasse.Direction DirRefRail
        {
            get { return positionRefLine; }
            set { positionRefLine = value; }
        }

        /// <summary>
        /// The field changes first, then each existing line receives the value. Any exception from
        /// those two assignments is swallowed, so the field keeps the new value and the second line
        /// is still attempted. Lines built later copy the field in initAxis or Initiate_CGEDOCalc.
        /// </summary>
        public double BorderValue
        {
            get { return borderValue; }
            set
            {
                borderValue = value;
                try
                {
                    if (myAchse != null)
                    {
                        myAchse.Bordervalue = value;
                    }
                }
                catch
                {
                }
                try
                {
                    if (myKilometer != null)
                    {
                        myKilometer.Bordervalue = value;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Integer weight, default 1, forwarded together with n to
        /// StationSetup.Calculation.CalculateStation.
        /// </summary>
        public int c
        {
            get { return c_WeightHeigt; }
            set { c_WeightHeigt = value; }
        }

        /// <summary>
        /// Second weight, default 2; setWeight and getWeight go through these two properties.
        /// </summary>
        public double n
        {
            get { return n_WeightHeight; }
            set { n_WeightHeight = value; }
        }

        /// <summary>
        /// Reports whether any element of the line has the art code of
        /// AlignmentElement.Wiener_Bogen, scanning K from the start and stopping at the first hit.
        /// A null line counts as having none, so initAxis can call it before a line has been built.
        /// </summary>
        private bool Check_WienerBogenAvailable(CTrasse Achse)
        {
            if (Achse == null)
            {
                return false;
            }
            for (int i = 0; i < Achse.K.Count; i++)
            {
                if (Achse.K[i].art == (int)AlignmentElement.Wiener_Bogen)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gedoberechnungsklasse
        /// </summary>
        /// <param name="IndBerKmtr">Indizierung nach Kilometrierung</param>
        /// <param name="GradBezugZuKmtr">Gradiente nach Kilometrierung indizieren</param>
        /// <param name="BerSenkGrad">Senkung der Achse wegen Steigung berücksichtigen</param>
        /// <param name="UeBezugZuKmtr">Ueberhöhung auf Kilometrieringslinie beziehen</param>
        /// <param name="BerSenkZurUe">Senkung der Achse wegen Ueberhöhung berücksichtigen</param>
        /// <param name="NegativUeErlaubt">Farst die Ueberhöhung auch negativ werden (=>für Ausleise und High Speed true; alles andere false)</param>
        /// <param name="HorAlignmentList">Leere Liste oder eine mit horizontalen Strecken</param>
        /// <param name="HorAlignmentKmList">Leere Liste oder eine mit horizontalen Kilometerstrecken </param>
        /// <param name="VertAlignmentList">Leere Liste oder eine mit vertikalen Strecken</param>
        /// <param name="CantAlignmentList">Leere Liste oder eine mit Ueberhöhungsstreckenelemente</param>
        /// <param name="PositionRefLine">Lage der Bezugsschiene (links(Direction.LEFT=0), rechts (Direction.RIGHT=1), egal (Direction.DONT_CARE=2))!</param>
        /// <param name="ElevationRefLine">Höhe der Bezugsschiene (links(Direction.LEFT=0), rechts (Direction.RIGHT=1), egal (Direction.DONT_CARE=2))!</param>
        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, List<CAlignmStruct.HorAlignment> HorAlignmentList, List<CAlignmStruct.HorAlignment> HorAlignmentKmList, List<CAlignmStruct.VertAlignment> VertAlignmentList, List<CAlignmStruct.CantAlignment> CantAlignmentList, CTrasse.Direction PositionRefLine, CTrasse.Direction ElevationRefLine)
        {
            // Stores the reference rails, then builds both lines from the lists with gauge
            // expansion off and the border value still at its default of 100.
            elevationRefLine = ElevationRefLine;
            positionRefLine = PositionRefLine;
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentList, HorAlignmentKmList, VertAlignmentList, CantAlignmentList, null);

        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, List<CAlignmStruct.HorAlignment> HorAlignmentList, List<CAlignmStruct.HorAlignment> HorAlignmentKmList, List<CAlignmStruct.VertAlignment> VertAlignmentList, List<CAlignmStruct.CantAlignment> CantAlignmentList, CTrasse.Direction PositionRefLine, CTrasse.Direction ElevationRefLine, double BorderValue)
        {
            elevationRefLine = ElevationRefLine;
            positionRefLine = PositionRefLine;
            // No line exists yet, so the setter only changes the field; Initiate_CGEDOCalc then
            // copies it into each new line.
            this.BorderValue = BorderValue;
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentList, HorAlignmentKmList, VertAlignmentList, CantAlignmentList, null);

        }

        /// <summary>
        /// Gedoberechnungsklasse
        /// </summary>
        /// <param name="IndBerKmtr">Indizierung nach Kilometrierung</param>
        /// <param name="GradBezugZuKmtr">Gradiente nach Kilometrierung indizieren</param>
        /// <param name="BerSenkGrad">Senkung der Achse wegen Steigung berücksichtigen</param>
        /// <param name="UeBezugZuKmtr">Ueberhöhung auf Kilometrieringslinie beziehen</param>
        /// <param name="BerSenkZurUe">Senkung der Achse wegen Ueberhöhung berücksichtigen</param>
        /// <param name="NegativUeErlaubt">Farst die Ueberhöhung auch negativ werden (=>für Ausleise und High Speed true; alles andere false)</param>
        /// <param name="Achse">Required axis line for calculation</param>
        /// <param name="Kilometrierungslinie">Required chainage line for calculation</param>
        /// <param name="PositionRefLine">Lage der Bezugsschiene (links(Direction.LEFT=0), rechts (Direction.RIGHT=1), egal (Direction.DONT_CARE=2))!</param>
        /// <param name="ElevationRefLine">Höhe der Bezugsschiene (links(Direction.LEFT=0), rechts (Direction.RIGHT=1), egal (Direction.DONT_CARE=2))!</param>
        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad,
            bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, CTrasse Achse,
            CTrasse Kilometrierungslinie, CTrasse.Direction PositionRefLine,
            CTrasse.Direction ElevationRefLine)
        {
            // Adopts the given lines as they stand: nothing is read, no Wiener Bogen check runs,
            // and their Bordervalue is left unchanged.
            bIndBerKmtr = IndBerKmtr;
            bGradBezugZuKmtr = GradBezugZuKmtr;
            bBerSenkGrad = BerSenkGrad;
            bUeBezugZuKmtr = UeBezugZuKmtr;
            bBerSenkZurUe = BerSenkZurUe;
            bGaugeExpanZuKmtr = GaugeExpanZuKmtr;
            bNegativUeErlaubt = NegativUeErlaubt;
            elevationRefLine = ElevationRefLine;
            positionRefLine = PositionRefLine;
            myAchse = Achse;
            myKilometer = Kilometrierungslinie;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad,
            bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, CTrasse Achse,
            CTrasse Kilometrierungslinie, CTrasse.Direction PositionRefLine,
            CTrasse.Direction ElevationRefLine, double BorderValue)
        {
            bIndBerKmtr = IndBerKmtr;
            bGradBezugZuKmtr = GradBezugZuKmtr;
            bBerSenkGrad = BerSenkGrad;
            bUeBezugZuKmtr = UeBezugZuKmtr;
            bBerSenkZurUe = BerSenkZurUe;
            bGaugeExpanZuKmtr = GaugeExpanZuKmtr;
            bNegativUeErlaubt = NegativUeErlaubt;
            elevationRefLine = ElevationRefLine;
            positionRefLine = PositionRefLine;
            myAchse = Achse;
            myKilometer = Kilometrierungslinie;
            this.BorderValue = BorderValue;
            // Both lines must be non-null here: the setter above skips null lines, but these two
            // assignments dereference them directly.
            myAchse.Bordervalue = this.BorderValue;
            myKilometer.Bordervalue = this.BorderValue;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, List<CAlignmStruct.HorAlignment> HorAlignmentList, List<CAlignmStruct.HorAlignment> HorAlignmentKmList, List<CAlignmStruct.VertAlignment> VertAlignmentList, List<CAlignmStruct.CantAlignment> CantAlignmentList)
        {
            // The reference rails are set to DONT_CARE after loading, the same value the fields
            // start with.
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentList, HorAlignmentKmList, VertAlignmentList, CantAlignmentList, null);
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, List<CAlignmStruct.HorAlignment> HorAlignmentList, List<CAlignmStruct.HorAlignment> HorAlignmentKmList, List<CAlignmStruct.VertAlignment> VertAlignmentList, List<CAlignmStruct.CantAlignment> CantAlignmentList, double BorderValue)
        {
            this.BorderValue = BorderValue;
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentList, HorAlignmentKmList, VertAlignmentList, CantAlignmentList, null);
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, bool GaugeExpanZuKmtr, List<CAlignmStruct.HorAlignment> HorAlignmentList, List<CAlignmStruct.HorAlignment> HorAlignmentKmList, List<CAlignmStruct.VertAlignment> VertAlignmentList, List<CAlignmStruct.CantAlignment> CantAlignmentList, List<GaugeExpansion> GaugeExpansionList)
        {
            // Passes the gauge expansion flag and list through. A null or empty list loads no
            // gauge expansion, and Transform then falls back to the plain gauge.
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, GaugeExpanZuKmtr, HorAlignmentList, HorAlignmentKmList, VertAlignmentList, CantAlignmentList, GaugeExpansionList);
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad,
            bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, bool GaugeExpanZuKmtr, List<CAlignmStruct.HorAlignment> HorAlignmentList,
            List<CAlignmStruct.HorAlignment> HorAlignmentKmList, List<CAlignmStruct.VertAlignment> VertAlignmentList,
            List<CAlignmStruct.CantAlignment> CantAlignmentList, List<GaugeExpansion> GaugeExpansionList, double BorderValue)
        {
            this.BorderValue = BorderValue;
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, GaugeExpanZuKmtr, HorAlignmentList, HorAlignmentKmList, VertAlignmentList, CantAlignmentList, GaugeExpansionList);
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        /// <summary>
        /// Stores the flags and builds both lines from lists. The axis always receives the
        /// horizontal elements; gradient, cant and gauge expansion are loaded onto the axis when
        /// their ...ZuKmtr flag is false and onto the chainage line when it is true. A loading
        /// error ends in a CylenixException.
        /// </summary>
        private void Initiate_CGEDOCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad,
            bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, bool GaugeExpanZuKmtr, List<CAlignmStruct.HorAlignment> HorAlignmentList,
            List<CAlignmStruct.HorAlignment> HorAlignmentKmList, List<CAlignmStruct.VertAlignment> VertAlignmentList,
            List<CAlignmStruct.CantAlignment> CantAlignmentList, List<GaugeExpansion> GaugeExpansion)
        {
            bIndBerKmtr = IndBerKmtr;
            bGradBezugZuKmtr = GradBezugZuKmtr;
            bBerSenkGrad = BerSenkGrad;
            bUeBezugZuKmtr = UeBezugZuKmtr;
            bBerSenkZurUe = BerSenkZurUe;
            bNegativUeErlaubt = NegativUeErlaubt;
            bGaugeExpanZuKmtr = GaugeExpanZuKmtr;
            bool bIdenticalAlignments = false;
            // Assigning the property runs its setter, which calls initAxis. Both path fields are
            // still empty in this construction path, so that rebuild creates no line and the code
            // below builds the lines from the lists.
            if (HorAlignmentKmFile.Length < 1)
            {
                HorAlignmentKmFile = HorAlignmentFile;
            }
            // An empty chainage list is filled with the axis elements, which adds them to the
            // caller's list. bIdenticalAlignments becomes true only when at least one element was
            // copied.
            if (HorAlignmentKmList.Count < 1)
            {
                foreach (CAlignmStruct.HorAlignment item in HorAlignmentList.ToArray())
                {
                    HorAlignmentKmList.Add(item);
                    bIdenticalAlignments = true;
                }
            }
            try
            {
                // The axis is built fresh, and its Bordervalue comes from the field, so a
                // BorderValue set by the constructor before this call applies to it.
                myAchse = new CTrasse(HorAlignmentList);
                myAchse.Bordervalue = BorderValue;
                // A list needs at least one element here, whereas the path-based loader asks for
                // two.
                if (myAchse.K.Count < 1)
                {
                    throw new CylenixException("1", "Error - no valid axis information!");
                }
                if (VertAlignmentList.Count > 0)
                {
                    // When the gradient refers to chainage, the && keeps lesenHoehenband from
                    // running on the axis; the gradient is then read onto the chainage line below.
                    if (!bGradBezugZuKmtr && myAchse.lesenHoehenband(VertAlignmentList) != RETURNCODE.ALLES_OK)
                    {
                        throw new CylenixException("2", "Error - read gradient axis information!");
                    }
                }
                if (CantAlignmentList.Count > 0)
                {
                    if (!bUeBezugZuKmtr && myAchse.lesenUeberhoehung(CantAlignmentList) != RETURNCODE.ALLES_OK)
                    {
                        throw new CylenixException("3", "Error - read cant axis information!");
                    }
                }
                // A null list and an empty list both mean that no gauge expansion is loaded.
                if (GaugeExpansion != null)
                {
                    if (GaugeExpansion.Count > 0)
                    {

                        if (!bGaugeExpanZuKmtr && myAchse.lesenAufweitungsband(GaugeExpansion) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("1006", "Not able to read gauge expansion alignment!");
                        }
                    }
                }
                // After the copy above, this holds whenever the axis list had elements.
                if (HorAlignmentKmList.Count > 0)
                {
                    myKilometer = new CTrasse(HorAlignmentKmList);
                    myKilometer.Bordervalue = BorderValue;
                    if (myKilometer.K.Count < 1)
                    {
                        throw new CylenixException("4", "Error - no valid axis information!");
                    }
                    if (VertAlignmentList.Count > 0)
                    {
                        // wir nur gemacht, wenn wir im Kilometerrefernzsystem rechnen

                        if (bGradBezugZuKmtr && myKilometer.lesenHoehenband(VertAlignmentList) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("5", "Error - read gradient axis information!");
                        }
                    }
                    if (CantAlignmentList.Count > 0)
                    {
                        // Cant goes onto the chainage line when that line is its reference.
                        // Otherwise it is also loaded there when both lines were built from the
                        // same elements and the axis contains a Wiener Bogen, so the twin line
                        // carries the same cant.
                        if (bUeBezugZuKmtr)
                        {
                            if (myKilometer.lesenUeberhoehung(CantAlignmentList) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("6", "Error - read cant axis information!");
                            }
                        }
                        else if (bIdenticalAlignments && Check_WienerBogenAvailable(myAchse) && myKilometer.lesenUeberhoehung(CantAlignmentList) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("6", "Error - read cant axis information!");
                        }
                    }
                    if (GaugeExpansion != null)
                    {
                        if (GaugeExpansion.Count > 0)
                        {
                            // wir nur gemacht, wenn wir im Kilometerrefernzsystem rechnen

                            if (bGaugeExpanZuKmtr && myKilometer.lesenAufweitungsband(GaugeExpansion) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("6", "Error - read cant axis information!");
                            }
                        }
                    }
                }
                // For lines built from different elements, a Wiener Bogen may only sit on the line
                // that carries the cant: on the axis with chainage-referenced cant it raises 6002,
                // on the chainage line with axis-referenced cant it raises 6001.
                if (!bIdenticalAlignments)
                {
                    // Überprüfung ob der Wiener Bogen verwendet wird, wenn Ja dann müssen die gleichen Strecken für den Überhöhungsbezug verwendet wird!
                    if (bUeBezugZuKmtr)
                    {
                        if (Check_WienerBogenAvailable(myAchse))
                        {
                            throw new CylenixException("6002", "The element \"Wiener Bogen\" can't be a part of the axis line, if the cant calculation refers to the chainage line!");
                        }
                    }
                    else
                    {
                        if (Check_WienerBogenAvailable(myKilometer))
                        {
                            throw new CylenixException("6001", "The element \"Wiener Bogen\" can't be a part of the chainage line, if the cant calculation refers to the axis line!");
                        }
                    }
                }
            }
            catch (IxmeTix.Berechnung.CTrasse.CTrasse_Exception e)
            {
                // Exceptions from CTrasse keep their code, converted to a string, and their
                // message.
                throw new CylenixException(e.Code.ToString(), e.Message);
            }
            catch
            {
                throw new CylenixException("11", "Error - Unable to load axis informations!");

            }
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad,
            bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, string HorAlignmentFile,
            string HorAlignmentKmFile, string VertAlignmentFile, string CantAlignmentFile, CTrasse.Direction PositionRefLine,
            CTrasse.Direction ElevationRefLine)
        {
            elevationRefLine = ElevationRefLine;
            positionRefLine = PositionRefLine;
            // Gauge expansion is passed as off, with an empty path.
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentFile, HorAlignmentKmFile, VertAlignmentFile, CantAlignmentFile, "");
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, string HorAlignmentFile, string HorAlignmentKmFile, string VertAlignmentFile, string CantAlignmentFile, CTrasse.Direction PositionRefLine, CTrasse.Direction ElevationRefLine, double BorderValue)
        {
            elevationRefLine = ElevationRefLine;
            positionRefLine = PositionRefLine;
            // The border value is applied after loading here, so the lines are first built with
            // the field's earlier value; the setter then reaches both lines because they now
            // exist.
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentFile, HorAlignmentKmFile, VertAlignmentFile, CantAlignmentFile, "");
            this.BorderValue = BorderValue;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, string HorAlignmentFile, string HorAlignmentKmFile, string VertAlignmentFile, string CantAlignmentFile)
        {
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentFile, HorAlignmentKmFile, VertAlignmentFile, CantAlignmentFile, "");
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, string HorAlignmentFile, string HorAlignmentKmFile, string VertAlignmentFile, string CantAlignmentFile, double BorderValue)
        {
            this.BorderValue = BorderValue;
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, false, HorAlignmentFile, HorAlignmentKmFile, VertAlignmentFile, CantAlignmentFile, "");
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, bool GaugeExpanZurKmtr, string HorAlignmentFile, string HorAlignmentKmFile, string VertAlignmentFile, string CantAlignmentFile, string GaugeExpansionFile)
        {
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, GaugeExpanZurKmtr, HorAlignmentFile, HorAlignmentKmFile, VertAlignmentFile, CantAlignmentFile, GaugeExpansionFile);
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }


        public CCylenixCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, bool GaugeExpanZurKmtr, string HorAlignmentFile, string HorAlignmentKmFile, string VertAlignmentFile, string CantAlignmentFile, string GaugeExpansionFile, double BorderValue)
        {
            this.BorderValue = BorderValue;
            Initiate_CGEDOCalc(IndBerKmtr, GradBezugZuKmtr, BerSenkGrad, UeBezugZuKmtr, BerSenkZurUe, NegativUeErlaubt, GaugeExpanZurKmtr, HorAlignmentFile, HorAlignmentKmFile, VertAlignmentFile, CantAlignmentFile, GaugeExpansionFile);
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        /// <summary>
        /// Path-based counterpart of the list loader: it stores the flags and paths, then builds
        /// the lines from files following the same loading rules.
        /// </summary>
        private void Initiate_CGEDOCalc(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, bool NegativUeErlaubt, bool GaugeExpanZurKmtr, string HorAlignmentFile, string HorAlignmentKmFile, string VertAlignmentFile, string CantAlignmentFile, string GaugeExpantionFile)
        {
            bool bIdenticalAlignments = false;
            bIndBerKmtr = IndBerKmtr;
            bGradBezugZuKmtr = GradBezugZuKmtr;
            bBerSenkGrad = BerSenkGrad;
            bUeBezugZuKmtr = UeBezugZuKmtr;
            bBerSenkZurUe = BerSenkZurUe;
            bNegativUeErlaubt = NegativUeErlaubt;
            bGaugeExpanZuKmtr = GaugeExpanZurKmtr;
            // The path fields are assigned directly, so no setter runs for them. The gauge
            // expansion path below goes through its property, which calls initAxis when the path
            // is non-empty; that rebuild already sees the paths and flags stored here, and the
            // code below then builds the lines once more.
            axisFile = HorAlignmentFile;
            chainageFile = HorAlignmentKmFile;
            gradientFile = VertAlignmentFile;
            cantFile = CantAlignmentFile;
            GaugeExpansionFile = GaugeExpantionFile;
            // An empty chainage path takes the axis path, and the lines then count as identical,
            // which skips the Wiener Bogen cross-check at the end.
            if (chainageFile == "")
            {
                chainageFile = axisFile;
                // HorAlignmentKmFile here is the parameter, which hides the property of the same
                // name, so this only changes the local path used below and runs no setter.
                HorAlignmentKmFile = HorAlignmentFile;
                bIdenticalAlignments = true;
            }
            try
            {
                myAchse = new CTrasse(HorAlignmentFile);
                myAchse.Bordervalue = BorderValue;
                // A file must yield at least two elements, otherwise code 1 is raised.
                if (myAchse.K.Count < 2)
                {
                    throw new CylenixException("1", "Error - no valid axis information!");
                }
                // Because of Trim, a path made only of spaces counts as absent.
                if (VertAlignmentFile.Trim().Length > 0)
                {
                    if (!bGradBezugZuKmtr && myAchse.lesenHoehenband(VertAlignmentFile) != RETURNCODE.ALLES_OK)
                    {
                        throw new CylenixException("2", "Error - read gradient axis information!");
                    }
                }
                if (CantAlignmentFile.Trim().Length > 0)
                {
                    if (!bUeBezugZuKmtr && myAchse.lesenUeberhoehung(CantAlignmentFile) != RETURNCODE.ALLES_OK)
                    {
                        throw new CylenixException("3", "Error - read cant axis information!");
                    }
                }
                if (GaugeExpansionFile.Trim().Length > 0)
                {
                    if (!bGaugeExpanZuKmtr && myAchse.lesenAufweitungsband(GaugeExpansionFile) != RETURNCODE.ALLES_OK)
                    {
                        throw new CylenixException("1006", "Not able to read gauge expansion alignment!");
                    }
                }
                if (HorAlignmentKmFile.Trim().Length > 0)
                {
                    myKilometer = new CTrasse(HorAlignmentKmFile);
                    myKilometer.Bordervalue = BorderValue;
                    if (myKilometer.K.Count < 2)
                    {
                        throw new CylenixException("4", "Error - no valid axis information!");
                    }
                    if (VertAlignmentFile.Trim().Length > 0)
                    {
                        // wir nur gemacht, wenn wir im Kilometerrefernzsystem rechnen

                        if (bGradBezugZuKmtr && myKilometer.lesenHoehenband(VertAlignmentFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("5", "Error - read gradient axis information!");
                        }
                    }
                    if (CantAlignmentFile.Trim().Length > 0)
                    { 
                        if (bUeBezugZuKmtr)
                        {
                            if (myKilometer.lesenUeberhoehung(CantAlignmentFile) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("6", "Error - read cant axis information!");
                            }
                        }
                        else if (bIdenticalAlignments && Check_WienerBogenAvailable(myAchse) && myKilometer.lesenUeberhoehung(CantAlignmentFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("6", "Error - read cant axis information!");
                        }
                    }
                    if (GaugeExpansionFile.Trim().Length > 0)
                    {
                        // wir nur gemacht, wenn wir im Kilometerrefernzsystem rechnen

                        if (bGaugeExpanZuKmtr && myKilometer.lesenAufweitungsband(GaugeExpansionFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("1006", "Not able to read gauge expansion alignment!");
                        }
                    }
                }
                if (!bIdenticalAlignments)
                {
                    // Überprüfung ob der Wiener Bogen verwendet wird, wenn Ja dann müssen die gleichen Strecken für den Überhöhungsbezug verwendet wird!
                    if (bUeBezugZuKmtr)
                    {
                        if (Check_WienerBogenAvailable(myAchse))
                        {
                            throw new CylenixException("6002", "The element \"Wiener Bogen\" can't be a part of the axis line, if the cant calculation refers to the chainage line!");
                        }
                    }
                    else
                    {
                        if (Check_WienerBogenAvailable(myKilometer))
                        {
                            throw new CylenixException("6001", "The element \"Wiener Bogen\" can't be a part of the chainage line, if the cant calculation refers to the axis line!");
                        }
                    }
                }
            }
            catch (CylenixException CylenixError)
            {
                throw new CylenixException(CylenixError.Code, CylenixError.Message);
            }
            catch (Exception)
            {
                throw new CylenixException("11", "Error - Unable to load axis informations!");
            }
        }

        /// <summary>
        /// Initialbelegung
        /// </summary>
        public CCylenixCalc()
        {
            // No line is built: a file path setter must run before Transform or the main point
            // queries, since those dereference the axis.
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
        }

        public CCylenixCalc(double BorderValue)
        {
            elevationRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            positionRefLine = IxmeTix.Berechnung.CTrasse.Direction.DONT_CARE;
            // Only the field changes, as both lines are still null.
            this.BorderValue = BorderValue;
        }

        /// <summary>
        /// Rebuilds both lines from the stored paths and flags, following the loaders above: the
        /// axis receives the gradient, cant and gauge expansion not referenced to chainage, the
        /// chainage line receives those that are, and a Wiener Bogen on the wrong line is rejected.
        /// Every setter that changes a flag or a path calls it.
        /// </summary>
        private void initAxis()
        {
            try
            {
                bool bSameAlignments = false;
                // Both lines are dropped before anything is read, so a failure partway through
                // leaves them null or half built.
                if (myAchse != null)
                {
                    myAchse = null;
                }
                if (myKilometer != null)
                {
                    myKilometer = null;
                }
                // Compared before chainageFile may be rewritten below. E.g. axis path A and an
                // empty chainage path are not the same here; chainageFile then becomes A, the
                // chainage line is built from A, and the cross-check at the end finds nothing to
                // reject.
                if (string.Equals(HorAlignmentFile, HorAlignmentKmFile))
                {
                    bSameAlignments = true;
                }
                if (HorAlignmentFile.Trim().Length > 0)
                {
                    myAchse = new CTrasse(HorAlignmentFile);
                    myAchse.Bordervalue = BorderValue;
                    if (myAchse.K.Count < 2)
                    {
                        throw new CylenixException("1", "Error - no valid axis information!");
                    }
                    if (VertAlignmentFile.Trim().Length > 0)
                    {
                        if (!bGradBezugZuKmtr && myAchse.lesenHoehenband(VertAlignmentFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("2", "Error - read gradient axis information!");
                        }
                    }
                    if (CantAlignmentFile.Trim().Length > 0)
                    {
                        if (!bUeBezugZuKmtr && myAchse.lesenUeberhoehung(CantAlignmentFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("3", "Error - read cant axis information!");
                        }
                    }
                    if (GaugeExpansionFile.Trim().Length > 0)
                    {
                        if (!bGaugeExpanZuKmtr && myAchse.lesenAufweitungsband(GaugeExpansionFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("1006", "Not able to read gauge expansion alignment!");
                        }
                    }
                }
                // When the axis has no Wiener Bogen, an empty or identical chainage path is set to
                // the axis path through the field, not the setter, so initAxis does not call
                // itself. With a Wiener Bogen the empty path stays, and the chainage line is taken
                // from the axis object further down.
                if (!Check_WienerBogenAvailable(myAchse))
                {
                    if (HorAlignmentKmFile == "" || bSameAlignments)
                    {
                        chainageFile = HorAlignmentFile;
                    }
                }
                // HorAlignmentKmFile reads chainageFile, so a path rewritten just above builds the
                // chainage line here.
                if (HorAlignmentKmFile.Trim().Length > 0)
                {
                    myKilometer = new CTrasse(HorAlignmentKmFile);
                    myKilometer.Bordervalue = BorderValue;
                    if (myKilometer.K.Count < 2)
                    {
                        throw new CylenixException("4", "Error - no valid axis information!");
                    }
                    if (VertAlignmentFile.Trim().Length > 0)
                    {
                        // wir nur gemacht, wenn wir im Kilometerrefernzsystem rechnen

                        if (bGradBezugZuKmtr && myKilometer.lesenHoehenband(VertAlignmentFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("5", "Error - read gradient axis information!");
                        }
                    }
                    if (CantAlignmentFile.Trim().Length > 0)
                    {
                        // Cant is loaded on the chainage line when it is referenced there;
                        // otherwise only when both paths were equal from the start and the axis
                        // has a Wiener Bogen.
                        if (bUeBezugZuKmtr)
                        {
                            if (myKilometer.lesenUeberhoehung(CantAlignmentFile) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("6", "Error - read cant axis information!");
                            }
                        }
                        else if (CantAlignmentFile.Trim().Length > 0 && bSameAlignments && Check_WienerBogenAvailable(myAchse) && myKilometer.lesenUeberhoehung(CantAlignmentFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("6", "Error - read cant axis information!");
                        }
                    }
                    if (GaugeExpansionFile.Trim().Length > 0)
                    {
                        // wir nur gemacht, wenn wir im Kilometerrefernzsystem rechnen

                        if (bGaugeExpanZuKmtr && myKilometer.lesenAufweitungsband(GaugeExpansionFile) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("1006", "Not able to read gauge expansion alignment!");
                        }
                    }
                }
                // Cross-check for lines that came from different paths.
                if (!bSameAlignments)
                {
                    // Überprüfung ob der Wiener Bogen verwendet wird, wenn Ja dann müssen die gleichen Strecken für den Überhöhungsbezug verwendet wird!
                    if (!bUeBezugZuKmtr)
                    {
                        // Inside this block the paths differed at the start, so only an empty
                        // chainage path qualifies, and it stayed empty above only when the axis
                        // has a Wiener Bogen. The chainage line then becomes the axis object
                        // itself, so both fields refer to one line.
                        if (HorAlignmentKmFile == "" || bSameAlignments)
                        {
                            if (myKilometer == null)
                            {
                                myKilometer = new CTrasse();
                            }
                            myKilometer = myAchse;
                        }
                        else if (Check_WienerBogenAvailable(myKilometer))
                        {
                            // A Wiener Bogen on a separate chainage line is rejected only when the
                            // axis actually carries cant elements.
                            if (myAchse.U.Count > 0)
                            {
                                throw new CylenixException("6001", "The element \"Wiener Bogen\" can't be a part of the chainage line, if the cant calculation refers to the axis line!");
                            }
                        }
                    }
                    else if (Check_WienerBogenAvailable(myAchse))
                    {
                        // Mirror case: a Wiener Bogen on the axis is rejected only when the
                        // chainage line carries cant elements.
                        if (myKilometer.U.Count > 0)
                        {
                            throw new CylenixException("6002", "The element \"Wiener Bogen\" can't be a part of the axis line, if the cant calculation refers to the chainage line!");
                        }
                    }
                }
            }
            catch
            {
                throw new CylenixException("11", "Error - Unable to load axis informations!");
            }
        }

        /// <summary>
        /// Writes through the c and n properties; getWeight returns the same pair through its ref
        /// arguments.
        /// </summary>
        public void setWeight(int c, double n)
        {
            this.c = c;
            this.n = n;
        }

        public void getWeight(ref int c, ref double n)
        {
            c = this.c;
            n = this.n;
        }

        /// <summary>
        /// Does not use the lines: forwards every argument plus the c and n weights to
        /// StationSetup.Calculation.CalculateStation and returns its result.
        /// </summary>
        public StationSetup.StationResult CalculateStation(string StationName, StationSetup.MeasurementList MeasurementList, StationSetup.Point ReferenceCoordinate, double i, double RefractionCoefficient, StationSetup.StationingMode Mode, StationSetup.StationingParameters Parameters)
        {
            return StationSetup.Calculation.CalculateStation(StationName, MeasurementList, ReferenceCoordinate, i, RefractionCoefficient, Mode, Parameters, c_WeightHeigt, n_WeightHeight);
        }

        /// <summary>
        /// Finds the station range in which the configured lines can all be evaluated, expressed in
        /// chainage stations when a chainage line is involved. Each partial range is intersected
        /// with those found before it. Both outputs are NaN until a range has been found.
        /// </summary>
        private void checkTrasse(ref double minimaleStation, ref double maximaleStation)
        {
            minimaleStation = Double.NaN;
            maximaleStation = Double.NaN;
            double station = Double.NaN;
            double dMinStation = Double.NaN;
            double dMaxStation = Double.NaN;
            CCommon.Coo3D coordMin = new CCommon.Coo3D();
            CCommon.Coo3D coordMax = new CCommon.Coo3D();
            CCommon.Coo3D coordChainageMin = new CCommon.Coo3D();
            CCommon.Coo3D coordChainageMax = new CCommon.Coo3D();
            double minStation = Double.NaN;
            double maxStation = Double.NaN;

            // Berechnung min/ max Station geometrische Achse
            if (myAchse.K.Count > 0)
            {
                // min/ max Station der Gradiente berechnen
                if (!bGradBezugZuKmtr && myAchse.H.Count > 0)
                {
                    // Intersection of the element range with the gradient range: the larger start
                    // and the smaller end. E.g. elements from 0 to 1000 and a gradient from 50 to
                    // 900 give 50 to 900.
                    minStation = myAchse.StatMinK >= myAchse.StatMinH ? myAchse.StatMinK : myAchse.StatMinH;
                    maxStation = myAchse.StatMaxK <= myAchse.StatMaxH ? myAchse.StatMaxK : myAchse.StatMaxH;
                    // minStation is narrowed first, so the upward scan for the maximum starts at
                    // the first station where a height can be computed.
                    minStation = getMinStationCalcHoehe(myAchse, minStation, maxStation);
                    maxStation = getMaxStationCalcHoehe(myAchse, minStation, maxStation);
                    // Keeps the larger minimum and the smaller maximum. E.g. a gradient range of
                    // 50 to 900 followed by a cant range of 60 to 950 leaves 60 to 900.
                    if (Double.IsNaN(dMinStation) || dMinStation <= minStation)
                    {
                        dMinStation = minStation;
                    }
                    if (Double.IsNaN(dMaxStation) || dMaxStation >= maxStation)
                    {
                        dMaxStation = maxStation;
                    }
                }

                // min/ max Station der Ueberhoehung berechnen
                if (!bUeBezugZuKmtr && myAchse.U.Count > 0)
                {
                    minStation = myAchse.StatMinK >= myAchse.StatMinU ? myAchse.StatMinK : myAchse.StatMinU;
                    maxStation = myAchse.StatMaxK <= myAchse.StatMaxU ? myAchse.StatMaxK : myAchse.StatMaxU;
                    minStation = getMinStationCalcUeberghoehung(myAchse, minStation, maxStation);
                    maxStation = getMaxStationCalcUeberghoehung(myAchse, minStation, maxStation);
                    if (Double.IsNaN(dMinStation) || dMinStation <= minStation)
                    {
                        dMinStation = minStation;
                    }
                    if (Double.IsNaN(dMaxStation) || dMaxStation >= maxStation)
                    {
                        dMaxStation = maxStation;
                    }
                }
            }

            // Umrechnung min/ max geom. Achse in eine Kilometrierungslinie
            if (myAchse.K.Count > 0 && myKilometer.K.Count > 0)
            {
                // The axis range is carried over to chainage: axis points 0.1 inside each end are
                // projected onto the chainage line with umformung. Points 0.1 inside the chainage
                // line's own ends are also computed and projected onto the axis. A failed point
                // calculation raises codes 1 to 4.
                minStation = dMinStation;
                maxStation = dMaxStation;
                if (myAchse.berechnePunkt((dMinStation + 0.1), coordMin, ref station) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("1", "Fehler in Punktberechnung!");
                }
                if (myAchse.berechnePunkt((dMaxStation - 0.1), coordMax, ref station) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("2", "Fehler in Punktberechnung!");
                }
                if (myKilometer.berechnePunkt(myKilometer.StatMinK + 0.1, coordChainageMin, ref station) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("3", "Fehler in Punktberechnung!");
                }
                if (myKilometer.berechnePunkt(myKilometer.StatMaxK - 0.1, coordChainageMax, ref station) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("4", "Fehler in Punktberechnung!");
                }

                double tanA = Double.NaN;
                double dkmMin = Double.NaN;
                double dkmMax = Double.NaN;
                double achsmin = Double.NaN;
                double achsmax = Double.NaN;

                if (myAchse.umformung(coordChainageMin, ref achsmin, ref tanA, ref station) != RETURNCODE.ALLES_OK)
                {
                    achsmin = Double.NaN;
                }
                if (myAchse.umformung(coordChainageMax, ref achsmax, ref tanA, ref station) != RETURNCODE.ALLES_OK)
                {
                    achsmax = Double.NaN;
                }

                if (myKilometer.umformung(coordMin, ref dkmMin, ref tanA, ref station) != RETURNCODE.ALLES_OK)
                {
                    dkmMin = Double.NaN;
                }
                if (myKilometer.umformung(coordMax, ref dkmMax, ref tanA, ref station) != RETURNCODE.ALLES_OK)
                {
                    dkmMax = Double.NaN;
                }

                // A failed projection falls back to the chainage line's own element start or end.
                if (!Double.IsNaN(dkmMin))
                {
                    minStation = dkmMin;
                }
                else
                {
                    minStation = myKilometer.StatMinK;
                }
                if (!Double.IsNaN(dkmMax))
                {
                    maxStation = dkmMax;
                }
                else
                {
                    maxStation = myKilometer.StatMaxK;
                }
                dMinStation = minStation;
                dMaxStation = maxStation;

                // Gradient and cant referenced to chainage narrow the converted range further, now
                // in chainage stations.
                if (bGradBezugZuKmtr && myKilometer.H.Count > 0)
                {
                    minStation = myKilometer.StatMinK >= myKilometer.StatMinH ? myKilometer.StatMinK : myKilometer.StatMinH;
                    maxStation = myKilometer.StatMaxK <= myKilometer.StatMaxH ? myKilometer.StatMaxK : myKilometer.StatMaxH;
                    minStation = getMinStationCalcHoehe(myKilometer, minStation, maxStation);
                    maxStation = getMaxStationCalcHoehe(myKilometer, minStation, maxStation);
                    if (Double.IsNaN(dMinStation) || dMinStation <= minStation)
                    {
                        dMinStation = minStation;
                    }
                    if (Double.IsNaN(dMaxStation) || dMaxStation >= maxStation)
                    {
                        dMaxStation = maxStation;
                    }
                }

                if (bUeBezugZuKmtr && myKilometer.U.Count > 0)
                {
                    minStation = myKilometer.StatMinK >= myKilometer.StatMinU ? myKilometer.StatMinK : myKilometer.StatMinU;
                    maxStation = myKilometer.StatMaxK <= myKilometer.StatMaxU ? myKilometer.StatMaxK : myKilometer.StatMaxU;
                    minStation = getMinStationCalcUeberghoehung(myKilometer, minStation, maxStation);
                    maxStation = getMaxStationCalcUeberghoehung(myKilometer, minStation, maxStation);
                    if (Double.IsNaN(dMinStation) || dMinStation <= minStation)
                    {
                        dMinStation = minStation;
                    }
                    if (Double.IsNaN(dMaxStation) || dMaxStation >= maxStation)
                    {
                        dMaxStation = maxStation;
                    }
                }
            }

            minimaleStation = dMinStation;
            maximaleStation = dMaxStation;
        }

        /// <summary>
        /// Steps upward from minStation in increments of 1 and returns the first station whose
        /// height computes. E.g. minStation 10.5 tries 10.5, 11.5 and so on. If none up to
        /// maxStation succeeds, or minStation is NaN, the result is NaN.
        /// </summary>
        private double getMinStationCalcHoehe(CTrasse trasse, double minStation, double maxStation)
        {
            double station = minStation;
            while (station <= maxStation)
            {
                double _hoehe = Double.NaN;
                if (trasse.berechneHoehe(station, ref _hoehe) == RETURNCODE.ALLES_OK)
                {
                    break;
                }
                station++;
            }
            if (station > maxStation)
            {
                station = Double.NaN;
            }
            return station;
        }

        /// <summary>
        /// Also scans upward from minStation in steps of 1 and returns the station one step before
        /// the first failure; reaching or passing maxStation clamps the result to maxStation. E.g.
        /// minStation 10, maxStation 15 and a first failure at 13 return 12.
        /// </summary>
        private double getMaxStationCalcHoehe(CTrasse trasse, double minStation, double maxStation)
        {
            double station = minStation;
            while (station <= maxStation)
            {
                double _hoehe = Double.NaN;
                if (trasse.berechneHoehe(station, ref _hoehe) != RETURNCODE.ALLES_OK)
                {
                    station--;
                    break;
                }
                station++;
            }
            if (station >= maxStation)
            {
                station = maxStation;
            }
            return station;
        }

        /// <summary>
        /// Same search as getMinStationCalcHoehe, with ErmittleUe deciding whether the cant can be
        /// computed at a station.
        /// </summary>
        private double getMinStationCalcUeberghoehung(CTrasse trasse, double minStation, double maxStation)
        {
            double station = minStation;
            while (station <= maxStation)
            {
                double director = Double.NaN;
                double rate = Double.NaN;
                CTrasse.CALC_ISOLAGE iflag = CTrasse.CALC_ISOLAGE.NICHT_IN_ISOLAGE;
                if (trasse.ErmittleUe(station, ref director, ref rate, ref iflag) == RETURNCODE.ALLES_OK)
                {
                    break;
                }
                station++;
            }
            if (station > maxStation)
            {
                station = Double.NaN;
            }
            return station;
        }

        /// <summary>
        /// Same search as getMaxStationCalcHoehe, with ErmittleUe as the probe.
        /// </summary>
        private double getMaxStationCalcUeberghoehung(CTrasse trasse, double minStation, double maxStation)
        {
            double station = minStation;
            while (station <= maxStation)
            {
                double director = Double.NaN;
                double rate = Double.NaN;
                CTrasse.CALC_ISOLAGE iflag = CTrasse.CALC_ISOLAGE.NICHT_IN_ISOLAGE;
                if (trasse.ErmittleUe(station, ref director, ref rate, ref iflag) != RETURNCODE.ALLES_OK)
                {
                    station--;
                    break;
                }
                station++;
            }
            if (station >= maxStation)
            {
                station = maxStation;
            }
            return station;
        }

        /// <summary>
        /// Straight-line interpolation between two table entries. E.g. stations 100 and 200 with
        /// values 0 and 0.01 give 0.005 at station 150. Equal start and end stations divide by
        /// zero, which in double arithmetic gives an infinite or NaN result.
        /// </summary>
        private double CalcLinearWarpForGaugeExtension(double StationBegin, double StationEnd, double StationSearch, double ValueBegin, double ValueEnd)
        {
            try
            {
                return (((ValueEnd - ValueBegin) * (StationSearch - StationBegin)) / (StationEnd - StationBegin)) + ValueBegin;
            }
            catch
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Swaps LEFT and RIGHT; DONT_CARE, and any other value, map to DONT_CARE.
        /// </summary>
        private CTrasse.Direction ReverseDirection(CTrasse.Direction dir)
        {
            CTrasse.Direction newDir = CTrasse.Direction.DONT_CARE;

            switch (dir)
            {
                case CTrasse.Direction.DONT_CARE:
                    newDir = CTrasse.Direction.DONT_CARE;
                    break;
                case CTrasse.Direction.LEFT:
                    newDir = CTrasse.Direction.RIGHT;
                    break;
                case CTrasse.Direction.RIGHT:
                    newDir = CTrasse.Direction.LEFT;
                    break;
            }
            return newDir;
        }

        /// <summary>
        /// Decides whether a measured point lies on the side given by PrismSite. umformung fills
        /// its second ref argument, named dStation here, and the sign of that value after
        /// correction gives the side: negative is LEFT, positive RIGHT, and exactly zero counts as
        /// a match for any side.
        /// </summary>
        private bool CheckSideOfCalculation(CTrasse CalculationAxis, AIPoint Measpoint, double Neigung, CTrasse.Direction PrismSite, double Offset)
        {
            CTrasse.Direction dirMesstrasse = CTrasse.Direction.DONT_CARE;

            CCommon.Coo3D coorMesspunkt = new CCommon.Coo3D();
            coorMesspunkt.dEast = Measpoint.East;
            coorMesspunkt.dNorth = Measpoint.North;
            coorMesspunkt.dHeight = Measpoint.Elevation;

            double dStation = Double.NaN;
            double achsmin = Double.NaN;

            CalculationAxis.umformung(coorMesspunkt, ref achsmin, ref dStation);

            // The value is corrected by TH times the sine of Neigung and then by Offset,
            // subtracted for a LEFT prism and added otherwise. E.g. -0.3 with TH 0.2, Neigung 0, a
            // LEFT prism and Offset 0.1 gives -0.4, so the side is LEFT and the method returns
            // true.
            double dHT = Measpoint.TH * Math.Sin(Neigung);

            //correct station with ht
            dStation = dStation + dHT;

            //subtract or add the offset depending on prism side
            if (PrismSite == CTrasse.Direction.LEFT)
            {
                dStation = dStation - Offset;
            }
            else
            {
                dStation = dStation + Offset;
            }

            if (dStation < 0)
            {
                dirMesstrasse = CTrasse.Direction.LEFT;
            }
            else if (dStation > 0)
            {
                dirMesstrasse = CTrasse.Direction.RIGHT;
            }
            else
            {
                return true;
            }

            if (PrismSite == dirMesstrasse)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the measured point by the absolute lateral offset along the bearing from it
        /// towards the axis point, computed by CCalc.Riwi, and returns the new coordinates built by
        /// CCalc.polarAnhaengen3D.
        /// </summary>
        private CCommon.Coo3D GetKorrigPoinst(CCommon.Coo3D messpunkt, double dOffsetSeitlich, double dNeigung, CCommon.Coo3D achspunkt)
        {
            CCommon.Coo3D dKorrigKoordinaten = new CCommon.Coo3D();

            // The inclination takes the sign of the offset, and a negative offset turns the
            // bearing by pi before AnpassungWinkel brings it back into range; the vertical angle
            // passed on is that signed inclination plus pi/2.
            dNeigung = dNeigung * Math.Sign(dOffsetSeitlich);
            double dRichtung = IxmeTix.Berechnung.CCalc.Riwi(messpunkt, achspunkt);
            if (Math.Sign(dOffsetSeitlich) < 0)
            {
                dRichtung = dRichtung + Math.PI;
            }
            dRichtung = IxmeTix.Berechnung.CCalc.AnpassungWinkel(dRichtung);
            IxmeTix.Berechnung.CCalc.polarAnhaengen3D(messpunkt, dRichtung, Math.Abs(dOffsetSeitlich), (dNeigung + Math.PI / 2), 0, 0, ref dKorrigKoordinaten);

            return dKorrigKoordinaten;
        }

        /// <summary>
        /// Haupt- und Trennpunktinformationen
        /// </summary>
        /// <param name="station">Station für die zu suchende Informationen(bezogen auf Kilometerrechnung, wenn ZUR-Kilometrierung verwendet wird.)</param>
        /// <param name="iStatDir">Suchrichtung der Informationen</param>
        /// <param name="diffStation">max. Abstand der gefundenen Infos.</param>
        public List<CTrasse.ELEMENT_HPTPKT> MainPointInformation(double station, CTrasse.CALC_STATION_DIRECTION iStatDir, double diffStation)
        {
            // Finds, from one station, the nearest axis main point in direction iStatDir and the
            // nearest gradient and cant main points, all as chainage stations when a chainage line
            // exists. The closest of the three comes first in the returned list, and each other
            // one within dMaxDiffStation of it follows; a NaN candidate fails these distance tests
            // and is not added next to the chosen one.
            double achsKm, gradKm, ueKm;
            achsKm = gradKm = ueKm = Double.NaN;
            CTrasse.HAUPTPKTBEZ achshpkttyp = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.HAUPTPKTBEZ gradhpkttyp = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.HAUPTPKTBEZ uehpkttyp = CTrasse.HAUPTPKTBEZ.ERROR;
            double geomstation = station;
            double _chainageStation = Double.NaN;
            List<CTrasse.ELEMENT_HPTPKT> hpkt = new List<CTrasse.ELEMENT_HPTPKT>();


            #region check alignments
            // Without a chainage line, gradient or cant referenced to chainage cannot be
            // evaluated, so that combination raises code 0.
            if (myKilometer == null || myKilometer.K.Count < 0)
            {
                if (bGradBezugZuKmtr || bUeBezugZuKmtr)
                {
                    throw new CylenixException("0", "Error - paramter settings!");
                }
            }
            #endregion
            // The station is taken as chainage: it is converted to a geometric station for the
            // axis search, and the axis main point found is converted back to chainage.
            if (myKilometer != null && myKilometer.K.Count > 0)
            {
                _chainageStation = station;
                // Zunächst Umrechnung in geometrische Station für die Berechungen im geometrischen Achsverlauf.
                geomstation = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, station, 0, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                if (myAchse.getAchsHauptpunkt(geomstation, iStatDir, ref achsKm, ref achshpkttyp) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("1", "Undefined error - chainage calculation!");
                }
                // Umrechung in Kilometerstation der Haupt/ Trennpunkte.
                achsKm = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, achsKm, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
            }
            else
            {
                if (myAchse.getAchsHauptpunkt(geomstation, iStatDir, ref achsKm, ref achshpkttyp) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("2", "Undefined error - axis calculation!");
                }
            }
            #region Gradientenberechnung geom. und Kilometerachse !!
            // Gradient points come from the axis at the geometric station or from the chainage
            // line at the chainage value, following bGradBezugZuKmtr; the axis result is converted
            // to chainage when a chainage line object exists.
            if (myAchse != null && !bGradBezugZuKmtr)
            {
                // Berechnung der Gradientenhaupt/ Trennpunkte für die geometrische Achse
                if (myAchse.H.Count > 0)
                {
                    if (myAchse.getGradHauptpunkt(geomstation, iStatDir, ref gradKm, ref gradhpkttyp) != RETURNCODE.ALLES_OK)
                    {
                        throw new CylenixException("3", "Undefined error - gradient calculation!");
                    }
                    // Umrechung in Kilometerstation der Haupt/ Trennpunkte.
                    if (myKilometer != null)
                    {
                        gradKm = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, gradKm, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                    }
                }
            }
            // Berechnung der Gradientenhaupt/ Trennpunkte für die Kilometerlinie.
            if (myKilometer != null && bGradBezugZuKmtr && myKilometer.H.Count > 0)
            {
                // This search uses _chainageStation, which holds the input station only when the
                // chainage line has elements and is NaN otherwise.
                if (myKilometer.getGradHauptpunkt(_chainageStation, iStatDir, ref gradKm, ref gradhpkttyp) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("4", "Undefined error - gradient calculation!");
                }
            }

            #endregion
            #region Ueberhöhungsberechnung geom. und Kilometerachse !!
            // The cant search on the axis runs whenever the axis has elements; a NaN result is not
            // converted.
            if (myAchse != null && !bUeBezugZuKmtr)
            {
                // Berechnung der Ueberhöhungshaupt/ Trennpunkte für die geometrische Achse
                if (myAchse.K.Count > 0)
                {
                    if (myAchse.getUeHauptpunkt(geomstation, iStatDir, ref ueKm, ref uehpkttyp) != RETURNCODE.ALLES_OK)
                    {
                        throw new CylenixException("5", "Undefined error - cant calculation!");
                    }
                    // Umrechung in Kilometerstation der Haupt/ Trennpunkte.
                    if (myKilometer != null && !double.IsNaN(ueKm))
                    {
                        ueKm = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, ueKm, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                    }
                }
            }
            // Berechnung der Ueberhöhungshaupt/ Trennpunkte für die Kilometerlinie.
            if (myKilometer != null && bUeBezugZuKmtr && myKilometer.K.Count > 0)
            {
                // Chainage-referenced cant is searched at _chainageStation, under the same
                // condition as the gradient above.
                if (myKilometer.getUeHauptpunkt(_chainageStation, iStatDir, ref ueKm, ref uehpkttyp) != RETURNCODE.ALLES_OK)
                {
                    throw new CylenixException("6", "Undefined error - cant calculation!");
                }
            }
            #endregion

            // The search station is converted back so that the distance comparisons below use
            // chainage stations.
            if (myKilometer != null && myKilometer.K.Count > 0)
            {
                geomstation = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, geomstation, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
            }
            // A NaN diffStation keeps the distance stored by an earlier call, initially 1.
            if (!Double.IsNaN(diffStation))
            {
                dMaxDiffStation = diffStation;
            }

            #region Ermittlung welche Station am dichtesten am Ergebnis dran ist.Unterteilung in alle 6 Fälle a > g > u ... u > g > a
            CTrasse.ELEMENT_HPTPKT m = new CTrasse.ELEMENT_HPTPKT();
            // Worked case: station 100, axis point 120, gradient point 95 and cant NaN. The axis
            // test fails (20 > 5), the gradient test passes against both rivals, so 95 is listed
            // first; the axis point is 25 away, beyond the default distance of 1, and the NaN cant
            // point fails its comparison, giving a one-entry list.
            bool _isClosestA = (Math.Abs(geomstation - achsKm) <= Math.Abs(geomstation - gradKm));
            bool _isClosestU = (Math.Abs(geomstation - achsKm) <= Math.Abs(geomstation - ueKm));

            if (double.IsNaN(gradKm))
            {
                _isClosestA = true;
            }
            if (double.IsNaN(ueKm))
            {
                _isClosestU = true;
            }
            // A NaN rival counts as farther, so a candidate wins when it is at least as close as
            // each finite rival; ties go to the axis first, then to the gradient.
            if (_isClosestA & _isClosestU)
            {
                m = new CTrasse.ELEMENT_HPTPKT();
                m.station = achsKm;
                m.typ = achshpkttyp;
                hpkt.Add(m);
                if (Math.Abs(achsKm - gradKm) <= Math.Abs(dMaxDiffStation))
                {
                    m = new CTrasse.ELEMENT_HPTPKT();
                    m.station = gradKm;
                    m.typ = gradhpkttyp;
                    hpkt.Add(m);
                }
                if (Math.Abs(achsKm - ueKm) <= Math.Abs(dMaxDiffStation))
                {
                    m = new CTrasse.ELEMENT_HPTPKT();
                    m.station = ueKm;
                    m.typ = uehpkttyp;
                    hpkt.Add(m);
                }
            }
            else
            {
                _isClosestA = (Math.Abs(geomstation - gradKm) <= Math.Abs(geomstation - achsKm));
                _isClosestU = (Math.Abs(geomstation - gradKm) <= Math.Abs(geomstation - ueKm));
                if (double.IsNaN(achsKm))
                {
                    _isClosestA = true;
                }
                if (double.IsNaN(ueKm))
                {
                    _isClosestU = true;
                }
                if (_isClosestA & _isClosestU)
                {
                    m = new CTrasse.ELEMENT_HPTPKT();
                    m.station = gradKm;
                    m.typ = gradhpkttyp;
                    hpkt.Add(m);
                    if (Math.Abs(gradKm - achsKm) <= Math.Abs(dMaxDiffStation))
                    {
                        m = new CTrasse.ELEMENT_HPTPKT();
                        m.station = achsKm;
                        m.typ = achshpkttyp;
                        hpkt.Add(m);
                    }
                    if (Math.Abs(gradKm - ueKm) <= Math.Abs(dMaxDiffStation))
                    {
                        m = new CTrasse.ELEMENT_HPTPKT();
                        m.station = ueKm;
                        m.typ = uehpkttyp;
                        hpkt.Add(m);
                    }
                }
                else
                {
                    _isClosestA = (Math.Abs(geomstation - ueKm) <= Math.Abs(geomstation - achsKm));
                    _isClosestU = (Math.Abs(geomstation - ueKm) <= Math.Abs(geomstation - gradKm));
                    if (double.IsNaN(achsKm))
                    {
                        _isClosestA = true;
                    }
                    if (double.IsNaN(gradKm))
                    {
                        _isClosestU = true;
                    }
                    if (_isClosestA & _isClosestU)
                    {
                        m = new CTrasse.ELEMENT_HPTPKT();
                        m.station = ueKm;
                        m.typ = uehpkttyp;
                        hpkt.Add(m);
                        if (Math.Abs(ueKm - achsKm) <= Math.Abs(dMaxDiffStation))
                        {
                            m = new CTrasse.ELEMENT_HPTPKT();
                            m.station = achsKm;
                            m.typ = achshpkttyp;
                            hpkt.Add(m);
                        }
                        if (Math.Abs(ueKm - gradKm) <= Math.Abs(dMaxDiffStation))
                        {
                            m = new CTrasse.ELEMENT_HPTPKT();
                            m.station = gradKm;
                            m.typ = gradhpkttyp;
                            hpkt.Add(m);
                        }
                    }
                }
            }
            #endregion

            return hpkt;
        }

        /// <summary>
        /// Return main point information.
        /// </summary>
        /// <param name="type">Alignnment type for which the main point information calculated.</param>
        public CTrasse.ELEMENT_HPTPKT MainPointInformation(ALIGNMENT_TYPE type, double station, double width)
        {
            // Looks forward and backward from the station along one alignment and returns the
            // nearer main point within width, converted to chainage where a chainage line exists.
            // If neither lies within width, the result's station is NaN and its type is left as
            // created.
            double achsKmL, gradKmL, ueKmL;
            double achsKmR, gradKmR, ueKmR;
            achsKmL = gradKmL = ueKmL = achsKmR = gradKmR = ueKmR = Double.NaN;
            CTrasse.HAUPTPKTBEZ achshpkttypl = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.HAUPTPKTBEZ gradhpkttypl = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.HAUPTPKTBEZ uehpkttypl = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.HAUPTPKTBEZ achshpkttypr = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.HAUPTPKTBEZ gradhpkttypr = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.HAUPTPKTBEZ uehpkttypr = CTrasse.HAUPTPKTBEZ.ERROR;

            double geomstation = station;
            double _chainageStation = Double.NaN;
            _chainageStation = station;

            new List<CTrasse.ELEMENT_HPTPKT>();
            CTrasse.CALC_STATION_DIRECTION _searchDir;
            _searchDir = CTrasse.CALC_STATION_DIRECTION.FORWARD;

            #region check alignments
            // Same parameter check as the list overload: chainage-referenced gradient or cant
            // needs a chainage line.
            if (myKilometer == null || myKilometer.K.Count < 0)
            {
                if (bGradBezugZuKmtr || bUeBezugZuKmtr)
                {
                    throw new CylenixException("0", "Error - paramter settings!");
                }
            }
            #endregion
            switch (type)
            {
                case ALIGNMENT_TYPE.HORIZONTAL:
                    #region horizontal alignment
                    // The station is treated as chainage, converted to geometric for both axis
                    // searches, and both hits are converted back to chainage.
                    if (myKilometer != null && myKilometer.K.Count > 0)
                    {
                        // Zunächst Umrechnung in geometrische Station für die Berechungen im geometrischen Achsverlauf.
                        geomstation = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, station, 0, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                        _searchDir = CTrasse.CALC_STATION_DIRECTION.FORWARD;
                        if (myAchse.getAchsHauptpunkt(geomstation, _searchDir, ref achsKmR, ref achshpkttypr) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("1", "Undefined error - chainage calculation!");
                        }
                        _searchDir = CTrasse.CALC_STATION_DIRECTION.BACKWARD;
                        if (myAchse.getAchsHauptpunkt(geomstation, _searchDir, ref achsKmL, ref achshpkttypl) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("1", "Undefined error - chainage calculation!");
                        }
                        // Umrechung in Kilometerstation der Haupt/ Trennpunkte.
                        achsKmR = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, achsKmR, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                        achsKmL = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, achsKmL, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                    }
                    else
                    {
                        _searchDir = CTrasse.CALC_STATION_DIRECTION.FORWARD;
                        if (myAchse.getAchsHauptpunkt(geomstation, _searchDir, ref achsKmR, ref achshpkttypr) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("2", "Undefined error - axis calculation!");
                        }
                        _searchDir = CTrasse.CALC_STATION_DIRECTION.BACKWARD;
                        if (myAchse.getAchsHauptpunkt(geomstation, _searchDir, ref achsKmL, ref achshpkttypl) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("2", "Undefined error - axis calculation!");
                        }
                    }
                    break;
                    #endregion
                case ALIGNMENT_TYPE.VERTICAL:
                    #region Gradientenberechnung geom. und Kilometerachse !!
                    if (myAchse != null && !bGradBezugZuKmtr)
                    {
                        // Berechnung der Gradientenhaupt/ Trennpunkte für die geometrische Achse
                        if (myAchse.H.Count > 0)
                        {
                            // For an axis gradient with a chainage line, the station is converted
                            // to geometric before both searches; the comparisons below measure
                            // from this geomstation.
                            if (myKilometer != null && myKilometer.K.Count > 0)
                            {
                                geomstation = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, geomstation, 0, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                            }
                            _searchDir = CTrasse.CALC_STATION_DIRECTION.FORWARD;
                            if (myAchse.getGradHauptpunkt(geomstation, _searchDir, ref gradKmR, ref gradhpkttypr) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("3", "Undefined error - gradient calculation!");
                            }
                            // Umrechung in Kilometerstation der Haupt/ Trennpunkte.
                            if (myKilometer != null)
                            {
                                gradKmR = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, gradKmR, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                            }
                            _searchDir = CTrasse.CALC_STATION_DIRECTION.BACKWARD;
                            if (myAchse.getGradHauptpunkt(geomstation, _searchDir, ref gradKmL, ref gradhpkttypl) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("3", "Undefined error - gradient calculation!");
                            }
                            // Umrechung in Kilometerstation der Haupt/ Trennpunkte.
                            if (myKilometer != null)
                            {
                                gradKmL = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, gradKmL, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                            }
                        }
                    }
                    // Berechnung der Gradientenhaupt/ Trennpunkte für die Kilometerlinie.
                    if (myKilometer != null && bGradBezugZuKmtr && myKilometer.H.Count > 0)
                    {
                        _searchDir = CTrasse.CALC_STATION_DIRECTION.FORWARD;
                        if (myKilometer.getGradHauptpunkt(_chainageStation, _searchDir, ref gradKmR, ref gradhpkttypr) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("4", "Undefined error - gradient calculation!");
                        }
                        _searchDir = CTrasse.CALC_STATION_DIRECTION.BACKWARD;
                        if (myKilometer.getGradHauptpunkt(_chainageStation, _searchDir, ref gradKmL, ref gradhpkttypl) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("4", "Undefined error - gradient calculation!");
                        }
                    }
                    break;
                    #endregion
                case ALIGNMENT_TYPE.CANT:
                    #region Ueberhöhungsberechnung geom. und Kilometerachse !!
                    if (myAchse != null && !bUeBezugZuKmtr)
                    {
                        // Berechnung der Ueberhöhungshaupt/ Trennpunkte für die geometrische Achse
                        if (myAchse.K.Count > 0)
                        {
                            // After both axis cant searches, geomstation is converted back to
                            // chainage when a chainage line object exists and the backward hit is
                            // not NaN.
                            if (myKilometer != null && myKilometer.K.Count > 0)
                            {
                                geomstation = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, geomstation, 0, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                            }
                            _searchDir = CTrasse.CALC_STATION_DIRECTION.FORWARD;
                            if (myAchse.getUeHauptpunkt(geomstation, _searchDir, ref ueKmR, ref uehpkttypr) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("5", "Undefined error - cant calculation!");
                            }
                            // Umrechung in Kilometerstation der Haupt/ Trennpunkte.
                            if (myKilometer != null && !Double.IsNaN(ueKmR))
                            {
                                ueKmR = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, ueKmR, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                            }
                            _searchDir = CTrasse.CALC_STATION_DIRECTION.BACKWARD;
                            if (myAchse.getUeHauptpunkt(geomstation, _searchDir, ref ueKmL, ref uehpkttypl) != RETURNCODE.ALLES_OK)
                            {
                                throw new CylenixException("5", "Undefined error - cant calculation!");
                            }
                            if (myKilometer != null && !Double.IsNaN(ueKmL))
                            {
                                ueKmL = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, ueKmL, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                                geomstation = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, geomstation, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
                            }
                        }
                    }
                    // Berechnung der Ueberhöhungshaupt/ Trennpunkte für die Kilometerlinie.
                    if (myKilometer != null && bUeBezugZuKmtr && myKilometer.K.Count > 0)
                    {
                        // Only the two branches above set _searchDir and they exclude each other,
                        // so this single search runs forward. Its hit goes to ueKmL while ueKmR
                        // stays NaN, so the selection below can only return this point or NaN.
                        if (myKilometer.getUeHauptpunkt(_chainageStation, _searchDir, ref ueKmL, ref uehpkttypl) != RETURNCODE.ALLES_OK)
                        {
                            throw new CylenixException("6", "Undefined error - cant calculation!");
                        }
                        geomstation = _chainageStation;
                    }

                    break;
                    #endregion
            }
            // Stays NaN when no candidate lies within width.
            CTrasse.ELEMENT_HPTPKT result = new CTrasse.ELEMENT_HPTPKT();
            result.station = Double.NaN;
            // Each side is accepted when it lies within width; if both do, the nearer wins, and on
            // a tie the forward point wins because its block runs second and also uses <=. E.g.
            // station 100 and width 10 with backward 95 and forward 105 return 105; with backward
            // 96 they return 96.
            switch (type)
            {
                case ALIGNMENT_TYPE.HORIZONTAL:
                    if (achsKmL != Double.NaN && Math.Abs(_chainageStation - achsKmL) <= width)
                    {
                        // For the horizontal case both distances are measured from the chainage
                        // station.
                        if (achsKmR != Double.NaN && Math.Abs(_chainageStation - achsKmR) <= width)
                        {
                            if (Math.Abs(_chainageStation - achsKmL) <= Math.Abs(_chainageStation - achsKmR))
                            {
                                result.station = achsKmL;
                                result.typ = achshpkttypl;
                            }
                        }
                        else
                        {
                            result.station = achsKmL;
                            result.typ = achshpkttypl;
                        }
                    }
                    if (achsKmR != Double.NaN && Math.Abs(_chainageStation - achsKmR) <= width)
                    {
                        if (achsKmL != Double.NaN && Math.Abs(_chainageStation - achsKmL) <= width)
                        {
                            if (Math.Abs(_chainageStation - achsKmR) <= Math.Abs(_chainageStation - achsKmL))
                            {
                                result.station = achsKmR;
                                result.typ = achshpkttypr;
                            }
                        }
                        else
                        {
                            result.station = achsKmR;
                            result.typ = achshpkttypr;
                        }
                    }
                    break;
                case ALIGNMENT_TYPE.VERTICAL:
                    // Distances are taken from geomstation, which in the chainage-referenced case
                    // still equals the input station.
                    if (gradKmL != Double.NaN && Math.Abs(geomstation - gradKmL) <= width)
                    {
                        if (gradKmR != Double.NaN && Math.Abs(geomstation - gradKmR) <= width)
                        {
                            if (Math.Abs(geomstation - gradKmL) <= Math.Abs(geomstation - gradKmR))
                            {
                                result.station = gradKmL;
                                result.typ = gradhpkttypl;
                            }
                        }
                        else
                        {
                            result.station = gradKmL;
                            result.typ = gradhpkttypl;
                        }
                    }
                    if (gradKmR != Double.NaN && Math.Abs(geomstation - gradKmR) <= width)
                    {
                        if (gradKmL != Double.NaN && Math.Abs(geomstation - gradKmL) <= width)
                        {
                            if (Math.Abs(geomstation - gradKmR) <= Math.Abs(geomstation - gradKmL))
                            {
                                result.station = gradKmR;
                                result.typ = gradhpkttypr;
                            }
                        }
                        else
                        {
                            result.station = gradKmR;
                            result.typ = gradhpkttypr;
                        }
                    }
                    break;
                case ALIGNMENT_TYPE.CANT:
                    // Same selection for cant, measured from geomstation as the cant branch above
                    // left it.
                    if (ueKmL != Double.NaN && Math.Abs(geomstation - ueKmL) <= width)
                    {
                        if (ueKmR != Double.NaN && Math.Abs(geomstation - ueKmR) <= width)
                        {
                            if (Math.Abs(geomstation - ueKmL) <= Math.Abs(geomstation - ueKmR))
                            {
                                result.station = ueKmL;
                                result.typ = uehpkttypl;
                            }
                        }
                        else
                        {
                            result.station = ueKmL;
                            result.typ = uehpkttypl;
                        }
                    }
                    if (ueKmR != Double.NaN && Math.Abs(geomstation - ueKmR) <= width)
                    {
                        if (ueKmL != Double.NaN && Math.Abs(geomstation - ueKmL) <= width)
                        {
                            if (Math.Abs(geomstation - ueKmR) <= Math.Abs(geomstation - ueKmL))
                            {
                                result.station = ueKmR;
                                result.typ = uehpkttypr;
                            }
                        }
                        else
                        {
                            result.station = ueKmR;
                            result.typ = uehpkttypr;
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Finds the index of the axis main point for the station and asks the axis for the
        /// gradient reference rail from there, searching forward; the station is used as a
        /// geometric station without any chainage conversion.
        /// </summary>
        public CTrasse.Direction getHRefLine(double station)
        {
            return myAchse.getBezugsschieneGradiente(myAchse.berechneIndexAchseHptPkt(station), CTrasse.CALC_STATION_DIRECTION.FORWARD);
        }

        /// <summary>
        /// Returns a main point list belonging to the alignment type.
        /// </summary>
        /// <param name="type">Alignment type for which the main point information calculated.</param>
        /// <param name="start">Start station of main point calculation.</param>
        /// <param name="end">End station of main point calculation.</param>
        /// <returns>Main point list</returns>
        public MainPointList GetMainPoints(ALIGNMENT_TYPE type, double start, double end)
        {
            // Computes every main point of the type, then drops those outside start to end, both
            // ends inclusive. Removal happens in a second loop because the first one is still
            // enumerating ret.
            MainPointList ret = GetMainPoints(type);
            List<CTrasse.ELEMENT_HPTPKT> kp = new List<CTrasse.ELEMENT_HPTPKT>();
            foreach (CTrasse.ELEMENT_HPTPKT pkt in ret)
            {
                if (pkt.station < start || pkt.station > end)
                {
                    kp.Add(pkt);
                }
            }
            foreach (CTrasse.ELEMENT_HPTPKT pkt in kp)
            {
                ret.Remove(pkt);
            }
            return ret;
        }

        /// <summary>
        /// Calculate the main points for a given alignment.
        /// </summary>
        /// <param name="type">Alignment type for which the main point information calculated.</param>
        /// <returns>Main point list</returns>
        public MainPointList GetMainPoints(ALIGNMENT_TYPE type)
        {
            // Collects the main points of one alignment, with stations in chainage terms where a
            // chainage line exists, drops points whose conversion fails, and returns them after
            // one ordering pass.
            MainPointList result = new MainPointList();
            double Start, End;
            List<CTrasse.ELEMENT_HPTPKT> myPoints = new List<CTrasse.ELEMENT_HPTPKT>();
            List<CTrasse.ELEMENT_HPTPKT> myGradPoints = new List<CTrasse.ELEMENT_HPTPKT>();
            CTrasse.CALC_STATION_DIRECTION direction;
            switch (type)
            {
                case ALIGNMENT_TYPE.HORIZONTAL:
                    // The search direction follows the element stations: a first element station
                    // above the last one selects BACKWARD.
                    Start = myAchse.K[0].station;
                    End = myAchse.K[myAchse.K.Count - 1].station;
                    if (Start <= End)
                    {
                        direction = CTrasse.CALC_STATION_DIRECTION.FORWARD;
                    }
                    else
                    {
                        direction = CTrasse.CALC_STATION_DIRECTION.BACKWARD;
                    }
                    myPoints = GetAchseHauptpunkt(direction);
                    break;
                case ALIGNMENT_TYPE.VERTICAL:
                    int test = 0;
                    // If the chainage line has gradient elements, its own main points are already
                    // chainage stations; each is kept unless its conversion to a geometric station
                    // lands between 8888.88879 and 8888.88889, and test records that the axis
                    // fallback is not needed.
                    if (myKilometer.H.Count > 0)
                    {
                        // Liste der Haupt/ Trennpunkt der Gradiente holen!!
                        myGradPoints = myKilometer.getListOfGradHauptpunkte();
                        CTrasse.CALC_STATION_MODE mode;

                        if (bIndBerKmtr)
                        {
                            mode = CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG;
                        }
                        else
                        {
                            mode = CTrasse.CALC_STATION_MODE.PUNKTGENAU;
                        }
                        for (int i = 0; i < myGradPoints.Count; i++)
                        {
                            double _test = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, myGradPoints[i].station, 0, mode);
                            if (!((_test >= 8888.88879) && (_test < 8888.88889)))
                            {
                                myPoints.Add(myGradPoints[i]);
                            }
                        }
                        test = 1; // es ist nicht weiter nötig, ob die Achse mit H rekt. ist. Denn in der Km Linie muss sie mit H rekt. sein.
                    }
                    // wenn die Km-Linie nicht verwendet wird, oder 
                    // die Achse ohne H-Rekt. ist, dann nehme nimmt der alte Bezug
                    if (test < 1)
                    {
                        // Otherwise the axis gradient points are used, converted to chainage when
                        // a chainage line with elements exists.
                        myGradPoints = myAchse.getListOfGradHauptpunkte();
                        // Nur wenn eine Km-Linie für die Station vorhanden ist,
                        // dann werden noch die Stationen umgerechnet.
                        if (myKilometer != null && myKilometer.K.Count > 0)
                        {
                            CTrasse.CALC_STATION_MODE mode;

                            if (bIndBerKmtr)
                            {
                                mode = CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG;
                            }
                            else
                            {
                                mode = CTrasse.CALC_STATION_MODE.PUNKTGENAU;
                            }
                            for (int i = 0; i < myGradPoints.Count; i++)
                            {
                                // The first point is moved 0.0001 forward and the last 0.0001 back
                                // before conversion, and the opposite shift is applied to the
                                // converted value. E.g. a first point at 0 is converted at 0.0001;
                                // if that gives 1000.0001, the stored station is 1000.0. Points
                                // converting to NaN or into the band are dropped.
                                if (i == 0)
                                {
                                    myGradPoints[i].station = myGradPoints[i].station + 0.0001;
                                }
                                else if (i == (myGradPoints.Count - 1))
                                {
                                    myGradPoints[i].station = myGradPoints[i].station - 0.0001;
                                }
                                double _test = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, myGradPoints[i].station, mode);
                                if (!((_test >= 8888.88879) && (_test < 8888.88889)))
                                {
                                    if (!double.IsNaN(_test))
                                    {
                                        myGradPoints[i].station = _test;
                                        myPoints.Add(myGradPoints[i]);
                                        if (i == 0)
                                        {
                                            myPoints[myPoints.Count - 1].station = myPoints[myPoints.Count - 1].station - 0.0001;
                                        }
                                        else if (i == (myGradPoints.Count - 1))
                                        {
                                            myPoints[myPoints.Count - 1].station = myPoints[myPoints.Count - 1].station + 0.0001;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a chainage line the geometric stations are returned as they
                            // are.
                            for (int i = 0; i < myGradPoints.Count; i++)
                            {
                                myPoints.Add(myGradPoints[i]);
                            }
                        }
                    }
                    break;
                case ALIGNMENT_TYPE.CANT:
                    int test_1 = 0;
                    // Cant follows the same scheme: the chainage line's points when it carries
                    // cant, otherwise the axis points converted to chainage.
                    if (myKilometer.U.Count > 0)
                    {
                        // Liste der Haupt/ Trennpunkt der Ueberhöhung holen!!
                        myGradPoints = myKilometer.getListOfUeHauptpunkte();
                        CTrasse.CALC_STATION_MODE mode;

                        if (bIndBerKmtr)
                        {
                            mode = CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG;
                        }
                        else
                        {
                            mode = CTrasse.CALC_STATION_MODE.PUNKTGENAU;
                        }
                        for (int i = 0; i < myGradPoints.Count; i++)
                        {
                            double _test = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, myGradPoints[i].station, 0, mode);
                            if (!((_test >= 8888.88879) && (_test < 8888.88889)))
                            {
                                myPoints.Add(myGradPoints[i]);
                            }
                        }
                        test_1 = 1; // es ist nicht weiter nötig, ob die Achse mit U rekt. ist. Denn in der Km Linie muss sie mit U rekt. sein.
                    }
                    // wenn die Km-Linie nicht verwendet wird, oder 
                    // die Achse ohne U-Rekt. ist, dann nehme nimmt der alte Bezug
                    if (test_1 < 1)
                    {
                        // myConvertedPoints collects the axis cant points whose conversion
                        // succeeds.
                        myPoints = myAchse.getListOfUeHauptpunkte();
                        List<CTrasse.ELEMENT_HPTPKT> myConvertedPoints = new List<CTrasse.ELEMENT_HPTPKT>();
                        // Nur wenn eine Km-Linie für die Station vorhanden ist,
                        // dann werden noch die Stationen umgerechnet.
                        if (myKilometer != null && myKilometer.K.Count > 0)
                        {
                            CTrasse.CALC_STATION_MODE mode;

                            if (bIndBerKmtr)
                            {
                                mode = CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG;
                            }
                            else
                            {
                                mode = CTrasse.CALC_STATION_MODE.PUNKTGENAU;
                            }
                            double _test = Double.NaN;
                            for (int i = 0; i < myPoints.Count; i++)
                            {
                                // The end points are nudged inward by 0.0001 before conversion,
                                // and the converted value replaces the station directly, without
                                // being shifted back.
                                if (i == 0)
                                {
                                    myPoints[i].station = myPoints[i].station + 0.0001;
                                }
                                else if (i == (myPoints.Count - 1))
                                {
                                    myPoints[i].station = myPoints[i].station - 0.0001;
                                }
                                _test = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, myPoints[i].station, mode);
                                myPoints[i].station = _test;
                                // A point whose converted station is NaN or lies in the 8888.8888
                                // band is dropped.
                                if (!((myPoints[i].station >= 8888.8888) && (myPoints[i].station < 8888.88889)) && !double.IsNaN(myPoints[i].station))
                                {
                                    myConvertedPoints.Add(myPoints[i]);
                                }
                            }
                            // myPoints is refilled with the kept points only.
                            myPoints.Clear();
                            foreach (CTrasse.ELEMENT_HPTPKT pkt in myConvertedPoints)
                            {
                                myPoints.Add(pkt);
                            }
                        }
                    }
                    break;
            }
            // One pass swaps each adjacent pair that is out of order. E.g. 5, 3, 4 becomes 3, 5, 4
            // after the first comparison and 3, 4, 5 after the second.
            for (int i = 0; i < myPoints.Count - 1; i++)
            {
                if (myPoints[i].station > myPoints[i + 1].station)
                {
                    CTrasse.ELEMENT_HPTPKT swap = myPoints[i];
                    myPoints[i] = myPoints[i + 1];
                    myPoints[i + 1] = swap;
                }
            }
            foreach (CTrasse.ELEMENT_HPTPKT point in myPoints)
            {
                result.Add(point);
            }
            return result;
        }

        /// <summary>
        /// Return the main points from the horizontal alignment.
        /// </summary>
        private List<CTrasse.ELEMENT_HPTPKT> GetAchseHauptpunkt(CTrasse.CALC_STATION_DIRECTION StationsRichtung)
        {
            // Builds the horizontal main point list in chainage stations, keeping each point's
            // unconverted geometric station in stationgeom. FORWARD adds the start of the first
            // element and then the point found from each later element start; BACKWARD adds those
            // points first and the end of the last element last. Points with a NaN station or
            // ERROR type are left out.
            List<CTrasse.ELEMENT_HPTPKT> Hpkte = new List<CTrasse.ELEMENT_HPTPKT>();
            double stationGeom = Double.NaN;
            double stationKm = Double.NaN;
            CTrasse.HAUPTPKTBEZ hpkttyp = CTrasse.HAUPTPKTBEZ.ERROR;
            CTrasse.CALC_STATION_MODE mode = CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG;
            if (!bIndBerKmtr)
            { mode = CTrasse.CALC_STATION_MODE.PUNKTGENAU; }
            if (StationsRichtung == CTrasse.CALC_STATION_DIRECTION.FORWARD)
            {
                if (myAchse.K.Count > 0)
                {
                    //schreibe ersten hauptpunkt gerade rein, da diese Funktion diesen Punkt nicht kennt - er gibt nur den nächsten wieder
                    stationGeom = myAchse.K[0].station;
                    double stationGeomOrig = stationGeom;
                    // The start is converted 0.0001 inside the line; a result in the 8888.8888
                    // band falls back to the station of the first chainage element.
                    stationKm = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, stationGeom + .0001, mode);
                    if ((stationKm >= 8888.8888) && (stationKm < 8888.88889))
                    {
                        stationKm = myKilometer.K[0].station;
                    }
                    CTrasse.ELEMENT_HPTPKT hpgrad = new CTrasse.ELEMENT_HPTPKT();
                    hpgrad.stationgeom = stationGeomOrig;
                    hpgrad.station = stationKm;
                    hpgrad.typ = CTrasse.HAUPTPKTBEZ.ANFANG_GERADE;
                    if (!(Double.IsNaN(hpgrad.station) || (hpgrad.typ == CTrasse.HAUPTPKTBEZ.ERROR)))
                    {
                        Hpkte.Add(hpgrad);
                    }
                }
                for (int i = 1; i < myAchse.K.Count; i++)
                {
                    stationGeom = myAchse.K[i].station;
                    // An element start yields no main point when it and the previous element both
                    // have art 2 and the radii meeting there, radius1 here and radius2 before,
                    // have the same sign and are at least 1E-06 in size. E.g. radii 500 then 800
                    // add nothing; 500 then -800 add a point.
                    if (((myAchse.K[i].art != 2) || (myAchse.K[i - 1].art != 2))
                        || ((Math.Abs(myAchse.K[i].radius1) < 1E-06) || (Math.Abs(myAchse.K[i].radius1) < 1E-06)
                        || ((Math.Abs(myAchse.K[i - 1].radius2) < 1E-06) || (Math.Abs(myAchse.K[i - 1].radius2) < 1E-06))
                        || (Math.Sign(myAchse.K[i].radius1) != Math.Sign(myAchse.K[i - 1].radius2))))
                    {
                        // stationKm first receives the geometric station found, which is saved as
                        // stationGeomOrig before the conversion overwrites it.
                        myAchse.getAchsHauptpunkt(stationGeom, StationsRichtung, ref stationKm, ref hpkttyp);
                        double stationGeomOrig = stationKm;
                        stationKm = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, stationKm, mode);
                        CTrasse.ELEMENT_HPTPKT hpgrad = new CTrasse.ELEMENT_HPTPKT();
                        // store value before converting, this is required to get the right cant profile (special for curves)
                        hpgrad.stationgeom = stationGeomOrig;
                        hpgrad.station = stationKm;
                        hpgrad.typ = hpkttyp;
                        if (!(Double.IsNaN(hpgrad.station) || (hpgrad.typ == CTrasse.HAUPTPKTBEZ.ERROR)))
                        {
                            Hpkte.Add(hpgrad);
                        }
                    }
                }
            }
            else
            {
                // Same per-element rule as the forward branch, searching backward.
                for (int i = 1; i < myAchse.K.Count; i++)
                {
                    stationGeom = myAchse.K[i].station;
                    if (((myAchse.K[i].art != 2) || (myAchse.K[i - 1].art != 2))
                        || ((Math.Abs(myAchse.K[i].radius1) < 1E-06) || (Math.Abs(myAchse.K[i].radius1) < 1E-06)
                        || ((Math.Abs(myAchse.K[i - 1].radius2) < 1E-06) || (Math.Abs(myAchse.K[i - 1].radius2) < 1E-06))
                        || (Math.Sign(myAchse.K[i].radius1) != Math.Sign(myAchse.K[i - 1].radius2))))
                    {
                        myAchse.getAchsHauptpunkt(stationGeom, StationsRichtung, ref stationKm, ref hpkttyp);
                        double stationGeomOrig = stationKm;
                        stationKm = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, stationKm, mode);
                        CTrasse.ELEMENT_HPTPKT hpgrad = new CTrasse.ELEMENT_HPTPKT();
                        // store value before converting, this is required to get the right cant profile (special for curves)
                        hpgrad.stationgeom = stationGeomOrig;
                        hpgrad.station = stationKm;
                        hpgrad.typ = hpkttyp;
                        if (!(Double.IsNaN(hpgrad.station) || (hpgrad.typ == CTrasse.HAUPTPKTBEZ.ERROR)))
                        {
                            Hpkte.Add(hpgrad);
                        }
                    }
                }

                //schreibe letzten hauptpunkt gerade rein, da diese Funktion diesen Punkt nicht kennt - er gibt nur den nächsten wieder
                if (myAchse.K.Count > 0)
                {
                    // The end point is the last element's start station plus its length. Its
                    // stationgeom keeps this unconverted geometric end.
                    stationGeom = myAchse.K[myAchse.K.Count - 1].station + myAchse.K[myAchse.K.Count - 1].laenge;
                    double stationGeomOrig = stationGeom;
                    stationKm = CTrasse.GeomStationToChanaigeStation(myAchse, myKilometer, stationGeom, mode);
                    CTrasse.ELEMENT_HPTPKT hpgrad = new CTrasse.ELEMENT_HPTPKT();
                    hpgrad.stationgeom = stationGeomOrig;
                    hpgrad.station = stationKm;
                    hpgrad.typ = CTrasse.HAUPTPKTBEZ.ENDE_GERADE;
                    if (!(Double.IsNaN(hpgrad.station) || (hpgrad.typ == CTrasse.HAUPTPKTBEZ.ERROR)))
                    {
                        Hpkte.Add(hpgrad);
                    }
                }
            }

            return Hpkte;
        }

        /// <summary>
        /// Transformiert den Punkt (chainage, gauge, height) auf den Streckenverlauf.
        /// </summary>
        /// <param name="chainage">Kilometer, falls indizierte Kilometrierung verwendet wird ansonsten wird oberer-Strang verwendet.</param>
        /// <param name="referenceGauge">Bezugsmaß</param>
        /// <returns>Transformationsrecord</returns>
        public TrafoRecord Transform(double chainage, double referenceGauge, double baseCant)
        {
            // Maps a chainage value to a TrafoRecord: CalculatedRoutePoint supplies position,
            // stations, azimuth and cant, the reference rails come from the settings or from
            // CBezugsschiene, and the gauge comes from GetExtensionProperties. The static
            // CTrasse.ShowWBMessage flag is true only while the record and its point are created.
            CTrasse.ShowWBMessage = true;
            TrafoRecord result = new TrafoRecord();
            result.RefLinePoint = new AIPoint();
            CTrasse.ShowWBMessage = false;
            // Masking with Int32.MaxValue keeps the tick value non-negative; the difference, in
            // milliseconds, is added to SumStep1.
            int _time = Environment.TickCount & Int32.MaxValue;
            RoutePoint newPoint = new RoutePoint();
            newPoint = this.CalculatedRoutePoint(chainage, referenceGauge, baseCant);

            int _time2 = Environment.TickCount & Int32.MaxValue;
            SumStep1 = SumStep1 + (_time2 - _time);

            CTrasse.Direction tempHeightRefScheine = this.elevationRefLine;
            CTrasse.Direction tempLageRefSchiene = this.positionRefLine;

            CTrasse.CALC_STATION_MODE myICalcStatMode = CTrasse.CALC_STATION_MODE.PUNKTGENAU;

            if (bIndBerKmtr)
            {
                myICalcStatMode = CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG;
            }
            // Höhenbezugsschiene
            if (elevationRefLine == CTrasse.Direction.DONT_CARE)
            {
                // The height rail is queried at the geometric station when cant refers to the axis
                // and at the chainage station when it refers to chainage; the position rail below
                // is always queried at the geometric station.
                if (!bUeBezugZuKmtr)
                {
                    CBezugsschiene bsColl = new CBezugsschiene(myAchse, bUeBezugZuKmtr, myKilometer, myICalcStatMode);
                    tempHeightRefScheine = bsColl.GetHoehenBezugsschienenstrang(newPoint.dGeomStation);
                }
                else
                {
                    CBezugsschiene bsColl = new CBezugsschiene(myAchse, bUeBezugZuKmtr, myKilometer, myICalcStatMode);
                    tempHeightRefScheine = bsColl.GetHoehenBezugsschienenstrang(newPoint.dChainageStation);
                }
            }
            else
            {
                tempHeightRefScheine = elevationRefLine;
            }
            if (positionRefLine == CTrasse.Direction.DONT_CARE)
            {
                CBezugsschiene bsColl = new CBezugsschiene(myAchse, bUeBezugZuKmtr, myKilometer, myICalcStatMode);
                tempLageRefSchiene = bsColl.GetLageBezugsschienenstrang(newPoint.dGeomStation);
            }
            else
            {
                tempLageRefSchiene = positionRefLine;
            }

            // Berechnung der Raildistanz - Correcturwert für die Berechnung der gleichförmigen Aufweitung
            double RailDist = Math.Abs(newPoint.dUeRight - newPoint.dUeLeft) / baseCant;

            // RailDist, the cant difference over baseCant, is used as an angle: the extension
            // methods multiply slope distances by its cosine. E.g. cant 0.15 and baseCant 1.5 give
            // 0.1, and a half gauge of 0.7175 becomes about 0.7139 horizontally. A baseCant of
            // zero makes it infinite or NaN.
            GaugeExtension extensionValues = new GaugeExtension(Double.NaN, Double.NaN);
            // The gauge expansion list comes from the line named by bGaugeExpanZuKmtr and is
            // looked up at the matching station. An empty list falls back to the plain gauge; a
            // list with exactly one entry raises 1007 in GetExtensionValues.
            if (!this.bGaugeExpanZuKmtr)
            {
                if (this.Achse.A.Count > 0)
                {
                    extensionValues = GetExtensionProperties(newPoint.dGeomStation, referenceGauge, RailDist, false);
                }
                else
                {
                    extensionValues = GetExtensionProperties(referenceGauge, RailDist);
                }
            }
            else
            {
                if (this.Kilometer.A.Count > 0)
                {
                    extensionValues = GetExtensionProperties(newPoint.dChainageStation, referenceGauge, RailDist, true);
                }
                else
                {
                    extensionValues = GetExtensionProperties(referenceGauge, RailDist);
                }
            }

            // Erst Abbildung der Projektion der Messpunkte auf die Referenzgleise.
            result.RefLinePoint.East = newPoint.dEast;
            // RefCant is the absolute difference of the right and left cant values, and RefGauge
            // is the gauge including any expansion.
            result.RefLinePoint.North = newPoint.dNorth;
            result.RefLinePoint.Elevation = newPoint.dElevation;
            result.Azimuth = newPoint.dTangent;
            result.StationOnChainage = newPoint.dChainageStation;
            result.Station = newPoint.dGeomStation;
            result.RefCant = Math.Abs(newPoint.dUeRight - newPoint.dUeLeft);
            result.RefGauge = extensionValues.ReferenceGauge;
            result.PositionRefLine = tempLageRefSchiene;
            result.HeightRefLine = tempHeightRefScheine;
            return result;
        }

        /// <summary>
        /// Computes the point on the track for a chainage: converts it to a geometric station,
        /// reads height, grade and cant from the line each refers to, applies the correction terms
        /// and then computes the plan position. Any failed CTrasse call returns a new RoutePoint
        /// with none of these values filled in.
        /// </summary>
        private RoutePoint CalculatedRoutePoint(double chainage, double referenceGauge, double baseCant)
        {
            RoutePoint trafoPoint_OS = new RoutePoint();

            double _normGap = 0.0;
            double _normDirection = 0.0;

            trafoPoint_OS.dGap = 0.0;
            trafoPoint_OS.dOffsetH = 0.0;
            // Both stations start as the input chainage; dGeomStation is replaced by the
            // conversion below.
            trafoPoint_OS.dChainageStation = chainage;
            trafoPoint_OS.dGeomStation = chainage;

            CCommon.Coo3D position = new CCommon.Coo3D();

            double _dOffsetH = 0.0;
            double _gradienteDirektiveLength = Double.NaN;
            double _gradieneRateLength = Double.NaN;
            double _normalAltitude = 0.0;

            trafoPoint_OS.dElevation = Double.NaN;

            // With bIndBerKmtr set the conversion uses MIT_INDIZIERUNG, else PUNKTGENAU; _normGap
            // is still 0 at this point.
            if (bIndBerKmtr)
            {
                trafoPoint_OS.dGeomStation = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, chainage, _normGap, CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG);
            }
            else
            {
                trafoPoint_OS.dGeomStation = CTrasse.ChanaigeStationToGeomStation(myAchse, myKilometer, chainage, _normGap, CTrasse.CALC_STATION_MODE.PUNKTGENAU);
            }
            // A NaN result, or one that rounds to 8888.8888 at four decimals, returns an empty
            // RoutePoint.
            if ((Double.IsNaN(trafoPoint_OS.dGeomStation)) || (Math.Round(trafoPoint_OS.dGeomStation, 4) == 8888.8888))
            {
                return new RoutePoint();
            }

            #region / *** Entfernung der Punkte von der Trassenachse (Hebewert des vertikalen Alignments) und Berechnung des Richtung vom Trassenanhang ***/

            // The stretch only is refered to axis line
            if (!bGradBezugZuKmtr)
            {
                // Without gradient elements on the chosen line, dElevation stays NaN, which later
                // skips all height corrections.
                if (myAchse.H.Count > 0)
                {
                    if (myAchse.berechneHoeheUndSteigung(trafoPoint_OS.dGeomStation, ref trafoPoint_OS.dElevation, ref trafoPoint_OS.dGradInclination) != RETURNCODE.ALLES_OK)
                    {
                        return new RoutePoint();
                    }
                }
            }
            else
            {
                if (myKilometer.H.Count > 0)
                {
                    // Chainage branch: height and grade come from the chainage line at the input
                    // chainage, not at the converted station.
                    if (myKilometer.berechneHoeheUndSteigung(chainage, ref trafoPoint_OS.dElevation, ref trafoPoint_OS.dGradInclination) != RETURNCODE.ALLES_OK)
                    {
                        return new RoutePoint();
                    }
                }
            }

            // In the chainage-referenced branch, Ueberhoehungswerte and the left and right cant
            // values are read from the chainage line at the chainage value, and the latter
            // overwrite dCrossInclination.
            if (bUeBezugZuKmtr)
            {
                if (myKilometer.U.Count > 0)
                {
                    if (myKilometer.Ueberhoehungswerte(chainage, baseCant, bNegativUeErlaubt, ref trafoPoint_OS.dCrossInclination, ref _gradienteDirektiveLength, ref _gradieneRateLength, ref _dOffsetH) != RETURNCODE.ALLES_OK)
                    {
                        return new RoutePoint();
                    }

                    if (myKilometer.UeberhoehungInStation(chainage, ref trafoPoint_OS.dUeLeft, ref trafoPoint_OS.dUeLeftDist, ref trafoPoint_OS.dUeRight, ref trafoPoint_OS.dUeRightDist, ref trafoPoint_OS.dCrossInclination) != RETURNCODE.ALLES_OK)
                    {
                        return new RoutePoint();
                    }
                }
            }
            else
            {
                // Axis branch: both cant calls use the geometric station. Without cant elements on
                // the chosen line, dCrossInclination and the rail values keep their RoutePoint
                // defaults.
                if (myAchse.U.Count > 0)
                {
                    if (myAchse.Ueberhoehungswerte(trafoPoint_OS.dGeomStation, baseCant, bNegativUeErlaubt, ref trafoPoint_OS.dCrossInclination, ref _gradienteDirektiveLength, ref _gradieneRateLength, ref _dOffsetH) != RETURNCODE.ALLES_OK)
                    {
                        return new RoutePoint();
                    }

                    if (myAchse.UeberhoehungInStation(trafoPoint_OS.dGeomStation, ref trafoPoint_OS.dUeLeft, ref trafoPoint_OS.dUeLeftDist, ref trafoPoint_OS.dUeRight, ref trafoPoint_OS.dUeRightDist, ref trafoPoint_OS.dCrossInclination) != RETURNCODE.ALLES_OK)
                    {
                        return new RoutePoint();
                    }
                }
            }

            // Corrections run only with a known elevation, so a point without gradient also gets
            // no offset change and no grade shift in plan.
            if (!Double.IsNaN(trafoPoint_OS.dElevation))
            {
                if (bBerSenkZurUe)
                {
                    // CCalc.Transform_SH_To_AD is fed the cross inclination and writes _normGap
                    // and _normDirection in place; the grade call below starts from the
                    // _normDirection this leaves.
                    IxmeTix.Berechnung.CCalc.Transform_SH_To_AD(_normGap, _normDirection, trafoPoint_OS.dCrossInclination, 0, ref _normGap, ref _normDirection);
                }
                if (bBerSenkGrad)
                {
                    // The grade call takes the gradient inclination minus pi/2 and writes
                    // _normalAltitude, used for the plan shift, and _normDirection again.
                    IxmeTix.Berechnung.CCalc.Transform_SH_To_AD(0, _normDirection, trafoPoint_OS.dGradInclination - Math.PI / 2, 0, ref _normalAltitude, ref _normDirection);
                }

                if (bBerSenkZurUe)
                {
                    // Adds the cant linearly interpolated at offset 0 between the two rails, minus
                    // the lower rail cant. E.g. left 0 at -0.75 and right 0.15 at 0.75 give
                    // (0*0.75 - 0.15*(-0.75)) / 1.5 = 0.075, minus 0, so 0.075 is added. Equal
                    // rail distances divide by zero.
                    _normDirection = _normDirection + ((trafoPoint_OS.dUeLeft * trafoPoint_OS.dUeRightDist - trafoPoint_OS.dUeRight * trafoPoint_OS.dUeLeftDist) / (trafoPoint_OS.dUeRightDist - trafoPoint_OS.dUeLeftDist)) - (trafoPoint_OS.dUeLeft < trafoPoint_OS.dUeRight ? trafoPoint_OS.dUeLeft : trafoPoint_OS.dUeRight);
                }

                //H-Rektifizierung
                trafoPoint_OS.dElevation = myAchse.AddHebewert(bNegativUeErlaubt, _dOffsetH, trafoPoint_OS.dUeRight, trafoPoint_OS.dUeLeft, trafoPoint_OS.dElevation);

                // AddHebewert has already applied the rectification; the height terms collected in
                // _normDirection are added on top of its result.
                trafoPoint_OS.dElevation = trafoPoint_OS.dElevation + _normDirection;

            }
            #endregion

            #region / *** Ermittlung der Punktkoordinaten in Lage ***/

            // The plan position is computed at the geometric station with _normGap as the offset;
            // the call also fills dTangent and dRadius.
            if (myAchse.berechnePunkt(trafoPoint_OS.dGeomStation, _normGap, position, ref trafoPoint_OS.dTangent, ref trafoPoint_OS.dRadius) != RETURNCODE.ALLES_OK)
            {
                return new RoutePoint();
            }

            trafoPoint_OS.dEast = position.dEast;
            trafoPoint_OS.dNorth = position.dNorth;

            // The grade term shifts the point along the tangent, taken as an azimuth from north:
            // east by its sine and north by its cosine. E.g. tangent 0 and _normalAltitude 0.02
            // move the point 0.02 north.
            if (!Double.IsNaN(trafoPoint_OS.dElevation) && bBerSenkGrad)
            {
                trafoPoint_OS.dEast = trafoPoint_OS.dEast + _normalAltitude * Math.Sin(trafoPoint_OS.dTangent);
                trafoPoint_OS.dNorth = trafoPoint_OS.dNorth + _normalAltitude * Math.Cos(trafoPoint_OS.dTangent);
            }
            // A chainage within 0.000001 of 8888.8888 keeps its stations but gets NaN coordinates
            // and elevation.
            if (chainage >= (8888.8888000 - 0.000001) && chainage <= (8888.8888000 + 0.000001))
            {
                trafoPoint_OS.dEast = Double.NaN;
                trafoPoint_OS.dNorth = Double.NaN;
                trafoPoint_OS.dElevation = Double.NaN;
            }

            #endregion

            return trafoPoint_OS;
        }

        /// <summary>
        /// Calculates the extension value for the given station. Based on an extension list which updates the aktual parameters if riched the correct station. 
        /// </summary>
        /// <param name="NormalGauge">Normal gauge from database</param>
        /// <param name="ReferencePitch">temporary Z → calculated raildistance</param>
        private GaugeExtension GetExtensionProperties(double NormalGauge, double ReferencePitch)
        {
            // Result without expansion: the reference gauge equals NormalGauge and each rail lies
            // half of it from the axis, left negative. E.g. 1.435 gives slope distances of -0.7175
            // and 0.7175, each multiplied by cos(ReferencePitch) for the horizontal distances.
            GaugeExtension extensionValues = new GaugeExtension(NormalGauge, ReferencePitch);
            extensionValues.ReferenceGauge = NormalGauge;
            extensionValues.GaugeExtensionLeft = 0;
            extensionValues.GaugeExtensionRight = 0;
            extensionValues.SlopeDistToAxisLeft = -1 * Math.Abs(NormalGauge) / 2;
            extensionValues.SlopeDistToAxisRight = Math.Abs(NormalGauge) / 2;
            extensionValues.HorDistToAxisLeft = Math.Cos(ReferencePitch) * extensionValues.SlopeDistToAxisLeft;
            extensionValues.HorDistToAxisRight = Math.Cos(ReferencePitch) * extensionValues.SlopeDistToAxisRight;
            return extensionValues;
        }

        /// <summary>
        /// Calculates the extension value for the given station. Based on an extension list which updates the aktual parameters if riched the correct station. 
        /// </summary>
        /// <param name="Station">Station for which the transformation result calculated.</param>
        /// <param name="NormalGauge">Normal gauge from database</param>
        /// <param name="ReferencePitch">temporary Z → calculated raildistance</param>
        /// <param name="RefersToKM">(the existance of the station to extension list) chainage → true; axis line →false</param>
        public GaugeExtension GetExtensionProperties(double Station, double NormalGauge, double ReferencePitch, bool RefersToKM)
        {
            // Adds the interpolated left and right expansion to the gauge and moves each rail
            // outward by its own value. E.g. gauge 1.435 with left 0.005 and right 0.01 gives a
            // reference gauge of 1.45 and slope distances of -0.7225 and 0.7275.
            // GetExtensionValues throws 1007 when the chosen list has fewer than two entries.
            GaugeExtension extensionValues = new GaugeExtension(NormalGauge, ReferencePitch);
            strucGaugeExtensionValues gaugeExtension = GetExtensionValues(Station, RefersToKM);
            extensionValues.ReferenceGauge = NormalGauge + gaugeExtension.ExtensionLeft + gaugeExtension.ExtensionRight;
            extensionValues.GaugeExtensionLeft = gaugeExtension.ExtensionLeft;
            extensionValues.GaugeExtensionRight = gaugeExtension.ExtensionRight;
            extensionValues.SlopeDistToAxisLeft = -1 * Math.Abs(NormalGauge) / 2 - gaugeExtension.ExtensionLeft;
            extensionValues.SlopeDistToAxisRight = Math.Abs(NormalGauge) / 2 + gaugeExtension.ExtensionRight;
            extensionValues.HorDistToAxisLeft = Math.Cos(ReferencePitch) * extensionValues.SlopeDistToAxisLeft;
            extensionValues.HorDistToAxisRight = Math.Cos(ReferencePitch) * extensionValues.SlopeDistToAxisRight;
            return extensionValues;
        }

        /// <summary>
        /// Value holder returned by GetExtensionProperties: the gauge, the expansion per side, and
        /// each rail's signed slope and horizontal distance from the axis, left negative.
        /// </summary>
        public class GaugeExtension
        {
            private double normalGauge;
            private double referenceGauge;
            private double gaugeExtensionLeft;
            private double gaugeExtensionRight;
            private double referencePitch;
            private double horDistToAxisLeft;
            private double horDistToAxisRight;
            private double slopeDistToAxisLeft;
            private double slopeDistToAxisRight;

            public double NormalGauge
            {
                get { return normalGauge; }
                set { normalGauge = value; }
            }
            public double ReferenceGauge
            {
                get { return referenceGauge; }
                set { referenceGauge = value; }
            }
            public double GaugeExtensionLeft
            {
                get { return gaugeExtensionLeft; }
                set { gaugeExtensionLeft = value; }
            }
            public double GaugeExtensionRight
            {
                get { return gaugeExtensionRight; }
                set { gaugeExtensionRight = value; }
            }
            public double ReferencePitch
            {
                get { return referencePitch; }
                set { referencePitch = value; }
            }
            public double HorDistToAxisLeft
            {
                get { return horDistToAxisLeft; }
                set { horDistToAxisLeft = value; }
            }
            public double HorDistToAxisRight
            {
                get { return horDistToAxisRight; }
                set { horDistToAxisRight = value; }
            }
            public double SlopeDistToAxisLeft
            {
                get { return slopeDistToAxisLeft; }
                set { slopeDistToAxisLeft = value; }
            }
            public double SlopeDistToAxisRight
            {
                get { return slopeDistToAxisRight; }
                set { slopeDistToAxisRight = value; }
            }

            /// <summary>
            /// Every derived field starts as NaN, so a value that GetExtensionProperties did not
            /// fill shows as NaN.
            /// </summary>
            public GaugeExtension(double NormalGauge, double ReferencePitch)
            {
                normalGauge = NormalGauge;
                referencePitch = ReferencePitch;
                referenceGauge = Double.NaN;
                gaugeExtensionLeft = Double.NaN;
                gaugeExtensionRight = Double.NaN;
                horDistToAxisLeft = Double.NaN;
                horDistToAxisRight = Double.NaN;
                slopeDistToAxisLeft = Double.NaN;
                slopeDistToAxisRight = Double.NaN;
            }

            public GaugeExtension(double NormalGauge, double ReferencePitch, double ReferenceGauge, double GaugeExtensionLeft, double GaugeExtensionRight, double HorDistToAxisLeft, double HorDistToAxisRight, double SlopeDistToAxisLeft, double SlopeDistToAxisRight)
            {
                normalGauge = NormalGauge;
                referencePitch = ReferencePitch;
                referenceGauge = ReferenceGauge;
                gaugeExtensionLeft = GaugeExtensionLeft;
                gaugeExtensionRight = GaugeExtensionRight;
                horDistToAxisLeft = HorDistToAxisLeft;
                horDistToAxisRight = HorDistToAxisRight;
                slopeDistToAxisLeft = SlopeDistToAxisLeft;
                slopeDistToAxisRight = SlopeDistToAxisRight;
            }
        }

        /// <summary>
        /// One gauge expansion pair at a station, either read from the table or interpolated.
        /// </summary>
        internal struct strucGaugeExtensionValues
        {
            public double Station;
            public double ExtensionLeft;
            public double ExtensionRight;
        }

        #region (strucGaugeExtensionValues)
        /// <summary>
        /// / *** Calculation of the GaugeExtensionValue for the inserted station value ***/
        /// </summary>
        /// <param name="Station">Station for which the extension value calculated.</param>
        /// <param name="RefersToKM">(the existance of the station to extension list) chainage → true; axis line →false</param>
        private strucGaugeExtensionValues GetExtensionValues(double Station, bool RefersToKM)
        {
            // Looks up the gauge expansion at Station in the axis or chainage table, chosen by
            // RefersToKM, interpolating linearly between the entries around it and holding the
            // last entry's values beyond the end.
            int index = -1;
            strucGaugeExtensionValues extensionValues_Start = new strucGaugeExtensionValues();
            extensionValues_Start.Station = Double.NaN;
            extensionValues_Start.ExtensionLeft = Double.NaN;
            extensionValues_Start.ExtensionRight = Double.NaN;
            int index_Second = -1;
            strucGaugeExtensionValues extensionValues_End = new strucGaugeExtensionValues();
            extensionValues_End.Station = Double.NaN;
            extensionValues_End.ExtensionLeft = Double.NaN;
            extensionValues_End.ExtensionRight = Double.NaN;
            strucGaugeExtensionValues extensionValues_Result = new strucGaugeExtensionValues();
            extensionValues_Result.Station = Double.NaN;
            extensionValues_Result.ExtensionLeft = Double.NaN;
            extensionValues_Result.ExtensionRight = Double.NaN;

            List<CTrasse.ELEMENT_AW> aufweitung;
            if (!RefersToKM)
            {
                aufweitung = Achse.A;
            }
            else
            {
                aufweitung = Kilometer.A;
            }
            CTrasse.ELEMENT_AW[] GaugeExtensionList = aufweitung.ToArray();

            // Fewer than two entries raise 1007.
            if (GaugeExtensionList.Length < 2)
            {
                throw new CylenixException("1007", "To less values of gauge expansion available!");
            }

            // get extension value from last one
            for (int i = 0; i < GaugeExtensionList.Length; i++)
            {
                // The scan takes stations as ascending: it stops at the first entry beyond
                // Station, leaving the last entry at or before it as the start. If Station lies
                // before the first entry, index stays -1 and the start values stay NaN, so the
                // interpolation with entry 0 yields NaN.
                if (Station < GaugeExtensionList[i].station)
                {
                    break;
                }
                extensionValues_Start.Station = GaugeExtensionList[i].station;
                extensionValues_Start.ExtensionLeft = GaugeExtensionList[i].Awlinks;
                extensionValues_Start.ExtensionRight = GaugeExtensionList[i].Awrechts;
                index = i;
            }

            // test ob der Abschnitt am Ende der Strecke liegt.
            if (index >= (GaugeExtensionList.Length - 1))
            {
                // At or past the last entry the values are held constant. E.g. with entries at 100
                // and 200 and Station 250, both sides take the values stored at 200.
                extensionValues_Result.Station = Station;
                extensionValues_Result.ExtensionLeft = extensionValues_Start.ExtensionLeft;
                extensionValues_Result.ExtensionRight = extensionValues_Start.ExtensionRight;
                return extensionValues_Result;
            }

            // get extension value from next one
            index_Second = index + 1;
            extensionValues_End.Station = GaugeExtensionList[index_Second].station;
            extensionValues_End.ExtensionLeft = GaugeExtensionList[index_Second].Awlinks;
            extensionValues_End.ExtensionRight = GaugeExtensionList[index_Second].Awrechts;

            extensionValues_Result.Station = Station;
            // E.g. entries (100, left 0, right 0) and (200, left 0.01, right 0.02) give 0.005 and
            // 0.01 at Station 150.
            extensionValues_Result.ExtensionLeft = CalcLinearWarpForGaugeExtension(extensionValues_Start.Station, extensionValues_End.Station, Station, extensionValues_Start.ExtensionLeft, extensionValues_End.ExtensionLeft);
            extensionValues_Result.ExtensionRight = CalcLinearWarpForGaugeExtension(extensionValues_Start.Station, extensionValues_End.Station, Station, extensionValues_Start.ExtensionRight, extensionValues_End.ExtensionRight);

            return extensionValues_Result;
        }
        #endregion

        /// <summary>
        /// The name is empty and TH is zero; the coordinates are copied one to one.
        /// </summary>
        private AIPoint GetAIPointFromCoo3D(CCommon.Coo3D point)
        {
            AIPoint point1 = new AIPoint();
            point1.Name = String.Empty;
            point1.TH = 0d;
            point1.East = point.dEast;
            point1.North = point.dNorth;
            point1.Elevation = point.dHeight;
            return point1;
        }

        /// <summary>
        /// Inverse copy of the coordinates; Name and TH are not carried over.
        /// </summary>
        private CCommon.Coo3D GetCoo3DFromAIPoint(AIPoint point)
        {
            CCommon.Coo3D point1 = new CCommon.Coo3D();
            point1.dEast = point.East;
            point1.dNorth = point.North;
            point1.dHeight = point.Elevation;
            return point1;
        }

        /// <summary>
        /// The side with the higher cant; equal values give DONT_CARE. E.g. left 0.1 and right 0
        /// give LEFT.
        /// </summary>
        private CTrasse.Direction GetSideOfRefCant(double Uelinks, double Uerechts)
        {
            CTrasse.Direction result = CTrasse.Direction.DONT_CARE;
            if (Uelinks > Uerechts)
            {
                result = CTrasse.Direction.LEFT;
            }
            else if (Uelinks < Uerechts)
            {
                result = CTrasse.Direction.RIGHT;
            }
            return result;
        }

        /// <summary>
        /// side is RIGHT when the left cant is higher and LEFT otherwise, equal values included;
        /// the result is +1 when FixedTrolleySide equals that side, else -1. E.g. left 0.1, right 0
        /// and trolley RIGHT give +1, while DONT_CARE always gives -1.
        /// </summary>
        private double GetSignOfRefPitch(double Uelinks, double Uerechts, CTrasse.Direction FixedTrolleySide)
        {
            double result = 1;
            CTrasse.Direction side = CTrasse.Direction.LEFT;
            if (Uelinks > Uerechts)
            {
                side = CTrasse.Direction.RIGHT;
            }
            if (FixedTrolleySide == side)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Scalar product of two 3-vectors; e.g. (1, 2, 3) and (4, 5, 6) give 32.
        /// </summary>
        private double DotProduct(double x1, double x2, double x3, double y1, double y2, double y3)
        {
            return ((x1 * y1) + (x2 * y2) + (x3 * y3));
        }
    }
}
