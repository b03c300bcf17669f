namespace Brimeto.Rw.Core.Track.Metadata.ChainageData
{
    /// <summary>
    /// Describes all chainage elements used in railroad engineering.
    /// </summary>
    public enum TrackMainPointType
    {
        /// <summary>
        /// Unknown or unspecified element type. Not applicable or not parsed yet.
        /// </summary>
        UNBEKANNT = -7,

        /// <summary>
        /// Elements were not calculated yet. Not applicable or not parsed yet. Finish/end point of an vertical alignment element.
        /// </summary>
        UEENDE = -6,

        /// <summary>
        /// Elements were not calculated yet. Not applicable or not parsed yet. Start point of an vertical alignment element.
        /// </summary>
        UEBEGINN = -5,

        /// <summary>
        /// Elements were not calculated yet. Not applicable or not parsed yet. Finish/end point of an vertical gradient element.
        /// </summary>
        GRADENDE = -4,

        /// <summary>
        /// Elements were not calculated yet. Not applicable or not parsed yet. Start point of an vertical gradient element.
        /// </summary>
        GRADBEGINN = -3,

        /// <summary>
        /// Elements were not calculated yet. Not applicable or not parsed yet. Finish/end point of an horizontal axis element.
        /// </summary>
        ACHSENDE = -2,

        /// <summary>
        /// Elements were not calculated yet. Not applicable or not parsed yet. Start point of an horizontal axis element.
        /// </summary>
        ACHSBEGINN = -1,

        /// <summary>
        /// An undefined or unknown (bows, etc.) element type.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Horizontal alignment: PI (barycenter) start of a Progressive Spiral (angle between two spiral curves greater than zero).
        /// </summary>
        BA = 1,

        /// <summary>
        /// Horizontal alignment: PI (barycenter) end of a Progressive Spiral (angle between two spiral curves greater than zero).
        /// </summary>
        BE = 2,

        /// <summary>
        /// Horizontal alignment: left/start point of a Spiral element (clothoid, cubic-parabola, etc.).
        /// </summary>
        UA = 3,

        /// <summary>
        /// Horizontal alignment: right/end point of a Spiral element (clothoid, cubic-parabola, etc.).
        /// </summary>
        UE = 4,

        /// <summary>
        /// Horizontal alignment: left/start point of a Spiral before a beginning Circular Arc instead of a progressive spiral.
        /// </summary>
        UAB = 5,

        /// <summary>
        /// Horizontal alignment: right/end point of a Spiral after a circular arc instead of a progressive spiral.
        /// </summary>
        UEB = 6,

        /// <summary>
        /// Horizontal alignment: Tangent (or P.I.) position.
        /// </summary>
        RP = 7,

        /// <summary>
        /// Horizontal alignment: PI (P.I.) x/y position and also station in connection code.
        /// </summary>
        KS = 8,

        /// <summary>
        /// Horizontal alignment: start point of the UAS variant; only its value is defined here.
        /// </summary>
        UAS = 9,

        /// <summary>
        /// Horizontal alignment: end point paired with UAS.
        /// </summary>
        UES = 10,

        /// <summary>
        /// Horizontal alignment: start point of the UAC variant; only its value is defined here.
        /// </summary>
        UAC = 11,

        /// <summary>
        /// Horizontal alignment: end point paired with UAC.
        /// </summary>
        UEC = 12,

        /// <summary>
        /// Horizontal alignment: station jump.
        /// </summary>
        BW = 13,

        /// <summary>
        /// Horizontal alignment: (in SOFiSTiK: defined as 'SOF-Bezugspunkt', also a PI position?) Reference point.
        /// </summary>
        AA = 14,

        /// <summary>
        /// Horizontal alignment: similar to AA (PI) but with calculated radius (TRASSE_STA.BX; defined as 'Berechneter Raidus am Trassenpunkt').
        /// </summary>
        AE = 15,

        /// <summary>
        /// Horizontal alignment: breaks (vectors) or bows in a track alignment (CWSO.ELAS = 0 and CWSO.OW.OW_BREAK = 1).
        /// </summary>
        NW = 16,

        /// <summary>
        /// Horizontal alignment: start point of a Circular Arc element.
        /// </summary>
        RA = 17,

        /// <summary>
        /// Horizontal alignment: end point of a Circular Arc element.
        /// </summary>
        RE = 18,

        /// <summary>
        /// Horizontal alignment: start point of a Circular Arc element after a progressive spiral.
        /// </summary>
        RAB = 19,

        /// <summary>
        /// Horizontal alignment: end point of a Circular Arc element before a progressive spiral.
        /// </summary>
        REB = 20,

        /// <summary>
        /// Value 23 is left out, so the values are not contiguous and must not be derived by
        /// counting entries.
        /// </summary>
        UAss = 21,

        /// <summary>
        /// End point paired with UAss.
        /// </summary>
        UEss = 22,

        /// <summary>
        /// Follows UEss with value 24 because value 23 is skipped.
        /// </summary>
        RAss = 24,

        /// <summary>
        /// End point paired with RAss.
        /// </summary>
        REss = 25,

        /// <summary>
        /// Vertical alignment: start point of an concave or convex circular element (dip/peak).
        /// </summary>
        UAs = 26,

        /// <summary>
        /// Vertical alignment: end point of an concave or convex circular element (dip/peak).
        /// </summary>
        UEs = 27,

        /// <summary>
        /// Vertical alignment: segmented start point of an concave or convex circular element (partitioned regarding to chainage or station discrepancy).
        /// </summary>
        RAs = 28,

        /// <summary>
        /// Vertical alignment: segmented end point of an concave or convex circular element (partitioned regarding to chainage or station discrepancy).
        /// </summary>
        REs = 29,

        /// <summary>
        /// Vertical alignment: UAs since a WB-calculation occurred first.
        /// </summary>
        UAwb = 30,

        /// <summary>
        /// Vertical alignment: UEs since a WB-calculation occurred first.
        /// </summary>
        UEwb = 31,

        /// <summary>
        /// Vertical alignment: RAs since a WB-calculation occurred first.
        /// </summary>
        RAwb = 32,

        /// <summary>
        /// Vertical alignment: REs since a WB-calculation occurred first.
        /// </summary>
        REwb = 33,

        /// <summary>
        /// Vertical alignment: start point of an concave (sag only) circular element with only a connection closed and therefore just the main-track label (it can have 2 slopes).
        /// </summary>
        UAbs = 41,

        /// <summary>
        /// Vertical alignment: end point of an concave (sag only) circular element with only a connection closed and therefore just the main-track label (it can have 2 slopes).
        /// </summary>
        UEbs = 42,

        /// <summary>
        /// Vertical alignment: segmented start point of an concave (sag only) circular element.
        /// </summary>
        RAbs = 43,

        /// <summary>
        /// Vertical alignment: segmented end point of an concave (sag only) circular element.
        /// </summary>
        REbs = 44,

        /// <summary>
        /// Track alignment: During TXT-export of an alignment file (und, gleisachse. und, hoehenkp.) the internal RAbs label is declared as RAsins to distinguish the possibility of two simultaneously slopes regarded with regard to the main-track label (TRASSE_HAUPT).
        /// </summary>
        RAsins = 45,

        /// <summary>
        /// Track alignment: During TXT export the internal REbs label is declared as REsins to distinguish the possibility of two simultaneously slopes regarded with regard to the main-track label (TRASSE_HAUPT).
        /// </summary>
        REsins = 46,

        /// <summary>
        /// Track alignment: During TXT export the internal RAbs label is declared as RAcoss to distinguish the possibility of two simultaneously slopes regarded with regard to the main-track label (TRASSE_HAUPT).
        /// </summary>
        RAcoss = 47,

        /// <summary>
        /// Track alignment: During TXT export the internal REbs label is declared as REcoss to distinguish the possibility of two simultaneously slopes regarded with regard to the main-track label (TRASSE_HAUPT).
        /// </summary>
        REcoss = 48,

        /// <summary>
        /// Horizontal alignment: the line in the horizonzal element is a camber in the structure (horizontal geometry standard 'Baufirma_2008' nw.circle' or similar).
        /// </summary>
        NWoA = 194,

        /// <summary>
        /// Horizontal alignment: the line in the horizonzal element is a station jump in the structure (horizontal geometry standard 'Festpunkt' 'BASISW' and similar).
        /// </summary>
        BasisW = 195,

        /// <summary>
        /// Horicontal alignment: scissors - two consecutive elements meet at one tangent (PI point) - jump from left to right or right to left turn without a non-linear element in-between (like a line and a circular element).
        /// </summary>
        Schere = 196,

        /// <summary>
        /// Vertical alignment: auxilary start point of an output in a cross section of the track middle alignment that is projected on the vertical alignment.
        /// </summary>
        UAcp = 197,

        /// <summary>
        /// Vertical alignment: auxilary end point of an output in a cross section of the track middle alignment that is projected on the vertical alignment.
        /// </summary>
        UEcp = 198,

        /// <summary>
        /// Start point of the UAwc variant; values 199 and 200 close the high range that begins at
        /// 194.
        /// </summary>
        UAwc = 199,

        /// <summary>
        /// End point paired with UAwc.
        /// </summary>
        UEwc = 200,

        // Turnout main points under the kernel's numbers (CTrasse.HAUPTPKTBEZ), and the names 008
        // gives the members above.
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
        R12_Via_R34_Via = 147,
        AX_END = ACHSENDE,
        AX_START = ACHSBEGINN,
        GR_END = GRADENDE,
        GR_START = GRADBEGINN,
        CANT_END = UEENDE,
        CANT_START = UEBEGINN,
        UNKNOWN = UNBEKANNT,
        Unknown = UNBEKANNT,
        ANBINDUNG = Schere,
        UA_B_Anf = UAB,
        UA_SCH_Anf = UAS,
        UA_S_Parab_Anf = UAs,
        UA_S_Klt_Anf = UAbs,
        UA_CP_Anf = UAcp,
        UA_NUA_Anf = UAss,
        UA_WC_Anf = UAwc,
        UA_WB_Anf = UAwb,
        RA_B_Anf = RAB,
        RA_S_Sin_Anf = RAsins,
        RA_S_Cos_ANF = RAcoss,
        RA_S_Parab_Anf = RAs,
        RA_S_Klt_Anf = RAbs,
        RA_NUA_Anf = RAss,
        RA_WB_Anf = RAwb,
        UE_B_End = UEB,
        UE_SCH_End = UES,
        UE_S_Parab_End = UEs,
        UE_S_Klt_End = UEbs,
        UE_CP_End = UEcp,
        UE_NUA_End = UEss,
        UE_WC_End = UEwc,
        UE_WB_End = UEwb,
        RE_B_End = REB,
        RE_S_Sin_End = REsins,
        RE_S_Cos_End = REcoss,
        RE_S_Parab_End = REs,
        RE_S_Klt_End = REbs,
        RE_NUA_End = REss,
        RE_WB_End = REwb,
    }
}
