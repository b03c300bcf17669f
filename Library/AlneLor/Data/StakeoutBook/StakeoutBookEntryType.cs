/*
 * Codes the type of a stakeout book entry with explicit integers. The negative members run from -7
 * to -1 below NONE at zero, and the positive members follow in numbered groups.
 */
namespace AlneLor.Data.StakeoutBook {
    public enum StakeoutBookEntryType {
        UNBEKANNT   = -7,
        UEENDE      = -6,
        UEBEGINN    = -5,
        GRADENDE    = -4,
        GRADBEGINN  = -3,
        ACHSENDE    = -2,
        ACHSBEGINN  = -1,
        NONE        = 0,
        BA          = 1,
        BE          = 2,
        UA          = 3,
        UE          = 4,
        UAB         = 5,
        UEB         = 6,
        RP          = 7,
        KS          = 8,
        UAS         = 9,
        UES         = 10,
        UAC         = 11,
        UEC         = 12,
        BW          = 13,
        AA          = 14,
        AE          = 15,
        NW          = 16,
        RA          = 17,
        RE          = 18,
        RAB         = 19,
        REB         = 20,

        /// <summary>
        /// Numbering is not contiguous: 23, 34 to 40 and 49 to 193 have no member, so casting an
        /// arbitrary int can give a value with no name.
        /// </summary>
        UAss        = 21,
        UEss        = 22,
        RAss        = 24,
        REss        = 25,
        UAs         = 26,
        UEs         = 27,
        RAs         = 28,
        REs         = 29,
        UAwb        = 30,
        UEwb        = 31,
        RAwb        = 32,
        REwb        = 33,

        UAbs        = 41,
        UEbs        = 42,
        RAbs        = 43,
        REbs        = 44,
        RAsins      = 45,
        REsins      = 46,
        RAcoss      = 47,
        REcoss      = 48,

        NWoA        = 194,
        BasisW      = 195,
        Schere      = 196,
        UAcp        = 197,
        UEcp        = 198,
        UAwc        = 199,
        UEwc        = 200,
    }
}
