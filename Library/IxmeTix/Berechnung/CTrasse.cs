using System;
using System.Collections.Generic;
using static IxmeTix.CAlignmStruct;
using System.IO;
using Toolbox;


namespace IxmeTix.Berechnung
{
    /// <summary>
    /// Diese Klasse repräsentiert eine Achse, die aus einer Kurve, einer Höhe und einer Überhöhung aufgebaut ist.
    /// </summary>
    public partial class CTrasse
    {
        #region Eigenschaften zur Beschreibung des Achsenelementes
        /// <summary>
        /// Art des Achsenelementes = Gerade.
        /// </summary>
        public const int GERADE = 0;
        /// <summary>
        /// Art des Achsenelementes = Kreisbogen.
        /// </summary>
        public const int KREIS = 1;
        /// <summary>
        /// Art des Achsenelementes = Klotoide.
        /// </summary>
        public const int KLOTOIDE = 2;
        /// <summary>
        /// Art des Achsenelementes = Parabel.
        /// </summary>
        public const int PARABEL = 3;
        /// <summary>
        /// Art des Achsenelementes = Bloss.
        /// </summary>
        public const int BLOSS = 4;
        /// <summary>
        /// Art des Achsenelementes = Sinus.
        /// </summary>
        public const int SINUSOIDE = 5;
        /// <summary>
        /// Art des Achsenelementes = Richtungsknick.
        /// </summary>
        public const int RICHTUNGSKNICK = 6;
        /// <summary>
        /// Art des Achsenelementes = Stationssprung.
        /// </summary>
        public const int STATIONSSPRUNG = 7;
        /// <summary>
        /// Art des Achsenelementes = kubische Parabel des Deutschen Designs.
        /// </summary>
        public const int KPARABEL = 8;
        /// <summary>
        /// Art des Achsenelementes = Ende.
        /// </summary>
        public const int ENDE = 9;
        /// <summary>
        /// Art des Achsenelementes = Cosinus.
        /// </summary>
        public const int COSINUSOIDE = 10;
        /// <summary>
        /// Art des Achsenelementes = Schramm.
        /// </summary>
        public const int SCHRAMM = 3;
        /// <summary>
        /// Art des Achsenelementes = große kubische Parabel des Deutschen Designs.
        /// </summary>
        public const int KPARABEL_Gr = 11;
        /// <summary>
        /// Art des Achsenelementes = neuer Schramm.
        /// </summary>
        public const int SCHRAMM1 = 12;
        /// <summary>
        /// Art des Achsenelementes = einfache Bloss-Kurve.
        /// </summary>
        public const int BLOSS1FG = 13;
        /// <summary>
        /// Art des Achsenelementes = Wiener Bogen.
        /// </summary>
        public const int WIENER_BOGEN = 14;
        /// <summary>
        /// Art des Achsenelementes = kubische Parabel des koreanischen Designs.
        /// </summary>
        public const int KPARABEL_KOREA = 15;
        /// <summary>
        /// Art des Achsenelementes = kubische Parabel des italienischen Designs.
        /// </summary>
        public const int KPARABEL_ITALIEN = 16;
        /// <summary>
        /// Art des Achsenelementes = kubische Parabel des neusüdwalisischen Designs.
        /// </summary>
        public const int KPARABEL_NEWSOUTHWALES = 17;
        /// <summary>
        /// Art des Achsenelementes = Cubic Spiral.
        /// </summary>
        public const int CUBIC_SPIRAL = 18;
        /// <summary>
        /// Art des Achsenelementes = Cubic Parabola Mx.
        /// </summary>
        public const int CUBIC_PARABOLA_MX = 19;
        /// <summary>
        /// Absteckwert der Überhöhung.
        /// </summary>
        public const double Trassierungshoehe = 1.8;
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Der zugehörige Punkt im 3D-System
        /// </summary>
        protected CCommon.Coo3D cPoint3d;
        /// <summary>
        /// Der zugehörige Punkt im 3D-System
        /// </summary>
        public CCommon.Coo3D Point3d
        {
            set { cPoint3d = value; }
            get { return cPoint3d; }
        }

        /// <summary>
        /// Enthält die größte zulässige Kennzahl der Elementart
        /// </summary>
        public int maxTdtElement = 19;
        public double[] tIter = new double[200];
        /// <summary>
        /// Liste mit Kurvenelementen
        /// </summary>
        public List<ELEMENT_KURVE> K = new List<ELEMENT_KURVE>();
        /// <summary>
        /// Liste mit Höhenelementen
        /// </summary>
        public List<ELEMENT_HOEHE> H = new List<ELEMENT_HOEHE>();
        /// <summary>
        /// Liste mit Überhöhungselementen
        /// </summary>
        public List<ELEMENT_UEBER> U = new List<ELEMENT_UEBER>();
        /// <summary>
        /// Liste mit Aufweitunselementen
        /// </summary>
        public List<ELEMENT_AW> A = new List<ELEMENT_AW>();
        protected int anzK;
        protected int anzH;
        protected int anzU;
        protected int anzA;

        /// <summary>
        /// Die kleinsten und größten Stationen der Trassierungselemente Kurve, Höhe, Überhöhung und Aufweitung.
        /// </summary>
        protected double statMinK, statMaxK, statMinH, statMaxH, statMinU, statMaxU, statMinA, statMaxA;
        /// <summary>
        /// Hier wird der Bordervalue gespeichert, der in der Funktion rechnen als Eingabe dient.
        /// </summary>
        double bordervalue = 1000;

        /// <summary>
        /// Hier kann der aktuelle Bordervalue gelesen oder gesetzt werden, der in der Funktion rechnen als Eingabe dient.
        /// </summary>
        public double Bordervalue
        {
            get { return bordervalue; }
            set { bordervalue = value; }
        }

        /// <summary>
        /// Mittenabstand der Schienenstränge, BasisUE ist 1.5m.
        /// </summary>
        double basisUE = 1.5;

        /// <summary>
        /// Hier kann der aktuelle Mittenabstand der Schienenstränge gelesen oder gesetzt werden (1.5m ist Vorbelegung).
        /// </summary>
        public double BasisUE
        {
            get { return basisUE; }
            set { basisUE = value; }
        }

