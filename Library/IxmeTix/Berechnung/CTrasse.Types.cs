using System;

namespace IxmeTix.Berechnung
{
    /// <summary>
    /// Die eingebetteten Typen der Achse: Elemente der Bänder (Kurve, Höhe, Überhöhung, Aufweitung),
    /// Hauptpunkte, Aufzählungen der Berechnungsarten und die Ausnahme der Achse.
    /// </summary>
    public partial class CTrasse
    {
        /// <summary>
        /// Element des Kurvenbandes. Die Elemente werden in der Liste K an Ort und Stelle geändert.
        /// </summary>
        public class ELEMENT_KURVE
        {
            public double station;
            public int art;
            public double laenge;
            public double radius1;
            public double radius2;
            public double rParam;
            public double tStart;
            public double sinTStart;
            public double cosTStart;
            public CCommon.Coo3D pStart = new CCommon.Coo3D();

            /// <summary>
            /// Elementarten, nach denen die Bezugsschiene bestimmt wird (Werte von art).
            /// </summary>
            public static class ElementType
            {
                public const int _line = GERADE;
                public const int _circle = KREIS;
                public const int _clothoid = KLOTOIDE;
                public const int _cant = BLOSS;
                public const int _elevation = ENDE;
            }

            public ELEMENT_KURVE()
            {
            }

            /// <summary>
            /// Kopie eines Elementes; der Startpunkt wird mitkopiert, das Original bleibt unverändert.
            /// </summary>
            public ELEMENT_KURVE(ELEMENT_KURVE e)
            {
                station = e.station;
                art = e.art;
                laenge = e.laenge;
                radius1 = e.radius1;
                radius2 = e.radius2;
                rParam = e.rParam;
                tStart = e.tStart;
                sinTStart = e.sinTStart;
                cosTStart = e.cosTStart;
                CCommon.Coo3D.punktSet2(e.pStart, ref pStart);
            }
        }

        /// <summary>
        /// Element des Höhenbandes (Neigungswechsel mit Ausrundungsradius).
        /// </summary>
        public class ELEMENT_HOEHE
        {
            public double station;
            public double hoehe;
            public double radius;
            public int art;

            public ELEMENT_HOEHE(double station, double hoehe, double radius)
            {
                this.station = station;
                this.hoehe = hoehe;
                this.radius = radius;
            }
        }

        /// <summary>
        /// Element des Überhöhungsbandes: Abstand und Überhöhung der linken (1) und rechten (2) Schiene.
        /// </summary>
        public class ELEMENT_UEBER
        {
            public double station;
            public double dy1;
            public double ueber1;
            public double dy2;
            public double ueber2;
            public int art;
        }

        /// <summary>
        /// Element des Aufweitungsbandes.
        /// </summary>
        public class ELEMENT_AW
        {
            public int art;
            public double station;
            public double Awlinks;
            public double Awrechts;
        }

        /// <summary>
        /// Hauptpunkt mit Kilometrierungs- und geometrischer Station.
        /// </summary>
        public class ELEMENT_HPTPKT
        {
            public HAUPTPKTBEZ typ;
            public double station;
            public double stationgeom;
        }

        /// <summary>
        /// Bezeichnung der Hauptpunkte. Die Werte stimmen mit Brimeto.Rw.JalneLin.Mainpoints.MainpointType
        /// und TrackMainPointType überein, die über den Zahlenwert umgesetzt werden.
        /// </summary>
        public enum HAUPTPKTBEZ
        {
            UNBEKANNT = -7,
            UEENDE = -6,
            UEBEGINN = -5,
            GRADENDE = -4,
            GRADBEGINN = -3,
            ACHSENDE = -2,
            ACHSBEGINN = -1,
            NONE = 0,
            BA = 1,
            BE = 2,
            UA = 3,
            UE = 4,
            UAB = 5,
            UEB = 6,
            RP = 7,
            KS = 8,
            UAS = 9,
            UES = 10,
            UAC = 11,
            UEC = 12,
            BW = 13,
            AA = 14,
            AE = 15,
            NW = 16,
            RA = 17,
            RE = 18,
            RAB = 19,
            REB = 20,
            UAss = 21,
            UEss = 22,
            RAss = 24,
            REss = 25,
            UAs = 26,
            UEs = 27,
            RAs = 28,
            REs = 29,
            UAwb = 30,
            UEwb = 31,
            RAwb = 32,
            REwb = 33,
            UAbs = 41,
            UEbs = 42,
            RAbs = 43,
            REbs = 44,
            RAsins = 45,
            REsins = 46,
            RAcoss = 47,
            REcoss = 48,
            // Hauptpunkte, die nur die Achse kennt
            ERROR = 100,
            HPBNULL = 101,
            ANFANG_GERADE = 102,
            ENDE_GERADE = 103,
            AE_OHNE_ACHS = 104,
            AA_MIT_RADIUSAENDERUNG = 105,
            HA = 106,
            HE = 107,
            GT = 108,
            GF = 109,
            UT = 110,
            UF = 111,
            Unknown = 112,
            // Hauptpunkte der Weichen- und Kreuzungsbereiche
            R12_Start = 120,
            R21_Start = 121,
            R12_Via = 122,
            D21_R12_Via = 123,
            R34_Via = 124,
            D43_R34_Via = 125,
            S12_Via = 126,
            S12_Start = 127,
            S21_Start = 128,
            D21_S12_Via = 129,
            S34_Via = 130,
            D43_S34_Via = 131,
            R12_Via_S34_Via = 132,
            D21_R12_Via_D43_S34_Via = 133,
            R12_Via_D43_S34_Via = 134,
            S21_Via_D43_R34_Via = 135,
            D21_R12_Via_R34_Via = 136,
            D21_L = 137,
            D21_K = 138,
            S21_Via = 139,
            S21_Via_LL = 140,
            D43_S34_Via_LL = 141,
            D21_S12_Via_D43_S34_Via = 142,
            S12_Via_S34_Via = 143,
            S12_Via_D43_S34_Via = 144,
            S21_Via_D43_S34_Via = 145,
            D21_S12_Via_R34_Via = 146,
            R12_Via_R34_Via = 147
        }

