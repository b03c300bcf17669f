/*
 * Classifies stakeout book entries as horizontal, vertical or cant, with None as the default.
 */
namespace AlneLor.Data.StakeoutBook {
    public enum StakeoutBookEntryClass {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Cant = 3
    }
}