        /// <summary>
        /// kleinste anfang stationierung der trasse innerhalb des trasse Objektes.
        /// </summary>
        public double StatMinK
        {
            get { return statMinK; }
        }

        /// <summary>
        /// größte ende stationierung der trasse innerhalb des trasse Objektes.
        /// </summary>
        public double StatMaxK
        {
            get { return statMaxK; }
        }

        /// <summary>
        /// kleinste anfang stationierung der HÖHE innerhalb des trasse Objektes.
        /// </summary>
        public double StatMinH  
        {
            get { return statMinH; }
        }

        /// <summary>
        /// größte ende stationierung der HÖHE innerhalb des trasse Objektes.
        /// </summary>
        public double StatMaxH
        {
            get { return statMaxH; }
        }

        /// <summary>
        /// kleinste anfang stationierung der ÜBERHÖHUNG innerhalb des trasse Objektes.
        /// </summary>
        public double StatMinU
        {
            get { return statMinU; }
        }

        /// <summary>
        /// größte ende stationierung der ÜBERHÖHUNG innerhalb des trasse Objektes.
        /// </summary>
        public double StatMaxU
        {
            get { return statMaxU; }
        }

        /// <summary>
        /// kleinste anfang stationierung der GLEISAUFWEITUNG innerhalb des trasse Objektes.
        /// </summary>
        public double StatMinA
        {
            get { return statMinA; }
        }

        /// <summary>
        /// größte ende stationierung der GLEISAUFWEITUNG innerhalb des trasse Objektes.
        /// </summary>
        public double StatMaxA
        {
            get { return statMaxA; }
        }

        /// <summary>
        /// Hiermit merkt sich die Trasse das zuletzt behandelte Element von K (damit man nicht bei jeder Abfrage wieder von vorne sucht)
        /// </summary>
        private int lastElement = 0;

        private static double station_working;

        /// <summary>
        /// Provides the minimum and maximum station for which all trasse data are available. It automatically checks all elements and takes the highest minimum station and the lowest maximum station
        /// </summary>
        /// <param name="minStation">output value for the minimum station. A NaN will be returned, if no value can be determined</param>
        /// <param name="maxStation">output value for the maximum station. A NaN will be returned, if no value can be determined</param>
        public void getValidStationRange(ref double minStation, ref double maxStation)
        {
            // NaN is written first so that the ref arguments are defined even when the exception
            // below is thrown.
            minStation = double.NaN;
            maxStation = double.NaN;

            if (K == null || K.Count == 0)
            {
                throw new Exception("No route data found!");
            }

            // The result is the intersection of the bands: the highest minimum and the lowest
            // maximum. For example, K from 0 to 1000 and H from 50 to 1200 give 50 to 1000. The
            // gauge-widening band A is not included.
            minStation = statMinK;
            maxStation = statMaxK;
            if (H != null && H.Count > 0)
            {
                if (minStation < statMinH) { minStation = statMinH; }
                if (maxStation > statMaxH) { maxStation = statMaxH; }
            }
            if (U != null && U.Count > 0)
            {
                if (minStation < statMinU) { minStation = statMinU; }
                if (maxStation > statMaxU) { maxStation = statMaxU; }
            }
        }

        /// <summary>
        /// Provides information of a given station value is valid for all trasse elements (Kurve, Hoehe, Uebehoehung)
        /// </summary>
        /// <param name="station">the station to check</param>
        /// <returns>true, if the station value is present on all elements; false if the station value is not part of the ranges of one of the elements!</returns>
        public bool isInValidStationRange(double station)
        {
            double minStation = double.NaN;
            double maxStation = double.NaN;
            try
            {
                getValidStationRange(ref minStation, ref maxStation);

                // A tolerance of 0.0001 applies at both ends. For example, with a minimum of
                // 100.0, a station of 99.99995 still counts as inside.
                if ( (!double.IsNaN(minStation)) && (station >= minStation-0.0001))
                {
                    if ((!double.IsNaN(maxStation)) && (station <= maxStation + 0.0001))
                    {
                        return true;
                    }
                }

                return false;  
            }
            catch (Exception ex)
            {
                // Any failure, including a missing curve band, is rethrown wrapped in a new
                // exception.
                throw new Exception("Error in min and max station values!", ex);
            }
        }


        #endregion

        #region Konstruktoren

        /// <summary>
        /// Konstruktor ohne Parameter.
        /// </summary>
        public CTrasse()
        {
        }