        /// <summary>
        /// Seite (Bezugsschiene). Die deutschen und englischen Namen stehen für dieselbe Seite
        /// (links = 0, rechts = 1, egal = 2); Right_AND_Left ist der unentschiedene Bereich.
        /// </summary>
        public enum Direction
        {
            LEFT = 0,
            Left = LEFT,
            LINKS = LEFT,
            RIGHT = 1,
            Right = RIGHT,
            RECHTS = RIGHT,
            DONT_CARE = 2,
            Right_AND_Left = 3,
            NONE = 4
        }

        /// <summary>
        /// Art der Stationsberechnung zwischen Achse und Kilometrierung: DIREKT (punktgenau) projiziert
        /// den gegebenen Punkt, INDIREKT (mit Indizierung) rechnet den Achspunkt in der Station neu.
        /// </summary>
        public enum CALC_STATION_MODE
        {
            DIREKT = 0,
            PUNKTGENAU = DIREKT,
            ChainageToDistanceEquallyInStation = DIREKT,
            INDIREKT = 1,
            MIT_INDIZIERUNG = INDIREKT,
            ChainageToPositionEquallyInStation = INDIREKT,
            UnusedDeltaIsNan = INDIREKT
        }

        /// <summary>
        /// Richtung der Suche nach Hauptpunkten: vorwärts = aufsteigende Station.
        /// </summary>
        public enum CALC_STATION_DIRECTION
        {
            FORWARD = 0,
            ASCENDING = FORWARD,
            BACKWARD = 1,
            DESCENDING = BACKWARD
        }

        /// <summary>
        /// Lage der Überhöhung. Alle Werte vor NEG_LINKS zählen als links.
        /// </summary>
        public enum CALC_ISOLAGE
        {
            ERROR = -1,
            LINKS = 0,
            NEG_LINKS = 1,
            RECHTS = 2,
            KEINE = 3,
            NICHT_IN_ISOLAGE = 4
        }

        /// <summary>
        /// Art der Überhöhungstransformation.
        /// </summary>
        public enum CALC_TRAFO_TYPE
        {
            SH,
            AD
        }

        /// <summary>
        /// Überhöhungsbereich zwischen zwei Elementen des Überhöhungsbandes.
        /// </summary>
        public class UEArea
        {
            public double startStation;
            public double endStation;
            public double UEStart;
            public double UEEnd;
            public double BaseCant;
            public int Art;
        }

        /// <summary>
        /// Punkt in der Ebene.
        /// </summary>
        public class Coo2D
        {
            public double dEast;
            public double dNorth;
        }

        /// <summary>
        /// Ergebnis der Elementsuche: Nummer des Elementes und Lage des Punktes zu dessen Starttangente.
        /// </summary>
        public struct ElementSearch
        {
            public int ElementNumber;
            public double dx;
            public double dy;
        }

        /// <summary>
        /// Ergebnis der Umformung eines Punktes in das Profilsystem.
        /// </summary>
        public struct PRJT_ERG_UMFORM
        {
            public double station;
            public double dy;
            public double dz;
            public double abrueck;
            public double t;
            public double ueber;
            public double tGrad;
            public double abwick;
        }

        /// <summary>
        /// Rückgabewerte der Bandleser.
        /// </summary>
        public static class ResultCode
        {
            public const RETURNCODE RESULT_SUCCESS = RETURNCODE.OK;
        }

        /// <summary>
        /// Meldungen des Wiener Bogens zulassen (für alle Achsen gemeinsam).
        /// </summary>
        public static bool ShowWBMessage;

        /// <summary>
        /// Fehler der Achse mit Fehlernummer.
        /// </summary>
        public class CTrasse_Exception : Exception
        {
            public int Code { get; private set; }

            public CTrasse_Exception(string message, int code) : base(message)
            {
                Code = code;
            }
        }
    }
}
