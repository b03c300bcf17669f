/*
 * Records where a stakeout book entry came from; Undefined is zero, so an uninitialised value
 * takes it.
 */
namespace AlneLor.Data.StakeoutBook {
    public enum StakeoutBookEntryOrigin {
        Undefined       = 0,
        Track           = 1,
        Reference       = 2,
        Stakeout        = 3,
        Topo            = 4,
        Manual          = 5,
        Virtual         = 6,
        StationEquation = 7
    }
}