        /// <summary>
        /// Konstruktor mit dem Kurvenband.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        public CTrasse(string Kurvenband)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            // Only the curve band's return code decides whether construction fails. The results of
            // the other band readers are not examined.
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        /// <summary>
        /// Konstruktor mit dem Kurvenband und dem Bordervalue.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        /// <param name="BorderValue">Wert des Borderswert</param>
        public CTrasse(string Kurvenband, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            Bordervalue = BorderValue;
            // Bordervalue is assigned before the check, so it is already set if the constructor
            // throws.
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktor mit dem Kurvenband und Höhenband.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        /// <param name="Hoehenband">Name des Höhenbands</param>
        public CTrasse(string Kurvenband, string Hoehenband)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            //Höhenband lesen
            lesenHoehenband(Hoehenband);
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktor mit dem Kurvenband, Höhenband und dem Bordervalue.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        /// <param name="Hoehenband">Name des Höhenbands</param>
        /// <param name="BorderValue">Bordervalue</param>
        public CTrasse(string Kurvenband, string Hoehenband, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            //Höhenband lesen
            lesenHoehenband(Hoehenband);
            Bordervalue = BorderValue;
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktor mit dem Kurvenband, Höhenband und Ueberhoehenband.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        /// <param name="Hoehenband">Name des Höhenbands</param>
        /// <param name="Ueberhoehungsband">Name des Überhöhenbands</param>
        public CTrasse(string Kurvenband, string Hoehenband, string Ueberhoehungsband)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            //Höhenband lesen
            lesenHoehenband(Hoehenband);
            //Überhöhenband lesen
            lesenUeberhoehung(Ueberhoehungsband);
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktor mit dem Kurvenband, Höhenband, Ueberhoehenband und dem Bordervalue.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        /// <param name="Hoehenband">Name des Höhenbands</param>
        /// <param name="Ueberhoehungsband">Name des Überhöhenbands</param>
        /// <param name="BorderValue">Value</param>
        public CTrasse(string Kurvenband, string Hoehenband, string Ueberhoehungsband, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            //Höhenband lesen
            lesenHoehenband(Hoehenband);
            //Überhöhenband lesen
            lesenUeberhoehung(Ueberhoehungsband);
            Bordervalue = BorderValue;
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktor mit dem Kurvenband, Höhenband, Ueberhoehenband und Aufweitunsband.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        /// <param name="Hoehenband">Name des Höhenbands</param>
        /// <param name="Ueberhoehungsband">Name des Überhöhenbands</param>
        /// <param name="Aufweitungsband">Name des Aufweitungsbands</param>
        public CTrasse(string Kurvenband, string Hoehenband, string Ueberhoehungsband, string Aufweitungsband)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            //Höhenband lesen
            lesenHoehenband(Hoehenband);
            //Überhöhenband lesen
            lesenUeberhoehung(Ueberhoehungsband);
            //Aufweitunsband lesen
            lesenAufweitungsband(Aufweitungsband);
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktor mit dem Kurvenband, Höhenband, Ueberhoehenband, Aufweitunsband und dem Bordervalue.
        /// </summary>
        /// <param name="Kurvenband">Name des Kurvenbands</param>
        /// <param name="Hoehenband">Name des Höhenbands</param>
        /// <param name="Ueberhoehungsband">Name des Überhöhenbands</param>
        /// <param name="Aufweitungsband">Name des Aufweitungsbands</param>
        /// <param name="BorderValue">value</param>
        public CTrasse(string Kurvenband, string Hoehenband, string Ueberhoehungsband, string Aufweitungsband, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(Kurvenband);
            //Höhenband lesen
            lesenHoehenband(Hoehenband);
            //Überhöhenband lesen
            lesenUeberhoehung(Ueberhoehungsband);
            //Aufweitunsband lesen
            lesenAufweitungsband(Aufweitungsband);
            Bordervalue = BorderValue;
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>

        public CTrasse(List<HorAlignment> HorAlignmentList)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);

            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>
        /// <param name="BorderValue">value</param>
        public CTrasse(List<HorAlignment> HorAlignmentList, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);
            Bordervalue = BorderValue;
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>
        /// <param name="VertAlignmentList">Liste mit Höhenelemente</param>
        public CTrasse(List<HorAlignment> HorAlignmentList, List<VertAlignment> VertAlignmentList)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);
            //Höhenband lesen
            lesenHoehenband(VertAlignmentList);
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>
        /// <param name="VertAlignmentList">Liste mit Höhenelemente</param>
        /// <param name="BorderValue">Value</param>
        public CTrasse(List<HorAlignment> HorAlignmentList, List<VertAlignment> VertAlignmentList, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);
            //Höhenband lesen
            lesenHoehenband(VertAlignmentList);
            Bordervalue = BorderValue;
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>
        /// <param name="VertAlignmentList">Liste mit Höhenelemente</param>
        /// <param name="CantAlignmentList">Liste mit Ueberhoehenelemente</param>
        public CTrasse(List<HorAlignment> HorAlignmentList, List<VertAlignment> VertAlignmentList, List<CantAlignment> CantAlignmentList)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);
            //Höhenband lesen
            lesenHoehenband(VertAlignmentList);
            //Überhöhenband lesen
            lesenUeberhoehung(CantAlignmentList);
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>
        /// <param name="VertAlignmentList">Liste mit Höhenelemente</param>
        /// <param name="CantAlignmentList">Liste mit Ueberhoehenelemente</param>
        /// <param name="BorderValue">Value</param>
        public CTrasse(List<HorAlignment> HorAlignmentList, List<VertAlignment> VertAlignmentList, List<CantAlignment> CantAlignmentList, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);
            //Höhenband lesen
            lesenHoehenband(VertAlignmentList);
            //Überhöhenband lesen
            lesenUeberhoehung(CantAlignmentList);
            Bordervalue = BorderValue;
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>
        /// <param name="VertAlignmentList">Liste mit Höhenelemente</param>
        /// <param name="CantAlignmentList">Liste mit Ueberhoehenelemente</param>
        /// <param name="GaugeExpansion">Liste mit Aufweitungsband</param>
        public CTrasse(List<HorAlignment> HorAlignmentList, List<VertAlignment> VertAlignmentList, List<CantAlignment> CantAlignmentList, List<GaugeExpansion> GaugeExpansion)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);
            //Höhenband lesen
            lesenHoehenband(VertAlignmentList);
            //Überhöhenband lesen
            lesenUeberhoehung(CantAlignmentList);
            lesenAufweitungsband(GaugeExpansion);

            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }

        /// <summary>
        /// Konstruktoren mit dem Alignement-Liste
        /// </summary>
        /// <param name="HorAlignmentList">Liste mit Kurvenelement</param>
        /// <param name="VertAlignmentList">Liste mit Höhenelemente</param>
        /// <param name="CantAlignmentList">Liste mit Ueberhoehenelemente</param>
        /// <param name="GaugeExpansion">Liste mit Aufweitungsband</param>
        /// <param name="BorderValue">Value</param>
        public CTrasse(List<HorAlignment> HorAlignmentList, List<VertAlignment> VertAlignmentList, List<CantAlignment> CantAlignmentList, List<GaugeExpansion> GaugeExpansion, double BorderValue)
        {
            RETURNCODE rc = RETURNCODE.NONE;
            //Kurvenband lesen
            rc = lesenKurvenband(HorAlignmentList);
            //Höhenband lesen
            lesenHoehenband(VertAlignmentList);
            //Überhöhenband lesen
            lesenUeberhoehung(CantAlignmentList);
            //Aufweitunsband lesen
            lesenAufweitungsband(GaugeExpansion);
            Bordervalue = BorderValue;
            if (rc != RETURNCODE.OK)
            {
                ErrorHandling_Constructor(rc);
            }
        }
        #endregion

        #region geänderte Funktionen der Trasse

