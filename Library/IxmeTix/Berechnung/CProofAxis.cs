using System;
using System.Collections.Generic;
using System.Linq;
using static IxmeTix.CCommon;

namespace IxmeTix.Berechnung
{
    public class CProofAxis
    {
        public enum GeometryElement : int
        {
            Axis,
            KilometrAxis,
            Gradient,
            SuperElevation,
            NominalProfile,
            BlockJointIndex,
            Unspecified
        }
        private struct structErrorOccured
        {
            public GeometryElement Geometrie;
            public int ElementIndex;
            public double Error;
        }
        #region Geometrievektoren
        CTrasse trasse;     //Trassenvektor für die Trassierungsdaten q1, q2
        CTrasse kilometrierungslinie;
        #endregion
        #region Hilfsgrößen
        /// <summary>
        /// The offset must stay small against Tolerance, so that stepping back from the element end
        /// does not itself register as a gap.
        /// </summary>
        private const double Divisor = 1e-07; // Hilfsgröße zur Differenzierung für Krümmung und Überhöung
        private double tolerance; // Grenzwert für die Stationskontrolle
        private double angleTolerance; //Grenzwert für Richtungsverschwenkungen
        private double minimalElementLength; //Korrekur zur Gradlinielänge punktgenau K[i+1].Station - (K[i].Station + K[i].Länge)
        private bool gradBezugZuKmtr; //false->bezug zur Achse, true->Bezug zu Kilometerung
        private bool berSenkGrad; //false->berechne fehlende Stationswerte der Gradiente aus Achse,true-> berechne fehlende Stationswerte der Gradiente aus Kilometer
        private bool ueBezugZuKmtr; //false->bezug zur Achse, true->Bezug zu Kilometerung
        private bool gaugeExpanZuKmtr; //false->bezug zur Achse, true->Bezug zu Kilometerung
        private bool berSenkZurUe; //false->berechne fehlende Stationswerte der Überhöung aus Achse,true-> berechne fehlende Stationswerte der Überhöung aus Kilometer
        #endregion
        List<LinescissorsParameters> listOfLinescissors;
        List<KilometerBranchParameters> listOfKilometerBranch;
        List<DirectionKinkParameters> listOfDirectionKink;
        List<ShortElementsParameters> listOfShortElements;
        #region Ereignisse
        // Eventhandling für Linesprünge in der Überhöung
        public delegate void GotLinescissorsHandler(List<LinescissorsParameters> ListOfLinescissors);
        public event GotLinescissorsHandler GotLinescissors;
        // Eventhandling für Längenfehler in der Kilometrierungslinie im Vergleich zu anndern Elementen
        public delegate void GotKilometerBranchHandler(List<KilometerBranchParameters> ListOfKilometerBranch);
        public event GotKilometerBranchHandler GotKilometerBranches;
        // Eventhandling für Richtungsfehler der Kilometrierungslinie im Vergleich zu anndern Elementen
        public delegate void GotDirectionKinkHandler(List<DirectionKinkParameters> ListOFKinkParameters);
        public event GotDirectionKinkHandler GotDirectionKink;
        // Eventhandling für kurze Elemente
        public delegate void GotShortElementsHandler(List<ShortElementsParameters> ListOfShortElementsParameters);
        public event GotShortElementsHandler GotShortElements;
        #endregion
        #region Eigenschaften
        /// <summary>
        ///  Gibt die Trasse zurück oder legt sie fest.
        /// </summary>
        public CTrasse Trasse
        {
            get
            {
                return trasse;
            }
            set
            {
                trasse = value;
            }
        }
        /// <summary>
        /// Gibt die Kilometrierungslinie zurück oder legt sie fest.
        /// </summary>
        public CTrasse Kilometrierungslinie
        {
            get
            {
                return kilometrierungslinie;
            }
            set
            {
                kilometrierungslinie = value;
            }
        }
        /// <summary>
        ///  Gibt die akzeptierte Toleranz des Rechenkerns bezüglich der numerischen Abbruchkriterien zurück oder legt sie fest.
        /// </summary>
        public double Tolerance
        {
            get
            {
                return tolerance;
            }
            set
            {
                tolerance = value;
            }
        }
        /// <summary>
        ///  Gibt die akzptierte Toleranz des Rechenkerns bezüglich numerischen Abbruchkriterien zurück oder legt sie fest.
        /// </summary>
        public double AngleTolerance
        {
            get
            {
                return angleTolerance;
            }
            set
            {
                angleTolerance = value;
            }
        }
        /// <summary>
        /// Gibt die Länge der kleinsten zu akzeptierenden Gradlinie zurück oder legt sie fest.
        /// </summary>
        public double MinimalElementLength
        {
            get
            {
                return minimalElementLength;
            }
            set
            {
                minimalElementLength = value;
            }
        }
        /// <summary>
        /// Gibt an ob im variables Befahrbarkeitsprofil die Achse oder die Kilometrierung als Bezugslinie dient,
        /// und somit festlegt bezüglich welcher Geraden die Profilwerte angesetzt werden. 
        /// </summary>
        public bool IndBerKmtr
        {
            get
            {
                return indBerKmtr;
            }
            set
            {
                indBerKmtr = value;
            }
        }
        /// <summary>
        /// This flag defaults to true, while every other reference flag defaults to false.
        /// </summary>
        private bool indBerKmtr=true; //false->berechne bezogen auf Achse,true->berechne bezogen auf Kilometrierung
        /// <summary>
        /// Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.
        /// </summary>
        public bool GradBezugZuKmtr
        {
            get
            {
                return gradBezugZuKmtr;
            }
            set
            {
                gradBezugZuKmtr = value;
            }
        }
        /// <summary>
        /// Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.
        /// </summary>
        public bool BerSenkGrad
        {
            get
            {
                return berSenkGrad;
            }
            set
            {
                berSenkGrad = value;
            }
        }
        /// <summary>
        /// Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.
        /// </summary>
        public bool UeBezugZuKmtr
        {
            get
            {
                return ueBezugZuKmtr;
            }
            set
            {
                ueBezugZuKmtr = value;
            }
        }
        /// <summary>
        /// Gibt an ob sich die Spurerweiterung an der Kilometrierung oder an der Achse orientiert.
        /// </summary>
        public bool GaugeExpanZuKmtr
        {
            get
            {
                return gaugeExpanZuKmtr;
            }
            set
            {
                gaugeExpanZuKmtr = value;
            }
        }
        /// <summary>
        /// Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.
        /// </summary>
        public bool BerSenkZurUe
        {
            get
            {
                return berSenkZurUe;
            }
            set
            {
                berSenkZurUe = value;
            }
        }
        /// <summary>
        /// Enthällt eine Liste mit gefundenen Linienabsprüngen in der Überhöungslinie im Koordinatensystem der Trassierung
        /// </summary>
        List<LinescissorsParameters> ListOfLinescissors1
        {
            set
            {
                // Any exception thrown during this assignment or by the event handlers is
                // swallowed here. The three other result setters do not catch, so their exceptions
                // reach the caller.
                try
                {
                    listOfLinescissors = value;
                    if (listOfLinescissors.Count > 0)
                    {
                        GotLinescissors(listOfLinescissors);
                    }
                }
                catch
                {
                }
            }

        }
        /// <summary>
        /// Gibt den Wert der Liste mit gefundenen Linienabsprüngen in der Überhöungslinie im Koordinatensystem der Trassierung zurück.
        /// </summary>
        public List<LinescissorsParameters> ListOfLinescissors
        {
            get
            {
                return listOfLinescissors;
            }
        }
        /// <summary>
        /// Enthällt eine Liste mit gefundenen Kilometerbranches im Koordinatensystem der Trassierung
        /// </summary>
        List<KilometerBranchParameters> ListOfKilometerBranch1
        {
            get
            {
                return listOfKilometerBranch;
            }
            set
            {
                    listOfKilometerBranch = value;
                    // The event fires only for a non-empty list; an empty result still replaces
                    // the previous findings.
                    if (listOfKilometerBranch.Count > 0 && GotKilometerBranches != null)
                    {
                        GotKilometerBranches(listOfKilometerBranch);
                    }
            }

        }
        /// <summary>
        /// Gibt den Wert der gefundenen Kilometerbranche zurück
        /// </summary>
        List<KilometerBranchParameters> ListOfKilometerBranch
        {
            get
            {
                return ListOfKilometerBranch1;
            }
        }
        /// <summary>
        /// Enthällt eine Liste mit gefundenen scharfen Knicken im Koordinatensystem der Trassierung
        /// </summary>
        List<DirectionKinkParameters> ListOfDirectionKink1
        {
            get
            {
                return listOfDirectionKink;
            }
            set
            {
                    listOfDirectionKink = value;
                    if (listOfDirectionKink.Count > 0 && GotDirectionKink != null)
                    {
                        GotDirectionKink(listOfDirectionKink);
                    }
            }

        }

