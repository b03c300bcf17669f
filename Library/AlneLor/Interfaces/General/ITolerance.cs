/*
 * A tolerance band given by read-only minimum and maximum values.
 */
namespace AlneLor.Interfaces.General {
    public interface ITolerance {
        double MinValue { get; }
        double MaxValue { get; }
    }
}