        /// <summary>
        /// Methode für Fehlerbehandlung _Constructor
        /// </summary>
        /// <param name="r">rückgabe code einer funktion</param>
        private void ErrorHandling_Constructor(RETURNCODE r)
        {
            if (r != RETURNCODE.OK)
            {
                // EXCESS_LENGTH_OF_AXIS maps to code 1001. Every other non-OK code maps to 1002.
                if (r == RETURNCODE.EXCESS_LENGTH_OF_AXIS)
                    throw new CTrasse_Exception("An excess length of the axis has occured! Please cut axis at corresponding element.", 1001);                                        
                else 
                    throw new CTrasse_Exception("Error in import of axis data!", 1002);                                        
            }
        }

        /// <summary>
        /// Kurvenband einlesen.
        /// </summary>
        /// <param name="HorAlignmentList">Kurvenband</param>
        public RETURNCODE lesenKurvenband(List<HorAlignment> HorAlignmentList)
        {
            if (HorAlignmentList.Count < 1)
            {
                return RETURNCODE.ABORT;
            }
            K.Clear();
            anzK = 0;
            
            foreach (HorAlignment line in HorAlignmentList)
            {
                ELEMENT_KURVE e = new ELEMENT_KURVE();
                int startConversion = -1;

                e.station = (line.Station);
                e.pStart.dEast = (line.East);
                e.pStart.dNorth = (line.North);
                e.pStart.dHeight = 0;
                
                e.tStart = (line.Bearing);
                e.art = Convert.ToInt32(line.Element);
                e.laenge = (line.Length);
                e.radius1 = (line.StartRadius);
                e.radius2 = (line.Endradius);
                e.rParam = (line.Parameter);
                K.Add(e);
                anzK++;
                // Elements of type 5 (SINUSOIDE) and any type above maxTdtElement make the whole
                // list fail. Elements already added stay in K when this happens.
                if (e.art == 5)
                    startConversion = 0;
                else
                    startConversion = 1;

                if (startConversion > 0)
                {
                    if (e.art > maxTdtElement)
                        startConversion = 0;
                    else
                        startConversion = 1;
                }

                if (startConversion < 1)
                    return RETURNCODE.READING_HORIZONTAL_ALAIGNMENT_FAILED;
            }
            
            // From here on anzK holds the index of the last element, not the count, so statMaxK is
            // taken from K[anzK]. GetCalcElement loops while i < anzK, so it never tests this last
            // element.
            anzK--;
            // The loop runs from 1 to Count-2 so that both neighbours of a station jump exist. A
            // jump is rejected when the station after it is below the station before it. For
            // example, 100 before and 90 after empties K and returns EXCESS_LENGTH_OF_AXIS.
            for (int i = 1; i < K.Count-1; i++)
            {
                if (K[i].art == STATIONSSPRUNG)
                {
                    if (K[i+1].station < K[i-1].station)
                    {
                        K.Clear();
                        anzK = 0;
                                
                        return RETURNCODE.EXCESS_LENGTH_OF_AXIS;
                    }
                }
            }
            
            statMinK = K[0].station;
            statMaxK = K[anzK].station;
            
            return RETURNCODE.OK;
        }


        /// <summary>
        /// Kurvenband einlesen.
        /// </summary>
        /// <param name="datei">Kurvenband</param>
        public RETURNCODE lesenKurvenband(string datei)
        {
            if (!System.IO.File.Exists(datei))
                return RETURNCODE.ABORT;
            K.Clear();
            anzK = 0;

            System.IO.StreamReader sr = new System.IO.StreamReader(datei); 
            string[] col;
            bool abbruch = false;

            while (sr.Peek() > -1)
            {
                col = CCommon.delMoreLZ(sr.ReadLine().Trim()).Split(' ');   // actual line of file sr.ReadLine()

                // Every line needs exactly 8 fields. Any other count, including an empty line,
                // stops the read, and the method then returns ABORT.
                if (col.Length != 8)
                {
                    abbruch = true;
                    break;
                }

                ELEMENT_KURVE e = new ELEMENT_KURVE();

                e.station = (Convert.ToDouble(CCommon.ConvToDecSep(col[0])));
                e.pStart.dEast = (Convert.ToDouble(CCommon.ConvToDecSep(col[1])));
                e.pStart.dNorth = (Convert.ToDouble(CCommon.ConvToDecSep(col[2])));
                e.pStart.dHeight = 0;
                // The bearing in the file is in gon and is stored in radians. Its sine and cosine
                // are cached alongside it.
                e.tStart = CCommon.ConvGonToRad((Convert.ToDouble(CCommon.ConvToDecSep(col[3]))));
                e.sinTStart = System.Math.Sin(e.tStart);
                e.cosTStart = System.Math.Cos(e.tStart);

                // letzte zeile in file must be 9 else e.art must be changed
                if (sr.Peek() == -1 && (Convert.ToInt32(CCommon.ConvToDecSep(col[4])) != ENDE)) 
                {
                    e.art =  ENDE;
                    e.laenge = 0;
                    e.radius1 = 0;
                    e.radius2 = 0;
                }
                else
                {
                    e.art = Convert.ToInt32(CCommon.ConvToDecSep(col[4]));
                
                    e.laenge = (Convert.ToDouble(CCommon.ConvToDecSep(col[5])));
                    e.radius1 = (Convert.ToDouble(CCommon.ConvToDecSep(col[6])));
                    e.radius2 = (Convert.ToDouble(CCommon.ConvToDecSep(col[7])));
                }

                K.Add(e);

                // K[anzK] is the element just added, because anzK only counts elements that were
                // kept.
                if (K[anzK].art > maxTdtElement)
                {
                    abbruch = true;
                    break;
                }

                // A line whose values are all zero is removed again without advancing anzK, so it
                // does not count as an element.
                if ((CCommon.isNull(K[anzK].station)) && (CCommon.isNull(K[anzK].pStart.dEast)) && (CCommon.isNull(K[anzK].pStart.dNorth)) && (CCommon.isNull(K[anzK].tStart)) && K[anzK].art == 0 && (CCommon.isNull(K[anzK].laenge)) && (CCommon.isNull(K[anzK].radius1)) && (CCommon.isNull(K[anzK].radius2)))
                {//if no valid data is in the file
                    K.RemoveAt(anzK);
                }
                else    //valid data is in the line of File
                {
                    K[anzK].tStart = CCalc.AnpassungWinkel(K[anzK].tStart);
                    anzK++;     //count of elements in file
                }
            }
            sr.Close();

            if (!abbruch)
            {
                // Unlike the list reader, this check adds the length of the element before the
                // jump. For example, a station of 100 with length 50 before the jump and 140 after
                // it gives 140 < 150, so the axis is rejected.
                for (int i = 1; i < K.Count-1; i++)
                {
                    if (K[i].art == STATIONSSPRUNG)
                    {
                        if (K[i+1].station < K[i-1].station + K[i-1].laenge)
                        {
                            sr.Close();
                            K.Clear();
                            anzK = 0;
                                    
                            return RETURNCODE.EXCESS_LENGTH_OF_AXIS;
                        }
                    }
                }

                // anzK becomes the index of the last element. At least two kept lines are
                // required, otherwise the read ends in ABORT with K emptied.
                anzK--;
                if (anzK > 0)
                {
                    statMinK = K[0].station;
                    statMaxK = K[anzK].station;
                    return RETURNCODE.OK;
                }
            }

            sr.Close();
            K.Clear();
            anzK = 0;
            return RETURNCODE.ABORT;
        }