        public List<DirectionKinkParameters> ListOfDirectionKink
        {
            get
            {
                return ListOfDirectionKink1;
            }
        }
        /// <summary>
        /// Enthällt eine Liste mit gefundenen kurzen Elementen
        /// </summary>
        List<ShortElementsParameters> ListOfShortElements1
        {
            get
            {
                return listOfShortElements;
            }
            set
            {
                    listOfShortElements = value;
                    if (listOfShortElements.Count > 0 && GotShortElements != null)
                    {
                        GotShortElements(listOfShortElements);
                    }
            }

        }
        /// <summary>
        /// Gibt den Wert mit gefundenen kurzen Elementen zurück
        /// </summary>
        public List<ShortElementsParameters> ListOfShortElements
        {
            get
            {
                return ListOfShortElements1;
            }
        }
        #endregion
        #region Standartkonstruktoren
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird auf 0.0005m sowie AngleTolerance auf 1.5708e-06rad gesetzt.
        /// </summary>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        public CProofAxis(CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            // The default tolerance of 0.0005 is in metres, and the default angle tolerance of
            // 1.5708e-06 is in radians.
            this.tolerance = 0.0005;
            this.angleTolerance = 1.5708e-06;
            this.MinimalElementLength = 0.0001;
            listOfLinescissors = new List<LinescissorsParameters>();
        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird mit <paramref name="Tolerance"/> und die AngleTolerance mit <paramref name="AngleTolerance"/> belegt.
        /// </summary>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen.</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen.</param>
        public CProofAxis(CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance)
        {
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            this.tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = 0.0001;
            listOfLinescissors = new List<LinescissorsParameters>();

        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird mit <paramref name="Tolerance"/> und die AngleTolerance mit <paramref name="AngleTolerance"/>
        /// sowie MinimalElementLength mit <paramref name="MinimalElementLength"/> belegt.
        /// </summary>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen.</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen.</param>
        /// <param name="MinimalElementLength">Minimale akzeptierte Elementgröße</param>
        public CProofAxis(CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance, double MinimalElementLength)
        {
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            this.tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = MinimalElementLength;
            listOfLinescissors = new List<LinescissorsParameters>();
        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird auf 0.0005m sowie AngleTolerance auf 1.5708e-06rad gesetzt.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im variables Befahrbarkeitsprofil die Achse oder die Kilometrierung als Bezugslinie dient,und somit festlegt bezüglich welcher Geraden die Profilwerte angesetzt werden. </param>
        /// <param name="GradBezugZuKmtr"> Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        public CProofAxis(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            this.IndBerKmtr = IndBerKmtr;
            this.GradBezugZuKmtr = GradBezugZuKmtr;
            this.BerSenkGrad = BerSenkGrad;
            this.UeBezugZuKmtr = UeBezugZuKmtr;
            this.BerSenkZurUe = BerSenkZurUe;
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            this.tolerance = 0.0005;
            this.angleTolerance = 1.5708e-06;
            this.MinimalElementLength = 0.0001;
            listOfLinescissors = new List<LinescissorsParameters>();
        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird mit <paramref name="Tolerance"/> und die AngleTolerance mit <paramref name="AngleTolerance"/> belegt.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im variables Befahrbarkeitsprofil die Achse oder die Kilometrierung als Bezugslinie dient,und somit festlegt bezüglich welcher Geraden die Profilwerte angesetzt werden. </param>
        /// <param name="GradBezugZuKmtr"> Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen.</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen.</param>
        public CProofAxis(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance)
        {
            this.IndBerKmtr = IndBerKmtr;
            this.GradBezugZuKmtr = GradBezugZuKmtr;
            this.BerSenkGrad = BerSenkGrad;
            this.UeBezugZuKmtr = UeBezugZuKmtr;
            this.BerSenkZurUe = BerSenkZurUe;
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            this.tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = 0.0001;
            listOfLinescissors = new List<LinescissorsParameters>();

        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird mit <paramref name="Tolerance"/>, die AngleTolerance mit <paramref name="AngleTolerance"/>
        /// , MinimalElementLength mit <paramref name="MinimalElementLength"/> belegt.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im variables Befahrbarkeitsprofil die Achse oder die Kilometrierung als Bezugslinie dient,und somit festlegt bezüglich welcher Geraden die Profilwerte angesetzt werden. </param>
        /// <param name="GradBezugZuKmtr"> Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen.</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen.</param>
        /// <param name="MinimalElementLength">Minimale akzeptierte Elementgröße</param>
        public CProofAxis(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance, double MinimalElementLength)
        {
            this.IndBerKmtr = IndBerKmtr;
            this.GradBezugZuKmtr = GradBezugZuKmtr;
            this.BerSenkGrad = BerSenkGrad;
            this.UeBezugZuKmtr = UeBezugZuKmtr;
            this.BerSenkZurUe = BerSenkZurUe;
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            this.tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = MinimalElementLength;
            listOfLinescissors = new List<LinescissorsParameters>();
        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird auf 0.0005m sowie AngleTolerance auf 1.5708e-06rad gesetzt.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im variables Befahrbarkeitsprofil die Achse oder die Kilometrierung als Bezugslinie dient,und somit festlegt bezüglich welcher Geraden die Profilwerte angesetzt werden. </param>
        /// <param name="GradBezugZuKmtr"> Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="GaugeExpanZuKmtr">Gibt an ob sich die Spurerweiterung an der Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        public CProofAxis(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe,bool GaugeExpanZuKmtr, CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            this.IndBerKmtr = IndBerKmtr;
            this.GradBezugZuKmtr = GradBezugZuKmtr;
            this.BerSenkGrad = BerSenkGrad;
            this.UeBezugZuKmtr = UeBezugZuKmtr;
            this.BerSenkZurUe = BerSenkZurUe;
            this.GaugeExpanZuKmtr = GaugeExpanZuKmtr;
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            this.tolerance = 0.0005;
            this.angleTolerance = 1.5708e-06;
            this.MinimalElementLength = 0.0001;
            listOfLinescissors = new List<LinescissorsParameters>();
        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird mit <paramref name="Tolerance"/> und die AngleTolerance mit <paramref name="AngleTolerance"/> belegt.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im variables Befahrbarkeitsprofil die Achse oder die Kilometrierung als Bezugslinie dient,und somit festlegt bezüglich welcher Geraden die Profilwerte angesetzt werden. </param>
        /// <param name="GradBezugZuKmtr"> Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="GaugeExpanZuKmtr">Gibt an ob sich die Spurerweiterung an der Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen.</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen.</param>
        public CProofAxis(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool GaugeExpanZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance)
        {
            this.IndBerKmtr = IndBerKmtr;
            this.GradBezugZuKmtr = GradBezugZuKmtr;
            this.BerSenkGrad = BerSenkGrad;
            this.UeBezugZuKmtr = UeBezugZuKmtr;
            this.BerSenkZurUe = BerSenkZurUe;
            this.GaugeExpanZuKmtr = GaugeExpanZuKmtr;
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            // Note that the order of GaugeExpanZuKmtr and BerSenkZurUe in its parameter list
            // differs from the overload with eight parameters.
            this.tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = 0.0001;
            listOfLinescissors = new List<LinescissorsParameters>();

        }
        /// <summary>
        /// Erstellt ein neues Objekt mit <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> als Trasse
        /// und Kilometerlinie. Die Tolerance wird mit <paramref name="Tolerance"/>, die AngleTolerance mit <paramref name="AngleTolerance"/>
        /// , MinimalElementLength mit <paramref name="MinimalElementLength"/> belegt.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im variables Befahrbarkeitsprofil die Achse oder die Kilometrierung als Bezugslinie dient,und somit festlegt bezüglich welcher Geraden die Profilwerte angesetzt werden. </param>
        /// <param name="GradBezugZuKmtr"> Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="GaugeExpanZuKmtr">Gibt an ob sich die Spurerweiterung an der Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Trasse für Prüfung</param>
        /// <param name="KilometerLine">Kilometrierungslinie für Prüfung</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen.</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen.</param>
        /// <param name="MinimalElementLength">Minimale akzeptierte Elementgröße</param>
        public CProofAxis(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool GaugeExpanZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance, double MinimalElementLength)
        {
            this.IndBerKmtr = IndBerKmtr;
            this.GradBezugZuKmtr = GradBezugZuKmtr;
            this.BerSenkGrad = BerSenkGrad;
            this.UeBezugZuKmtr = UeBezugZuKmtr;
            this.BerSenkZurUe = BerSenkZurUe;
            this.GaugeExpanZuKmtr = GaugeExpanZuKmtr;
            this.trasse = UsedTrasse;
            this.kilometrierungslinie = KilometerLine;
            this.tolerance = Tolerance;
            this.AngleTolerance = AngleTolerance;
            this.MinimalElementLength = MinimalElementLength;
            listOfLinescissors = new List<LinescissorsParameters>();

        }
        public CProofAxis()
        {
            this.trasse = null;
            this.kilometrierungslinie = null;
            this.tolerance = 0.0005;
            this.angleTolerance = 1.5708e-06;
            this.MinimalElementLength = 0.0001;
            listOfLinescissors = new List<LinescissorsParameters>();

        }
        #endregion
        #region Überprüfungsfunktionen
        /// <summary>
        /// Prüft die Strukturen der <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> auf inkorrekte Abfolge der Elemente
        /// </summary>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        /// <param name="KilometerLine">Zu prüfende Kilometrierungslinie</param>
        public void RootTest(CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                this.trasse = UsedTrasse;
                this.kilometrierungslinie = KilometerLine;
                RootTest();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
            
        }

        /// <summary>
        /// Prüft die Strukturen der <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> auf inkorrekte Abfolge der Elemente
        /// und der Tolerance.
        /// </summary>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        /// <param name="KilometerLine">Zu prüfende Kilometrierungslinie</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen</param>
        public void RootTest(CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance)
        {
            try
            {
                this.trasse = UsedTrasse;
                this.kilometrierungslinie = KilometerLine;
                this.tolerance = Tolerance;
                this.AngleTolerance = AngleTolerance;
                RootTest();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
          
        }
        /// <summary>
        /// Prüft die Strukturen der <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> auf inkorrekte Abfolge der Elemente
        /// und der Tolerance.
        /// </summary>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        /// <param name="KilometerLine">Zu prüfende Kilometrierungslinie</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen</param>
        /// <param name="MinimalElementLenth">Minimale akzeptierte Elementgröße</param>
        public void RootTest(CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance,double MinimalElementLenth)
        {
            try
            {
                this.trasse = UsedTrasse;
                this.kilometrierungslinie = KilometerLine;
                this.tolerance = Tolerance;
                this.AngleTolerance = AngleTolerance;
                this.MinimalElementLength = MinimalElementLenth;
                RootTest();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
           
        }
        /// <summary>
        /// Prüft die Strukturen der <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> auf inkorrekte Abfolge der Elemente
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im Variablen Befahrbarkeitsprofil mit der Achse oder mit der Kilometrierungslinie gerechnet werden soll.</param>
        /// <param name="GradBezugZuKmtr">Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        /// <param name="KilometerLine">Zu prüfende Kilometrierungslinie</param>
        public void RootTest(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                this.IndBerKmtr = IndBerKmtr;
                this.GradBezugZuKmtr = GradBezugZuKmtr;
                this.BerSenkGrad = BerSenkGrad;
                this.UeBezugZuKmtr = UeBezugZuKmtr;
                this.BerSenkZurUe = BerSenkZurUe;
                this.trasse = UsedTrasse;
                this.kilometrierungslinie = KilometerLine;
                RootTest();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
            
        }
        /// <summary>
        /// Prüft die Strukturen der <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> auf inkorrekte Abfolge der Elemente
        /// und der Tolerance.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im Variablen Befahrbarkeitsprofil mit der Achse oder mit der Kilometrierungslinie gerechnet werden soll.</param>
        /// <param name="GradBezugZuKmtr">Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        /// <param name="KilometerLine">Zu prüfende Kilometrierungslinie</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen</param>
        public void RootTest(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance)
        {
            try
            {
                this.IndBerKmtr = IndBerKmtr;
                this.GradBezugZuKmtr = GradBezugZuKmtr;
                this.BerSenkGrad = BerSenkGrad;
                this.UeBezugZuKmtr = UeBezugZuKmtr;
                this.BerSenkZurUe = BerSenkZurUe;
                this.trasse = UsedTrasse;
                this.kilometrierungslinie = KilometerLine;
                this.tolerance = Tolerance;
                this.AngleTolerance = AngleTolerance;
                RootTest();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
            
        }
        /// <summary>
        /// Prüft die Strukturen der <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> auf inkorrekte Abfolge der Elemente
        /// und der Tolerance.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im Variablen Befahrbarkeitsprofil mit der Achse oder mit der Kilometrierungslinie gerechnet werden soll.</param>
        /// <param name="GradBezugZuKmtr">Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        /// <param name="KilometerLine">Zu prüfende Kilometrierungslinie</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen</param>
        /// <param name="MinimalElementLength">Minimale akzeptierte Elementgröße</param>
        public void RootTest(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance, double MinimalElementLength)
        {
            try
            {
                this.IndBerKmtr = IndBerKmtr;
                this.GradBezugZuKmtr = GradBezugZuKmtr;
                this.BerSenkGrad = BerSenkGrad;
                this.UeBezugZuKmtr = UeBezugZuKmtr;
                this.BerSenkZurUe = BerSenkZurUe;
                this.trasse = UsedTrasse;
                this.kilometrierungslinie = KilometerLine;
                this.tolerance = Tolerance;
                this.AngleTolerance = AngleTolerance;
                this.MinimalElementLength = MinimalElementLength;
                RootTest();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
           
        }
        /// <summary>
        /// Prüft die Strukturen der <paramref name="UsedTrasse"/> und <paramref name="KilometerLine"/> auf inkorrekte Abfolge der Elemente
        /// und der Tolerance.
        /// </summary>
        /// <param name="IndBerKmtr">Gibt an ob im Variablen Befahrbarkeitsprofil mit der Achse oder mit der Kilometrierungslinie gerechnet werden soll.</param>
        /// <param name="GradBezugZuKmtr">Gibt an ob sich die Gradlinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkGrad">Gibt an, ob die Gradlinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UeBezugZuKmtr">Gibt an ob sich die Überhöungslinie am Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="GaugeExpanZuKmtr">Gibt an ob sich die Spurerweiterung an der Kilometrierung oder an der Achse orientiert.</param>
        /// <param name="BerSenkZurUe">Gibt an, ob die Überhöungslinie bezüglich Kilometrierung berechnet wurde und somit Stationswerte fehlen wenn Bezug zur Achse hergestellt wird.</param>
        /// <param name="UsedTrasse">Zu prüfende Trasse</param>
        /// <param name="KilometerLine">Zu prüfende Kilometrierungslinie</param>
        /// <param name="Tolerance">Kleinste zu akzeptierende Distanz zwischen 2 aufeinantreffenden Elementen</param>
        /// <param name="AngleTolerance">Kleinster zu akzeptierender Winkelunterschied zwischen 2 aufeinantreffenden Gradientenelementen</param>
        /// <param name="MinimalElementLength">Minimale akzeptierte Elementgröße</param>
        public void RootTest(bool IndBerKmtr, bool GradBezugZuKmtr, bool BerSenkGrad, bool UeBezugZuKmtr, bool GaugeExpanZuKmtr, bool BerSenkZurUe, CTrasse UsedTrasse, CTrasse KilometerLine, double Tolerance, double AngleTolerance, double MinimalElementLength)
        {
            try
            {
                this.IndBerKmtr = IndBerKmtr;
                this.GradBezugZuKmtr = GradBezugZuKmtr;
                this.BerSenkGrad = BerSenkGrad;
                this.UeBezugZuKmtr = UeBezugZuKmtr;
                this.BerSenkZurUe = BerSenkZurUe;
                this.GaugeExpanZuKmtr = GaugeExpanZuKmtr;
                this.trasse = UsedTrasse;
                this.kilometrierungslinie = KilometerLine;
                this.tolerance = Tolerance;
                this.AngleTolerance = AngleTolerance;
                this.MinimalElementLength = MinimalElementLength;
                RootTest();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
           
        }
        /// <summary>
        /// Prüft die Strukturen der Variablen auf richtige Abfolge der Werte sowie die Trassenstetigkeiten.
        /// </summary>
        /// <exception cref="CCommon.ProofeAxisException">Hier treten Elementfehler auf</exception> 
        public void RootTest()
        {
            // The order matters: axis continuity and range checks throw on the first fault and
            // stop the run, while the four later checks collect their findings into lists and
            // report them through events.
            try
            {
                ReCalculateAxis();
                CheckCommonAreas();
                CheckForLinescissors();
                CheckForKilometerBranch();
                CheckForDirectionKink();
                CheckForShortElements();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }

        /// <summary>
        /// A list that is null passes these checks; only a present list with too few elements
        /// throws. The axis and chainage line need at least two elements, because continuity
        /// compares pairs.
        /// </summary>
        private void CheckAllElementsAvailable()
        {
            if(trasse != null)
            {
                if(trasse.K != null && trasse.K.Count< 2)
                {
                    throw new ProofeAxisException("Not enough elements in axis file available", "20080708001", GeometryElement.Unspecified, -1);
                }
                // Gradient, cant and gauge expansion are required only on the line that each one
                // refers to, as selected by its flag.
                if(gradBezugZuKmtr == false)
                {
                    if (trasse.H != null && trasse.H.Count < 1)
                    {
                        throw new ProofeAxisException("Not enough elements in gradient file available", "20080708002", GeometryElement.Unspecified, -1);
                    }
                }
                if(ueBezugZuKmtr == false)
                {
                    if (trasse.U != null && trasse.U.Count < 1)
                    {
                        throw new ProofeAxisException("Not enough elements in cant file available", "20080708003", GeometryElement.Unspecified, -1);
                    }
                }
                if (gaugeExpanZuKmtr == false)
                {
                    if (trasse.A!=null && trasse.A.Count < 1)
                    {
                        throw new ProofeAxisException("Not enough elements in gauge expansion file available", "20080801001", GeometryElement.Unspecified, -1);
                    }
                }
            }
            if (kilometrierungslinie != null)
            {
                if (kilometrierungslinie.K != null && kilometrierungslinie.K.Count < 2)
                {
                    throw new ProofeAxisException("Not enough elements in chainage file available", "20080708004", GeometryElement.Unspecified, -1);
                }
                if (gradBezugZuKmtr == true)
                {
                    if (kilometrierungslinie.H != null && kilometrierungslinie.H.Count < 1)
                    {
                        throw new ProofeAxisException("Not enough elements in gradient file available", "20080708002", GeometryElement.Unspecified, -1);
                    }
                }
                if (ueBezugZuKmtr == true)
                {
                    if (kilometrierungslinie.U != null && kilometrierungslinie.U.Count < 1)
                    {
                        throw new ProofeAxisException("Not enough elements in cant file available", "20080708003", GeometryElement.Unspecified, -1);
                    }
                }
                if (gaugeExpanZuKmtr == true)
                {
                    if (kilometrierungslinie.A != null && kilometrierungslinie.A.Count < 1)
                    {
                        throw new ProofeAxisException("Not enough elements in gauge expansion file available", "20080801001", GeometryElement.Unspecified, -1);
                    }
                }
            }
            
        }

        public void ReCalculateAxis(CTrasse Trasse)
        {
            this.Trasse = Trasse;
            try
            {
                ReCalculateAxis();
            }
            catch(ProofeAxisException pae)
            {
                throw pae;
            }
        }
        public void ReCalculateAxis(CTrasse Trasse, double Tolerance)
        {
            this.Trasse = Trasse;
            this.Tolerance = Tolerance;
            try
            {
                ReCalculateAxis();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }
        /// <summary>
        /// Testet die Trasse auf Relationstreue
        /// </summary>
        /// <exception cref="CCommon.ProofeAxisException">Hier treten Elementfehler auf</exception> 
        public void ReCalculateAxis()
        {
            // Both lines and a defined tolerance are required before any geometry is read; each
            // missing part throws its own error code, with the element index set to -1.
            if (this.Trasse == null)
            {
                throw new ProofeAxisException("No root available", "20070819999", GeometryElement.Unspecified, -1);

            }
            if (this.Kilometrierungslinie == null)
            {
                throw new ProofeAxisException("No kilometer root available", "20070819998", GeometryElement.Unspecified, -1);

            }
            if (double.IsNaN(this.Tolerance) == true)
            {
                throw new ProofeAxisException("No Tolerance defined", "20070819997", GeometryElement.Unspecified, -1);

            }
            Coo3D pZielKoo = new Coo3D();
            Coo3D pStartKoo = new Coo3D();
            double gons = double.NaN;
            bool axis = false;
            // Only the horizontal elements in K are checked for gaps here; gradient elements are
            // not examined in this method.
            if (Trasse.K.Count > 0)
            {
                axis = true;
            }
            if (Trasse.H.Count > 0)
            {
            }
            try
            {
                if (axis == true)
                {
                    // The loop stops at Count-1 because each step compares element i with element
                    // i+1. With fewer than two axis elements, no join is checked.
                    for (int i = 0; i < Trasse.K.Count-1; i++)
                    {
                        double tAct = 0.0;

                        // Element i+1 in zero-based order is reported as i+2, so the number in the
                        // message counts elements from one.
                        int Index2 = i + 2;

                         // The end point is computed Divisor before the true end of element i, so
                         // the point still lies on element i and is not taken from element i+1. It
                         // is then compared with the stored start of element i+1.
                         Trasse.berechneKleinpunkt(i, Trasse.K[i].laenge - CProofAxis.Divisor, pZielKoo, ref gons, ref tAct);
                        pStartKoo = Trasse.K[i + 1].pStart;
                        // Absolute coordinate values are compared, so a gap shows up as a
                        // difference of magnitudes. For example, an end east of 4500.0003 against
                        // a start east of 4500.0000 gives 0.0003, which is within the default
                        // 0.0005.
                        double DetaEast = Math.Abs(pZielKoo.dEast) - Math.Abs(pStartKoo.dEast);
                        double DeltaNorth = Math.Abs(pZielKoo.dNorth) - Math.Abs(pStartKoo.dNorth);
                        // Math.Abs on the tolerance makes a negative Tolerance behave the same as
                        // its positive value. The range and gap checks do the same.
                        if (Math.Abs(DetaEast) > Math.Abs( this.Tolerance))
                        {
                            throw new ProofeAxisException("Error in Eastvalue of Element " + Index2.ToString() + " in Axis",
                                "20070819001",
                                GeometryElement.Axis,
                                (i + 2));
                        }
                        else if (Math.Abs(DeltaNorth) > Math.Abs(this.Tolerance))
                        {
                            throw new ProofeAxisException("Error in Northvalue of Element " + Index2.ToString() + " in Axis",
                                "20070819002",
                                GeometryElement.Axis,
                                (i + 2));
                        }

                    }
                }
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }

        }
        /// <summary>
        /// Testet die Kilometerlinie auf Korrektheit
        /// </summary>
        /// <exception cref="CCommon.ProofeAxisException">Hier treten Elementfehler auf</exception> 
        public void CheckCommonAreas(CTrasse UsedTrasse)
        {
            try
            {
                // With a single line, the same object serves as both axis and chainage line, so
                // all comparisons run against itself.
                trasse = UsedTrasse;
                kilometrierungslinie = UsedTrasse;
                CheckCommonAreas();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
           
        }
        public void CheckCommonAreas(CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                trasse = UsedTrasse;
                kilometrierungslinie = KilometerLine;
                CheckCommonAreas();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
           
        }
        public void CheckCommonAreas(bool GradBezugZuKmtr, bool UeBezugZuKmtr, CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                this.GradBezugZuKmtr = GradBezugZuKmtr;
                this.UeBezugZuKmtr = UeBezugZuKmtr;
                trasse = UsedTrasse;
                kilometrierungslinie = KilometerLine;
                CheckCommonAreas();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
          
        }
        public void CheckCommonAreas(bool GradBezugZuKmtr, bool UeBezugZuKmtr,bool GaugeExpanZuKmtr, CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                this.GradBezugZuKmtr = GradBezugZuKmtr;
                this.UeBezugZuKmtr = UeBezugZuKmtr;
                this.GaugeExpanZuKmtr = GaugeExpanZuKmtr;
                trasse = UsedTrasse;
                kilometrierungslinie = KilometerLine;
                CheckCommonAreas();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
          
        }

        public void CheckCommonAreas()
        {
            try
            {
                AxisMaxParameters axisParameters = GetMaxParameters();
                if (gradBezugZuKmtr == false)
                {
                    // The gradient must start no more than Tolerance after the first axis station.
                    // For example, with BeginAxis 100.0 and Tolerance 0.0005, a BeginGradient of
                    // 100.0 or 100.0004 passes, but 100.001 throws.
                    if (axisParameters.BeginGradient > axisParameters.BeginAxis + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Gradient out of range",
                            "200708004",
                            GeometryElement.Unspecified,
                            -1);
                    }
                    else if (axisParameters.EndGradient > axisParameters.EndAxis + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Gradient out of range",
                            "200708004",
                            GeometryElement.Unspecified,
                            -1);
                    }
                }
                else
                {
                    // With gradBezugZuKmtr set, the same margins apply against the first and last
                    // station of the chainage line instead of the axis.
                    if (axisParameters.BeginGradient > axisParameters.BeginChainage + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Gradient out of range",
                            "200708004",
                            GeometryElement.Unspecified,
                            -1);
                    }
                    else if (axisParameters.EndGradient > axisParameters.EndChaninage + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Gradient out of range",
                            "200708004",
                            GeometryElement.Unspecified,
                            -1);
                    }
                }
                if (ueBezugZuKmtr == false)
                {
                    // Cant follows the same rule as the gradient: it must begin no more than
                    // Tolerance after the start of its reference line and end no more than
                    // Tolerance after its end.
                    if (axisParameters.BeginSuperElevation > axisParameters.BeginAxis + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Superelevation out of range",
                            "200708005",
                            GeometryElement.Unspecified,
                            -1);
                    }
                    else if (axisParameters.EndSuperElevation > axisParameters.EndAxis + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Superelevation out of range",
                            "200708005",
                            GeometryElement.Unspecified,
                            -1);
                    }
                }
                else
                {
                    if (axisParameters.BeginSuperElevation > axisParameters.BeginChainage + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Superelevation out of range",
                            "200708005",
                            GeometryElement.Unspecified,
                            -1);
                    }
                    else if (axisParameters.EndSuperElevation > axisParameters.EndChaninage + Math.Abs(this.Tolerance))
                    {
                        throw new ProofeAxisException("Superelevation out of range",
                            "200708005",
                            GeometryElement.Unspecified,
                            -1);
                    }
                }
                // Gauge expansion is checked only when both of its range values are present; it
                // uses the same margins as gradient and cant, against the axis or the chainage
                // line depending on gaugeExpanZuKmtr.
                if (!double.IsNaN(axisParameters.BeginGaugeExpansion) && !double.IsNaN(axisParameters.EndGaugeExpansion))
                {
                    if (gaugeExpanZuKmtr == false)
                    {
                        if (axisParameters.BeginGaugeExpansion > axisParameters.BeginAxis + Math.Abs(this.Tolerance))
                        {
                            throw new ProofeAxisException("Gauge expansion out of range",
                                "200808002",
                                GeometryElement.Unspecified,
                                -1);
                        }
                        else if (axisParameters.EndGaugeExpansion > axisParameters.EndAxis + Math.Abs(this.Tolerance))
                        {
                            throw new ProofeAxisException("Gauge expansion out of range",
                                "200808002",
                                GeometryElement.Unspecified,
                                -1);
                        }
                    }
                    else
                    {
                        if (axisParameters.BeginGaugeExpansion > axisParameters.BeginChainage + Math.Abs(this.Tolerance))
                        {
                            throw new ProofeAxisException("Gauge expansion out of range",
                                "200808002",
                                GeometryElement.Unspecified,
                                -1);
                        }
                        else if (axisParameters.EndGaugeExpansion > axisParameters.EndChaninage + Math.Abs(this.Tolerance))
                        {
                            throw new ProofeAxisException("Gauge expansion out of range",
                                "200808002",
                                GeometryElement.Unspecified,
                                -1);
                        }
                    }
                }
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }

        }
        private AxisMaxParameters GetMaxParameters()
        {
            AxisMaxParameters maxParameters = new AxisMaxParameters();
            try
            {
                    maxParameters.BeginAxis = Trasse.K[0].station;
                    // The end of the range is the station of the last element itself, not that
                    // station plus the element's length, so the last element's length never widens
                    // the allowed range.
                    maxParameters.EndAxis = Trasse.K[Trasse.K.Count - 1].station;
                    if (Kilometrierungslinie != null)
                    {
                        maxParameters.ChainageAvailable = true;
                        maxParameters.BeginChainage = Kilometrierungslinie.K[0].station;
                        maxParameters.EndChaninage = Kilometrierungslinie.K[Kilometrierungslinie.K.Count - 1].station;
                    }
                    // When the selected line has no gradient, cant or gauge expansion elements,
                    // those bounds keep whatever AxisMaxParameters starts with, and
                    // CheckCommonAreas compares against those values.
                    if (gradBezugZuKmtr == false)
                    {
                        if (Trasse.H.Count > 0)
                        {
                            maxParameters.BeginGradient = Trasse.H[0].station;
                            maxParameters.EndGradient = Trasse.H[Trasse.H.Count - 1].station; 
                        }
                    }
                    else
                    {
                        if (Kilometrierungslinie.H.Count > 0)
                        {
                            maxParameters.BeginGradient = Kilometrierungslinie.H[0].station;
                            maxParameters.EndGradient = Kilometrierungslinie.H[Kilometrierungslinie.H.Count - 1].station; 
                        }
                    }
                    if (ueBezugZuKmtr == false)
                    {
                        if (Trasse.U.Count > 0)
                        {
                            maxParameters.BeginSuperElevation = Trasse.U[0].station;
                            maxParameters.EndSuperElevation = Trasse.U[Trasse.U.Count - 1].station; 
                        }
                    }
                    else
                    {
                        if (Kilometrierungslinie.U.Count > 0)
                        {
                            maxParameters.BeginSuperElevation = Kilometrierungslinie.U[0].station;
                            maxParameters.EndSuperElevation = Kilometrierungslinie.U[Kilometrierungslinie.U.Count - 1].station; 
                        }
                    }
                    if (gaugeExpanZuKmtr == false)
                    {
                        if (Trasse.A.Count > 0)
                        {
                            maxParameters.BeginGaugeExpansion = Trasse.A[0].station;
                            maxParameters.EndGaugeExpansion = Trasse.A[Trasse.A.Count - 1].station;
                        }
                    }
                    else
                    {
                        if (Kilometrierungslinie.A.Count > 0)
                        {
                            maxParameters.BeginGaugeExpansion = Kilometrierungslinie.A[0].station;
                            maxParameters.EndGaugeExpansion = Kilometrierungslinie.A[Kilometrierungslinie.A.Count - 1].station;
                        }
                    }
                    return maxParameters;
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }
        public List<LinescissorsParameters> CheckForLinescissors(CTrasse UsedTrasse)
        {
            try
            {
                trasse = UsedTrasse;
                kilometrierungslinie = UsedTrasse;
                return CheckForLinescissors();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
           
        }
        public List<LinescissorsParameters> CheckForLinescissors(CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                trasse = UsedTrasse;
                kilometrierungslinie = KilometerLine;
                return CheckForLinescissors();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
            
        }
        public List<LinescissorsParameters> CheckForLinescissors(bool UeBezugZuKmtr, CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                this.UeBezugZuKmtr = UeBezugZuKmtr;
                trasse = UsedTrasse;
                kilometrierungslinie = KilometerLine;
                return CheckForLinescissors();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }
        /// <summary>
        /// Testet die Überhöungslienien auf Linesprünge
        /// </summary>
        /// <returns>Eine Liste mit Parametern der gefundenen Linesprünge.</returns>
        public List<LinescissorsParameters> CheckForLinescissors()
        {
            try
            {
                List<LinescissorsParameters> listOfLinescissors = new List<LinescissorsParameters>();
                CTrasse Root = new CTrasse();
                // The line whose elements are scanned is the one that cant refers to, so with
                // ueBezugZuKmtr set, only the chainage line is examined.
                if (ueBezugZuKmtr == false)
                {
                    Root = Trasse;
                }
                else
                {
                    Root = Kilometrierungslinie;
                }
                // Curvature is scanned only when the selected line carries cant elements;
                // otherwise an empty list is returned and stored.
                if (Root.U.Count > 0)
                {
                    for (int i = 0; i < Root.K.Count - 1; i++)
                    {
                        // A single element of art 2 whose two radii have opposite signs changes
                        // curve direction within itself, and is reported as a line scissor.
                        if ((Root.K[i].art == 2) && ((Root.K[i].radius1) * (Root.K[i].radius2) < 0.0))
                        {
                            // The reported index is i+1, which numbers elements from one.
                            LinescissorsParameters Linescissor = new LinescissorsParameters(Root.K[i].station, Root.K[i + 1].station, Root.K[i].radius1, Root.K[i].radius2, i + 1);
                            listOfLinescissors.Add(Linescissor);
                        }
                        else if ((Root.K[i].art == 2) && (Root.K[i + 1].art == 2))
                        {
                            double Start = double.NaN;
                            double End = double.NaN;
                            if (Math.Abs(Root.K[i].radius1) > Math.Abs(Root.K[i].radius2))
                            {
                                Start = Root.K[i].radius1;
                            }
                            else
                            {
                                Start = Root.K[i].radius2;
                            }
                            if (Math.Abs(Root.K[i + 1].radius1) > Math.Abs(Root.K[i + 1].radius2))
                            {
                                End = Root.K[i + 1].radius1;
                            }
                            else
                            {
                                End = Root.K[i + 1].radius2;
                            }
                            if(Start*End<0.0)
                            {
                                LinescissorsParameters Linescissor = new LinescissorsParameters(Root.K[i].station, Root.K[i + 1].station, Start, End, i + 1);
                                listOfLinescissors.Add(Linescissor);
                            }
                        }
                    }
                }
                // Assigning the list through the property raises GotLinescissors only when at
                // least one scissor was found; an empty result replaces the stored list without
                // raising the event.
                ListOfLinescissors1 = listOfLinescissors;
                return listOfLinescissors;
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }
        public List<KilometerBranchParameters> CheckForKilometerBranch(CTrasse UsedTrasse)
        {
            
            try
            {
                Trasse = UsedTrasse;
                Kilometrierungslinie = UsedTrasse;
                return CheckForKilometerBranch();
            }
            catch(ProofeAxisException pae)
            {
                throw pae;
            }
            
        }

        public List<KilometerBranchParameters> CheckForKilometerBranch(CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                Trasse = UsedTrasse;
                Kilometrierungslinie = KilometerLine;
                return CheckForKilometerBranch();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }
        public List<KilometerBranchParameters> CheckForKilometerBranch()
        {
            List<KilometerBranchParameters> listOfKilometerBranch = new List<KilometerBranchParameters>();
            try
            {
                for (int i = 0; i < kilometrierungslinie.K.Count - 1; i++)
                {
                    // Elements of art 6 and 7 are skipped, so no gap is measured after them.
                    if (kilometrierungslinie.K[i].art != 7 && kilometrierungslinie.K[i].art != 6)
                    {
                        // A gap is the next station minus the end station of this element. For
                        // example, station 1000.0 with length 250.0, followed by a next station of
                        // 1250.8, gives a branch of +0.8; a negative value means the stations
                        // overlap.
                        double lLen = kilometrierungslinie.K[i].station + kilometrierungslinie.K[i].laenge;
                        double lSta = kilometrierungslinie.K[i + 1].station;
                        if(Math.Abs(lSta-lLen)>Math.Abs(Tolerance))
                        {
                            double Branche=lSta-lLen;
                            // The index passed here is i, the zero-based index of the element
                            // before the jump, unlike the scissor and kink checks, which pass i+1.
                            KilometerBranchParameters kilometerBranche = new KilometerBranchParameters(kilometrierungslinie.K[i + 1].station, Branche, i, GeometryElement.KilometrAxis);
                            listOfKilometerBranch.Add(kilometerBranche);
                        }
                    }
                }
                for (int i = 0; i < Trasse.K.Count - 1; i++)
                {
                    if (Trasse.K[i].art != 7 && Trasse.K[i].art != 6)
                    {
                        double lLen = Trasse.K[i].station + Trasse.K[i].laenge;
                        double lSta = Trasse.K[i + 1].station;
                        if (Math.Abs(lSta - lLen) > Math.Abs(Tolerance))
                        {
                            double Branche = lSta - lLen;
                            KilometerBranchParameters kilometerBranche = new KilometerBranchParameters(Trasse.K[i + 1].station, Branche, i, GeometryElement.Axis);
                            listOfKilometerBranch.Add(kilometerBranche);
                        }
                    }
                }
                if (gradBezugZuKmtr == true)
                {
                    for (int i = 0; i < kilometrierungslinie.H.Count - 1; i++)
                    {
                        // Gradient stations must strictly ascend. Two equal stations are reported
                        // with a branch of 0, and a backward step is reported with its negative
                        // difference.
                        double Branche = kilometrierungslinie.H[i + 1].station - kilometrierungslinie.H[i].station;
                        if (Branche <= 0)
                        {
                            KilometerBranchParameters kilometerBranche = new KilometerBranchParameters(kilometrierungslinie.H[i + 1].station, Branche, i, GeometryElement.Gradient);
                            listOfKilometerBranch.Add(kilometerBranche);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Trasse.H.Count - 1; i++)
                    {
                        double Branche = Trasse.H[i + 1].station - Trasse.H[i].station;
                        if (Branche <= 0)
                        {
                            KilometerBranchParameters kilometerBranche = new KilometerBranchParameters(Trasse.H[i + 1].station, Branche, i, GeometryElement.Gradient);
                            listOfKilometerBranch.Add(kilometerBranche);
                        }
                    }
                }
                // Cant stations are checked on the line selected by ueBezugZuKmtr; the gradient
                // stations above are checked on the line selected by gradBezugZuKmtr.
                if(ueBezugZuKmtr==true)
                {
                    for (int i = 0; i < kilometrierungslinie.U.Count - 1; i++)
                    {
                        double Branche = kilometrierungslinie.U[i + 1].station - kilometrierungslinie.U[i].station;
                        if (Branche <= 0)
                        {
                            KilometerBranchParameters kilometerBranche = new KilometerBranchParameters(kilometrierungslinie.U[i + 1].station, Branche, i, GeometryElement.SuperElevation);
                            listOfKilometerBranch.Add(kilometerBranche);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Trasse.U.Count - 1; i++)
                    {
                        double Branche = Trasse.U[i + 1].station - Trasse.U[i].station;
                        if (Branche <= 0)
                        {
                            KilometerBranchParameters kilometerBranche = new KilometerBranchParameters(Trasse.U[i + 1].station, Branche, i, GeometryElement.SuperElevation);
                            listOfKilometerBranch.Add(kilometerBranche);
                        }
                    }
                }
                ListOfKilometerBranch1 = listOfKilometerBranch;
                return listOfKilometerBranch;
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }
        public List<DirectionKinkParameters> CheckForDirectionKink(CTrasse UsedTrasse)
        {
            try
            {
                Trasse = UsedTrasse;
                Kilometrierungslinie = UsedTrasse;
                return CheckForDirectionKink();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }

        }

        public List<DirectionKinkParameters> CheckForDirectionKink(CTrasse UsedTrasse, CTrasse KilometerLine)
        {
            try
            {
                Trasse = UsedTrasse;
                Kilometrierungslinie = KilometerLine;
                return CheckForDirectionKink();
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }
        public List<DirectionKinkParameters> CheckForDirectionKink()
        {
            List<DirectionKinkParameters> listOfDirectionKink = new List<DirectionKinkParameters>();
            for (int i = 0; i < kilometrierungslinie.K.Count - 1; i++)
            {
                if (kilometrierungslinie.K[i].art != 7 && kilometrierungslinie.K[i].art != 6)
                {
                    double tEnd = double.NaN;
                    double gons = 0;
                    CCommon.Coo3D pZielKoo = new CCommon.Coo3D();
                    // The tangent direction at the exact end of element i is compared with the
                    // start direction stored on the next element.
                    kilometrierungslinie.berechneKleinpunkt(i, kilometrierungslinie.K[i].laenge, pZielKoo, ref tEnd, ref gons);
                    double tStart = double.NaN;
                    // On the chainage line, a following element of art 6 carries no usable start
                    // direction, so the element after it is used instead.
                    if (kilometrierungslinie.K[i + 1].art != 6)
                    {
                        tStart = kilometrierungslinie.K[i + 1].tStart;
                    }
                    else
                    {
                        tStart = kilometrierungslinie.K[i + 2].tStart;
                    }
                    // Delta has the sign and angle unit of tStart. With the default AngleTolerance
                    // of 1.5708e-06, any larger difference counts as a kink.
                    double Delta = tStart - tEnd;
                    if (Math.Abs(Delta) > Math.Abs(AngleTolerance))
                    {
                        DirectionKinkParameters directionKink = new DirectionKinkParameters(kilometrierungslinie.K[i + 1].station, Delta, i + 1, GeometryElement.KilometrAxis);
                        listOfDirectionKink.Add(directionKink);
                    }
                }
            }
            for (int i = 0; i < Trasse.K.Count - 1; i++)
            {
                if (Trasse.K[i].art != 7 && Trasse.K[i].art != 6)
                {
                    double tEnd = double.NaN;
                    double gons = 0;
                    CCommon.Coo3D pZielKoo = new CCommon.Coo3D();
                    Trasse.berechneKleinpunkt(i, Trasse.K[i].laenge, pZielKoo, ref tEnd, ref gons);
                    // On the axis, the direction is always compared with the directly following
                    // element; there is no art 6 lookahead here.
                    double Delta = Trasse.K[i + 1].tStart - tEnd;
                    if (Math.Abs(Delta) > Math.Abs(AngleTolerance))
                    {
                        DirectionKinkParameters directionKink = new DirectionKinkParameters(Trasse.K[i + 1].station, Delta, i + 1, GeometryElement.Axis);
                        listOfDirectionKink.Add(directionKink);
                    }
                }
            }
            ListOfDirectionKink1 = listOfDirectionKink;
            return listOfDirectionKink;
        }

        /// <summary>
        /// Prüft die Elemente auf unzulässige kurze Elemente
        /// </summary>
        private List<ShortElementsParameters> CheckForShortElements()
        {
            try
            {
                // The threshold is MinimalElementLength as stored by the constructors, RootTest
                // or the property.
                List<ShortElementsParameters> listOfShortElements = new List<ShortElementsParameters>();

                for (int i = 0; i < Kilometrierungslinie.K.Count - 1; i++)
                {
                    // Elements of art 6 and 7 are exempt from the length limit. The last element
                    // is never tested, because the loop stops at Count-1.
                    if (Kilometrierungslinie.K[i].art != 7 && Kilometrierungslinie.K[i].art != 6 && Kilometrierungslinie.K[i].laenge < MinimalElementLength)
                    {
                        ShortElementsParameters shortElement = new ShortElementsParameters(Kilometrierungslinie.K[i].station, Kilometrierungslinie.K[i].laenge, i, GeometryElement.KilometrAxis);
                        listOfShortElements.Add(shortElement);
                    }
                }
                for (int i = 0; i < Trasse.K.Count - 1; i++)
                {
                    if (Trasse.K[i].art != 7 && Trasse.K[i].art != 6 && Trasse.K[i].laenge < MinimalElementLength)
                    {
                        ShortElementsParameters shortElement = new ShortElementsParameters(Trasse.K[i].station, Trasse.K[i].laenge, i, GeometryElement.Axis);
                        listOfShortElements.Add(shortElement);
                    }
                }
                ListOfShortElements1 = listOfShortElements;
                return listOfShortElements;
            }
            catch (ProofeAxisException pae)
            {
                throw pae;
            }
        }

        #endregion        
    }
}