        /// <summary>
        /// Hoehenband einlesen.
        /// </summary>
        /// <param name="VertAlignmetList">Hoehenband</param>
        public RETURNCODE lesenHoehenband(List<VertAlignment> VertAlignmetList)
        {
            if (VertAlignmetList.Count < 1)
                return RETURNCODE.ABORT;
            
            H.Clear();
            anzH = 0;

            //Lese jede Zeile der Liste
            foreach (VertAlignment line in VertAlignmetList)
            { 
                ELEMENT_HOEHE e = new ELEMENT_HOEHE(0, 0, 0);
                e.station = (line.Station);
                e.hoehe = (line.Height);
                e.radius = (line.Radius);
                e.art = PARABEL; //erstmal die arr nur auf Parabel festgelegt....... 
                H.Add(e);
                anzH++;
            }
            
            
            if (anzH < 1)
                return RETURNCODE.READING_VERTICAL_ALAIGNMENT_FAILED;
            
            statMinH = H[0].station;
            statMaxH = H[anzH - 1].station;
            
            return RETURNCODE.OK;
        }


        /// <summary>
        /// Hoehenband einlesen.
        /// </summary>
        /// <param name="datei">Hoehenband</param>
        public RETURNCODE lesenHoehenband(string datei)
        {
            if (!System.IO.File.Exists(datei))
                return RETURNCODE.ABORT;

            H.Clear();
            anzH = 0;

            System.IO.StreamReader sr = new System.IO.StreamReader(datei);
            string[] col;

            while (sr.Peek() > -1)
            {
                col = CCommon.delMoreLZ(sr.ReadLine().Trim()).Split(' ');

                if (col.Length == 3)
                {
                    ELEMENT_HOEHE e = new ELEMENT_HOEHE(0, 0, 0);
                    e.station = (Convert.ToDouble(CCommon.ConvToDecSep(col[0])));
                    e.hoehe = (Convert.ToDouble(CCommon.ConvToDecSep(col[1])));
                    e.radius = (Convert.ToDouble(CCommon.ConvToDecSep(col[2])));

                    e.art = PARABEL; //erstmal die arr nur auf Parabel festgelegt....... 

                    H.Add(e);
                }

                // H.Count only exceeds anzH when this line added an element. Lines without exactly
                // 3 fields are skipped without aborting.
                if (H.Count > anzH)
                {
                    // A radius of 999 in the height band stands for 0.
                    if (H[anzH].radius == 999)    //da der Radius 999 bei Hoehenband eine 0.0 bedetung hat
                        H[anzH].radius = 0;

                    anzH++;
                }
            }

            if (anzH > 0)
            {
                sr.Close();

                statMinH = H[0].station;
                statMaxH = H[anzH - 1].station;

                return RETURNCODE.OK;
            }
            else
            {
                sr.Close();
                H.Clear();
                anzH = 0;

                return RETURNCODE.ABORT;
            }
        }


        /// <summary>
        /// Ueberhoehungsband einlesen.
        /// </summary>
        /// <param name="CantAlignmetList">Ueberhoehungsband</param>
        public RETURNCODE lesenUeberhoehung(List<CantAlignment> CantAlignmetList)
        {
            if (CantAlignmetList.Count < 1)
                return RETURNCODE.ABORT;

            U.Clear();
            anzU = 0;

            foreach (CantAlignment line in CantAlignmetList)
            {
                ELEMENT_UEBER e = new ELEMENT_UEBER();

                e.station = line.Station;
                e.dy1 = line.LateralDistanceLeft;
                e.ueber1 = line.CantLeft;
                e.dy2 = line.LateralDistanceRight;
                e.ueber2 = line.CantRight;
                e.art = Convert.ToInt16(line.Element);
     
                // Stations are rounded to 4 decimals, the same as in the file reader, so
                // comparisons against cant stations do not suffer from rounding noise.
                e.station = System.Math.Round(e.station, 4); 

                U.Add(e);
                anzU++;
            }
            
            
            if (anzU < 1)
            {
                U.Clear();
                anzU = 0;

                return RETURNCODE.READING_CANT_ALAIGNMENT_FAILED;
            }
                
            statMinU = U[0].station;
            statMaxU = U[anzU - 1].station;

            return RETURNCODE.OK;
        }


        /// <summary>
        /// Ueberhoehungsband einlesen.
        /// </summary>
        /// <param name="datei">Ueberhoehungsband</param>
        public RETURNCODE lesenUeberhoehung(string datei)
        {
            if (!System.IO.File.Exists(datei))
                return RETURNCODE.ABORT;
            U.Clear();
            anzU = 0;
            
            System.IO.StreamReader sr = new System.IO.StreamReader(datei);
            string[] col;
            bool abbruch = false;

            while (sr.Peek() > -1)
            {
                col = CCommon.delMoreLZ(sr.ReadLine().Trim()).Split(' ');

                // A cant line needs 6 fields. A single field, as produced by an empty line, is
                // skipped, and any other count aborts the whole read with U emptied.
                if (col.Length == 6)
                {
                    ELEMENT_UEBER e = new ELEMENT_UEBER();

                    e.station = (Convert.ToDouble(CCommon.ConvToDecSep(col[0])));
                    e.dy1 = (Convert.ToDouble(CCommon.ConvToDecSep(col[1])));
                    e.ueber1 = (Convert.ToDouble(CCommon.ConvToDecSep(col[2])));
                    e.dy2 = (Convert.ToDouble(CCommon.ConvToDecSep(col[3])));
                    e.ueber2 = (Convert.ToDouble(CCommon.ConvToDecSep(col[4])));
                    e.art = Convert.ToInt16(CCommon.ConvToDecSep(col[5]));

                    e.station = System.Math.Round(e.station, 4); // weil sonst Rundungsfehler entstehen können

                    U.Add(e);
                }
                else if (col.Length.Equals(1)) // leere Zeilen werden übersprungen
                    continue;
                else
                {
                    abbruch = true;
                    break;
                }

                // This is only reached after an element was added, because skipped lines use
                // continue and bad lines break.
                anzU++;
            }

            sr.Close();

            if (!abbruch && anzU > 0)
            {
                statMinU = U[0].station;
                statMaxU = U[anzU - 1].station;

                return RETURNCODE.OK;
            }

            sr.Close();
            U.Clear();
            anzU = 0;

            return RETURNCODE.ABORT;
        }


        /// <summary>
        /// Liest die Datei ein, in der die Achsaufweitungen in Abhängigkeit von der Station angegeben sind
        /// Diese Datei ist wie folgt aufgebaut (<-> sind Trennzeichen):
        /// station <-> wert1 <-> wert2
        /// datei: der Dateiname einschliesslich Pfad
        /// </summary>
        /// <param name="datei">der Dateiname einschliesslich Pfad</param>
        public RETURNCODE lesenAufweitungsband(string datei)
        {
            char[] trennzeichen = { ' ' };
            try
            {
                if (!System.IO.File.Exists(datei))
                    return RETURNCODE.FILE_NOT_FOUND;

                A.Clear();
                anzA=0;
                System.IO.StreamReader sr = new System.IO.StreamReader(datei);

                try
                {
                    while (!sr.EndOfStream)
                    {
                        string line= sr.ReadLine().Trim();
                        // Empty lines and lines starting with # are skipped.
                        if (line.Length < 1) continue;
                        else if (line.Substring(0, 1) == "#") continue;

                        //jetzt die Leerzeichen aus dem Split-Array rausschmeissen
                        string[] liste = line.Split(trennzeichen);
                        List<string> liste2= new List<string>();
                        for (int i = 0; i < liste.Length; i++)
                            if (liste[i] != string.Empty) liste2.Add(liste[i]);

                        liste = new string[liste2.Count];
                        int j = 0;
                        foreach (string s in liste2)
                        {
                            liste[j] = s;
                            j++;
                        }
                        
                        //jetzt das Array verarbeiten
                        if (liste.Length < 3 || liste.Length > 3) continue;
                        ELEMENT_AW aw= new ELEMENT_AW();
                        aw.art= 0;
                        aw.station = Convert.ToDouble(CCommon.ConvToDecSep(liste[0]));
                        aw.Awlinks = Convert.ToDouble(CCommon.ConvToDecSep(liste[1]));
                        aw.Awrechts = Convert.ToDouble(CCommon.ConvToDecSep(liste[2]));
                        A.Add(aw);
                        anzA++;
                    }
                }
                finally
                {
                    sr.Close();
                }
                
                // A file with no usable line leaves A empty and statMinA/statMaxA unchanged.
                if (anzA < 1)
                {
                    A.Clear();
                    anzA = 0;
                    return RETURNCODE.ABORT;
                }

                statMinA= A[0].station;
                statMaxA= A[A.Count-1].station;
                return RETURNCODE.OK;
            }
            catch
            {
                return RETURNCODE.ABORT;
            }
        }

        /// <summary>
        /// Aufweitunsband einlesen.
        /// </summary>
        /// <param name="GaugeExpansion">Liste mit Kurvenelement</param>
        public RETURNCODE lesenAufweitungsband(List<GaugeExpansion> GaugeExpansion)
        {
            try
            {
                if (GaugeExpansion.Count < 1)
                    return RETURNCODE.ABORT;

                A.Clear();
                anzA = 0;
                foreach (GaugeExpansion line in GaugeExpansion)
                {
                    ELEMENT_AW aw = new ELEMENT_AW();
                    aw.art = 0;
                    aw.station = line.Station;
                    aw.Awlinks = line.ExpansionLeft;
                    aw.Awrechts = line.ExpansionRight;
                    A.Add(aw);
                    anzA++;
                }

                if (anzA < 1)
                {
                    A.Clear();
                    anzA = 0;
                    return RETURNCODE.ABORT;
                }

                statMinA = A[0].station;
                statMaxA = A[A.Count - 1].station;
                return RETURNCODE.OK;
            }
            catch
            {
                return RETURNCODE.ABORT;
            }
        }


        /// <summary>
        /// Berechnet die Station eines Punktes mit dem aktuellen Bordervalue.
        /// </summary>
        /// <param name="p">Coo3D</param>
        /// <param name="station">Station</param>
        /// <returns></returns>
        public RETURNCODE umformung(CCommon.Coo3D p, ref double station)
        {
            // This uses the stored bordervalue, which defaults to 1000.
            return umformung(p, ref station, bordervalue);
        }

        /// <summary>
        /// ElementSearch
        /// </summary>
        /// <param name="StartElement">StartElement</param>
        /// <param name="p">Coo3D</param>
        /// <returns></returns>
        private ElementSearch GetCalcElement(int StartElement, CCommon.Coo3D p)
        {
            int i;
            double dx;
            double dy;
            dx = 1;
            dy = double.NaN;

            // The search starts at StartElement and continues while dx > 0. Because i is
            // incremented before the condition fails, ElementNumber ends one past the element that
            // produced dx <= 0. If that never happens, ElementNumber equals anzK.
            for (i = StartElement; (i < anzK) && (dx > 0); i++)
            {
                // Station-jump elements (7) are not projected, so dx and dy keep the values from
                // the previous element.
                if (K[i].art != 7)
                    CCalc.diffPunktGerade2D(K[i].pStart, K[i].tStart, p, ref dy, ref dx);
            }

            ElementSearch Result;
            Result.ElementNumber = i;
            Result.dx = dx;
            Result.dy = dy;
            return Result;
        }

        /// <summary>
        /// rechnen: Berechnet Station und Querabstand eines Punktes bezogen auf ein Achsenelement
        /// </summary>
        /// <param name="elem">Achsenelement</param>
        /// <param name="p">Coo3D</param>
        /// <param name="dx">Rückgabe: dx--></param>
        /// <param name="dy">Rückgabe: dy</param>
        /// <param name="station">Rückgabe: Station bzw. Achsenlaenge</param>
        /// <param name="SL">Stationenlaenge</param>
        /// <param name="rc2">rückgabe code der funktion, wird "Senkrecht2kurve" gift</param>
        /// <returns></returns>
        public RETURNCODE rechnen(int elem, CCommon.Coo3D p, ref double dx, ref double dy, ref double station, ref double SL, ref int rc2)
        {
            // At a direction kink the station is the kink's own station and dy is the straight
            // distance to the kink point. dx is left unchanged.
            if (K[elem].art == 6) // richtungsknick
            {
                station = K[elem].station;
                //berechne den Abstand zum Knickpunkt
                dy = CCalc.Abstand2D(K[elem].pStart, p);
                //die station läuft trotz Richtungsknick weiter
                return RETURNCODE.OK;
            }
            if (K[elem].art == 0) //Gerade
            {

                CCalc.diffPunktGerade2D(K[elem].pStart, K[elem].tStart, p, ref dy, ref dx);
                // SL widens the accepted range at both ends. For example, with length 100 and SL
                // 0.5, dx from -0.5 to 100.5 is accepted.
                if ((dx + SL) < 0 || dx > K[elem].laenge + SL)
                {
                    return RETURNCODE.ABORT;
                }
                station = K[elem].station + dx;
            }
            else
            {   // Rüchnung bei Bloss- oder Klotoidebogens
                double X = 0, Y = 0;
                
                if ((K[elem].art != KPARABEL_ITALIEN) && (K[elem].art != KPARABEL_NEWSOUTHWALES) &&
                    (K[elem].art != CUBIC_SPIRAL) && (K[elem].art != CUBIC_PARABOLA_MX))
                {
                    if (K[elem].art == KREIS) //Kreis
                    {
                        // On entry, dx and dy are the point's coordinates along and across the
                        // element's start tangent. They are overwritten with the station offset
                        // and the lateral distance.
                        X = dx;
                        Y = dy;
                        double Ra = K[elem].radius1;
                        // TX is the angle at the centre, so TX * Ra is the arc length from the
                        // element start.
                        double TX = Math.Atan(X /(Ra - Y));
                        // When the point lies beyond the centre (|Y| > |Ra|), Atan returns the
                        // opposite quadrant, and the angle is shifted by pi accordingly.
                        if (Math.Abs(Ra)-Math.Abs(Y) < 0)
                        { if (Ra >= 0) TX = Math.PI + Math.Atan(X /(Ra - Y));
                          if (Ra < 0) TX = -Math.PI/2 - (Math.PI/2-Math.Atan(X /(Ra - Y)));
                        }
                        
                        dx = TX * Ra;
                       
                        
                        if (dx + SL < 0 || dx > K[elem].laenge + SL) //die Bedingung der Funktion true => returnriere false
                        {
                            return RETURNCODE.ABORT;
                        }

                        // The lateral distance is the distance to the centre minus the radius. For
                        // example, Ra = 100, X = 0 and Y = 10 give 90 - 100 = -10, which the sign
                        // flip for Ra > 0 turns into 10.
                        dy = Math.Sqrt((Y - Ra) * (Y - Ra) + X * X) - Math.Abs(Ra);
                      
                        if (Ra > 0)
                            dy = -dy;
                        station = K[elem].station + dx;
                    }
                    else //Klotoide und Bloss,
                    {
                        

                        // Radii of at most 1e-6 in absolute value are treated as infinite, giving
                        // zero curvature. A2 is the change in curvature over the element. For
                        // example, radius1 = 0 and radius2 = 500 give A2 = 0.002.
                        double R1 = 0, R2 = 0, A2 = 0;//Krümmungen
                        if (Math.Abs(K[elem].radius1) <= 1e-6)
                            R1 = 0;
                        else
                            R1 = 1 / K[elem].radius1;

                        if (Math.Abs(K[elem].radius2) <= 1e-6)
                            R2 = 0;
                        else
                            R2 = 1 / K[elem].radius2;

                        A2 = R2 - R1;

                        X = dx;
                        Y = dy;
                        rc2  = 0;
                        dx = Senkrecht2kurve(elem, X, Y, R1, A2, SL, ref rc2);
                        station = K[elem].station + dx;

                        if (dx + SL < 0 || dx > K[elem].laenge + SL)
                            return RETURNCODE.ABORT;

                        double dx1 = 0;
                        Coo2D cord = new Coo2D();
                        Coo2D abbA = new Coo2D();
                        double ditmp1 = 0;
                        
                        // The curve coordinates and tangent angle are evaluated at the found
                        // station. The point is then measured against that tangent, turned by pi/2
                        // - dx1, to obtain the lateral offset.
                        Gauss1(elem, station - K[elem].station, ref dx1, ref dx, ref dy, ref ditmp1);
                        abbA.dEast = X;
                        abbA.dNorth = Y;
                        cord.dEast = dy;
                        cord.dNorth = dx;
                        diffPunktGerade2D(cord, System.Math.PI / 2 - dx1, abbA, ref dy, ref dx);

                        // The sign is flipped after the projection.
                        dy = -dy;
                    }
                        double ende2 = K[K.Count - 1].station;
                        double anfang2 = K[0].station;
                        // K[elem].station + station - K[elem].station equals station. The check is
                        // therefore against the whole axis range from the first to the last
                        // element, widened by SL.
                        if (K[elem].station + station - K[elem].station > ende2+SL || K[elem].station + station - K[elem].station < anfang2-SL)
                            return RETURNCODE.ABORT;
                }
                else
                {
                    // For these cubic parabola and spiral types, station and dx are not computed
                    // here. Only the range check is applied, to the station value passed in.
                    double ende2 = K[K.Count - 1].station;
                    double anfang2 = K[0].station;
                    if (K[elem].station + station - K[elem].station > ende2+SL || K[elem].station + station - K[elem].station < anfang2-SL)
                        return RETURNCODE.ABORT;
                }
                }

            // rc2 == 1 from Senkrecht2kurve counts as failure even when all range checks passed.
            if (rc2 == 1)
                return RETURNCODE.ABORT;

            return RETURNCODE.OK;
        }

        /// <summary>
        /// rechnen1: ähnlich wie rechnen, jedoch ohne Berücksichtigung der Stationenlaenge bei der Bereichsprüfung
        /// </summary>
        /// <param name="elem">Achsenelement</param>
        /// <param name="p">Coo3D</param>
        /// <param name="dx">Rückgabe: dx</param>
        /// <param name="dy">Rückgabe: dy</param>
        /// <param name="station">Rückgabe: Station bzw. Achsenlaenge</param>
        /// <param name="SL">Stationenlaenge</param>
        /// <param name="rc2">rückgabe code der funktion, wird Senkrecht2kurve gift</param>
        /// <returns></returns>
        public RETURNCODE rechnen1(int elem, CCommon.Coo3D p, ref double dx, ref double dy, ref double station, ref double SL, ref int rc2)
        {
            if (K[elem].art == 6) // richtungsknick
            {
                station = K[elem].station;
                //berechne den Abstand zum Knickpunkt
                dy = CCalc.Abstand2D(K[elem].pStart, p);
                //die station läuft trotz Richtungsknick weiter
                return RETURNCODE.OK;
            }
            // Straight elements pass through unchanged and without any range check. Only other
            // element types are transformed.
            if (K[elem].art != 0) //nicht Gerade
            {   // Rüchnung bei Bloss- oder Klotoidebogens
                double X = 0, Y = 0;
                if (K[elem].art == KREIS) //Kreis
                {
                    X = dx;
                    Y = dy;
                    
                    double Ra = K[elem].radius1;
                    // Unlike rechnen, there is no quadrant correction for points beyond the circle
                    // centre, and no SL tolerance on dx.
                    double TX = Math.Atan(X /(Ra - Y));
                    dx = TX * Ra;
                    dy = Math.Sqrt((Y - Ra) * (Y - Ra) + X * X) - Math.Abs(Ra);
                    if (Ra > 0) dy = -dy;
                  
                    station = K[elem].station + dx;
                }
                else //Klotoide
                {
                    double R1 = 0, R2 = 0, A2 = 0;//Krümmungen

                    if (Math.Abs(K[elem].radius1) <= 1e-6)
                        R1 = 0;
                    else
                        R1 = 1 / K[elem].radius1;

                    if (Math.Abs(K[elem].radius2) <= 1e-6)
                        R2 = 0;
                    else
                        R2 = 1 / K[elem].radius2;

                    A2 = R2 - R1;

                    X = dx;
                    Y = dy;
                    rc2  = 0;
                    dx = Senkrecht2kurve(elem, X, Y, R1, A2, SL, ref rc2);
                    station = K[elem].station + dx;

                    double dx1 = 0;
                    Coo2D cord = new Coo2D();
                    Coo2D abbA = new Coo2D();
                    double ditmp1 = 0;
                    
                    Gauss1(elem, station - K[elem].station, ref dx1, ref dx, ref dy, ref ditmp1);
                    abbA.dEast = X;
                    abbA.dNorth = Y;
                    cord.dEast = dy;
                    cord.dNorth = dx;
                    diffPunktGerade2D(cord, System.Math.PI / 2 - dx1, abbA, ref dy, ref dx);

                    dy = -dy;

                   
                }

                double ende = K[K.Count - 1].station;
                double anfang = K[0].station;

                // The range check here has no SL tolerance, so the station must lie exactly within
                // the first and last station of the axis.
                if (K[elem].station + station - K[elem].station > ende || K[elem].station + station - K[elem].station < anfang)
                    return RETURNCODE.ABORT;
            }

            if (rc2 == 1)
                return RETURNCODE.ABORT;

            return RETURNCODE.OK;
        }

        /// <summary>
        /// clcNormOrdinate
        /// </summary>
        /// <param name="eastBegin">eastBegin</param>
        /// <param name="northBegin">northBegin</param>
        /// <param name="eastEnd">eastEnd</param>
        /// <param name="northEnd">northEnd</param>
        /// <param name="east">Easting coordinate of a point</param>
        /// <param name="north">Northing coordinate of point</param>
        /// <returns></returns>
        private double clcNormOrdinate(double eastBegin, double northBegin, double eastEnd, double northEnd, double east, double north)
        {
            double deltaE = eastEnd - eastBegin;
            double deltaN = northEnd - northBegin;

            // This is the cross product, which is not divided by the segment length. For example,
            // begin (0,0), end (0,10) and point (3,5) give 3*10 - 5*0 = 30.
            return (east - eastBegin) * (deltaN) - (north - northBegin) * (deltaE);
        }

        /// <summary>
        /// clcOrdinate
        /// </summary>
        /// <param name="eastBegin">eastBegin</param>
        /// <param name="northBegin">northBegin</param>
        /// <param name="eastEnd">eastEnd</param>
        /// <param name="northEnd">northEnd</param>
        /// <param name="east">Easting coordinate of a point</param>
        /// <param name="north">Northing coordinate of point</param>
        /// <returns></returns>
        private double clcOrdinate(double eastBegin, double northBegin, double eastEnd, double northEnd, double east, double north)
        {
            double deltaE = eastEnd - eastBegin;
            double deltaN = northEnd - northBegin;
            double deltaEN = Math.Sqrt(deltaE * deltaE + deltaN * deltaN);

            // A segment of zero length has no direction, so NaN is returned.
            if (CCommon.isNull(Math.Abs(deltaEN))) return double.NaN;

            // This is the same cross product divided by the segment length, so it gives the signed
            // perpendicular distance. For the example above it gives 3.
            return ((east - eastBegin) * (deltaN) - (north - northBegin) * (deltaE)) / (deltaEN);
        }
        #endregion
        
    }
}
